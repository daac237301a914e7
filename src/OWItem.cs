/*
 * Keeps one on-screen pickup label in step with the item it represents: the name text, an amount
 * counter, and the item's ID and type. IncrementAmountLabel raises the counter by one and
 * DecreaseAmountLabel lowers it. Reaching zero wipes everything through ClearOWItem. Both text
 * fields must be assigned GameObjects that carry a UI Text component.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * This class is specific for the labels that are ingame signifying that
 * the player's picked up an item.
 */

public class OWItem : MonoBehaviour {

    /// <summary>
    /// Public fields, so Unity serializes them and they can be set in the Inspector. The properties
    /// below only wrap them.
    /// </summary>
    public int itemID;
    public string itemName;
    public RM.ResourceManager.ItemType thisItemType;
    
    public GameObject itemNameText;
    public GameObject amountText;

    /// <summary>
    /// Private and not serialized, so every instance starts at 0 and only the methods below change
    /// it.
    /// </summary>
    int amount;
    
    // Property Getters and Setters
    public int ItemID
    {
        get { return itemID; }
        set { itemID = value; }
    }

    public string ItemName
    {
        get { return itemName; }
        set { itemName = value; }
    }

    public RM.ResourceManager.ItemType ThisItemType
    {
        get { return thisItemType; }
        set { thisItemType = value; }
    }

    /// <summary>
    /// Updates the name only and leaves the amount text unchanged.
    /// </summary>
    public void ChangeItemName(string newItemName)
    {
        ItemName = newItemName;
        itemNameText.GetComponent<Text>().text = newItemName;
    }

    public void IncrementAmountLabel()
    {
        amount++;
        amountText.GetComponent<Text>().text = " Amount: " + amount;
    }

    /// <summary>
    /// From 3 the label reads " Amount: 2"; from 1 the count hits zero and the whole label is
    /// cleared.
    /// </summary>
    public void DecreaseAmountLabel()
    {
        amount--;

        // If the amount is zero we should clear this label
        if (amount == 0)
        {
            ClearOWItem();
        }
        else
        {
            amountText.GetComponent<Text>().text = " Amount: " + amount;
        }
    }

    // Clears whatever item we have in this OW Item 
    public void ClearOWItem()
    {
        itemNameText.GetComponent<Text>().text = string.Empty;
        amountText.GetComponent<Text>().text = string.Empty;
        ItemID = 0;
        ThisItemType = RM.ResourceManager.ItemType.Default;
        ItemName = string.Empty;
        amount = 0;
    }
}
