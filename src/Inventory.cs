using UnityEngine;

/*
 * The player's inventory: the slots are the OWItems of the character panel's inventory panel, and
 * emptySlotIndex is the first of them that holds no item.
 */
public class Inventory : MonoBehaviour {
	public int emptySlotIndex;

	Transform Slots {
		get { return OWCharacterUIManager.GetInstance().inventoryPanel.transform; }
	}

	public Transform FindItemByItemID(int itemID) {
		foreach (Transform slot in Slots) {
			if (slot.GetComponent<OWItem>().ItemID == itemID) {
				return slot;
			}
		}
		return null;
	}

	public bool HasEmptySlots() {
		return FindItemByItemID(0) != null;
	}

	public void IncrementEmptySlot() {
		FindFirstEmptySlot();
	}

	public void DecrementEmptySlot() {
		FindFirstEmptySlot();
	}

	void FindFirstEmptySlot() {
		Transform slot = FindItemByItemID(0);
		emptySlotIndex = slot == null ? Slots.childCount : slot.GetSiblingIndex();
	}
}
