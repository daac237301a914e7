/*
 * Applies item gains and losses by item ID. TreatItem looks the item up in ItemManager; for gold
 * it changes the Player-tagged object's Gold directly, and for other items it adds or removes one
 * unit per count. Units live in slots that are the children of the character UI's inventory panel,
 * while the player's Inventory component tracks which slot is the next empty one.
 */
using UnityEngine;
using RM;

public class InventoryManager : MonoBehaviour {

    private OWCharacterUIManager characterManager;
    private ItemManager itemManager;

    private static InventoryManager instance;
    // Use this for initialization
    void Awake() {
        instance = this;
    }
    void Start () {
        characterManager = OWCharacterUIManager.GetInstance();
        itemManager = ItemManager.GetInstance();
    }
	
	/// <summary>
	/// Returns null until Awake has run; unlike the dialogue and journal managers, it does not
	/// search the scene.
	/// </summary>
	public static InventoryManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// giveOrTake true adds and false removes. For non-gold items, amount is the number of
    /// single-unit calls: 3 calls AddToInventory three times, and 0 or a negative amount changes
    /// nothing. Gold takes the whole amount in one step.
    /// </summary>
    public void TreatItem(int itemID, int amount, bool giveOrTake)
    {
        Item itemToUse = itemManager.GetItemByItemID(itemID);
        ResourceManager.ItemType itemType = itemToUse.ItemType;

        switch (itemType)
        {
            case ResourceManager.ItemType.Gold:
                DealWithGold(amount, giveOrTake);
                break;
            default:
                for (int i = 0; i < amount; i++)
                {
                    if (giveOrTake)
                    {
                        AddToInventory(itemToUse);
                    }
                    else
                    {
                        RemoveFromInventory(itemID);
                    }
                }
                break;
        }
    }
    
    /// <summary>
    /// Gold is not clamped, so taking 50 from 30 leaves -20; returns the new total.
    /// </summary>
    private int DealWithGold(int amount, bool giveOrTake)
    {
        OWPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>();
        if (giveOrTake)
        {
            player.Gold += amount;
        }
        else
        {
            player.Gold -= amount;
        }
            
        return player.Gold;
    }

    public void AddToInventory(Item item)
    {
        Inventory playerInventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();

        if (playerInventory != null)
        {
            // An existing slot for this ID is reused; a new slot is only claimed when none matches
            // and an empty one remains.
            Transform itemTransform = playerInventory.FindItemByItemID(item.ItemID);
            if (itemTransform == null && playerInventory.HasEmptySlots())
            {
                itemTransform = characterManager.inventoryPanel.transform.GetChild(playerInventory.emptySlotIndex);

                itemTransform.GetComponent<OWItem>().ItemID = item.ItemID;
                itemTransform.GetComponent<OWItem>().ChangeItemName(item.Name);
                itemTransform.GetComponent<OWItem>().ThisItemType = item.ItemType;

                playerInventory.IncrementEmptySlot();
            }
            // New and existing slots both end here, so a freshly stamped slot gets its first unit
            // from the same increment.
            if (itemTransform != null)
            {
                itemTransform.GetComponent<OWItem>().IncrementAmountLabel();
                return;
            }
        }
        // No inventory, or no slot for a new kind of item
        Debug.LogError("WARNING: No available inventory space.");
    }

    public void RemoveFromInventory(int itemID)
    {
        Transform inventoryTransform = characterManager.inventoryPanel.transform;
        // Only the first slot with a matching ID is changed, and every child is expected to carry
        // an OWItem.
        for (int i = 0; i < inventoryTransform.childCount; i++)
        {
            if (inventoryTransform.GetChild(i).GetComponent<OWItem>().ItemID == itemID)
            {
                inventoryTransform.GetChild(i).GetComponent<OWItem>().DecreaseAmountLabel();
                Inventory inventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();
                inventory.DecrementEmptySlot();
                return;
            }
        }
        Debug.LogError("Item not found.");
    }

    public void OnEquipmentSlotClick(GameObject equipmentClicked)
    {
        OWEquipment equipment = equipmentClicked.GetComponent<OWEquipment>();
        if (!equipment.isEmpty)
        {
            equipment.ConvertEquipmentToOWItem();
        }
    }

    /// <summary>
    /// Scans the panel's slots in child order and returns null when no slot holds the ID.
    /// </summary>
    public OWItem FindItemInInventory(int itemID)
    {
        Transform inventoryTransform = characterManager.inventoryPanel.transform;
        for (int i = 0; i < inventoryTransform.childCount; i++)
        {
            if (inventoryTransform.GetChild(i).GetComponent<OWItem>().ItemID == itemID)
            {
                return inventoryTransform.GetChild(i).GetComponent<OWItem>();
            }
        }
        return null;
    }
}
