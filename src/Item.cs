/*
 * Holds the shared data of every item: a numeric ID, a display name and a type category. The
 * parameterless constructor runs before each subclass constructor and sets ID 0, an empty name and
 * the Default type. Each subclass then overwrites all three.
 */
using UnityEngine;

/*
 * Base class for all the items in game
 */

public class Item
{
    /// <summary>
    /// ID 0 with the Default type is the empty state that OWItem.ClearOWItem also writes.
    /// </summary>
    protected int itemID;
    protected string name;
    protected RM.ResourceManager.ItemType itemType;

    // Constructors
    public Item()
    {
        ItemID = 0;
        Name = string.Empty;
        ItemType = RM.ResourceManager.ItemType.Default;
    }

    /// <summary>
    /// Builds an item without a subclass and stores the values exactly as given, with no checks.
    /// </summary>
    public Item(int newItemID, string newName, RM.ResourceManager.ItemType newItemType)
    {
        ItemID = newItemID;
        Name = newName;
        ItemType = newItemType;
    }

    // Property Getters and Setters
    public int ItemID
    {
        get { return itemID; }
        set { itemID = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public RM.ResourceManager.ItemType ItemType
    {
        get { return itemType; }
        set { itemType = value; }
    }
}
