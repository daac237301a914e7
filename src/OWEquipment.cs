using UnityEngine;

/*
 * An equipment slot of the character panel: the label of the item it holds, if any. A click puts
 * the item back into the inventory.
 */
public class OWEquipment : MonoBehaviour {
	public RM.ResourceManager.ItemType equipmentItemType;
	public OWItem equippedItem;

	public OWItem ThisOWItem {
		get { return equippedItem != null && equippedItem.ItemID != 0 ? equippedItem : null; }
	}

	public bool isEmpty {
		get { return ThisOWItem == null; }
	}

	public void ConvertEquipmentToOWItem() {
		InventoryManager.GetInstance().AddToInventory(ItemManager.GetInstance().GetItemByItemID(ThisOWItem.ItemID));
		ThisOWItem.ClearOWItem();
	}
}
