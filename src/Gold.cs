/*
 * Gold pickup whose quantity travels with the item. The parameterless constructor sets ID 1 and an
 * amount of zero.
 */
using UnityEngine;

public class Gold : Item
{
    private int amount;

    // Constructors
    public Gold()
    {
        ItemID = 1;
        Name = "Gold";
        ItemType = RM.ResourceManager.ItemType.Gold;
        Amount = 0;
    }

    /// <summary>
    /// Sets no ID, so the item keeps the base constructor's 0 instead of 1.
    /// </summary>
    public Gold(int newAmount)
    {
        Name = "Gold";
        ItemType = RM.ResourceManager.ItemType.Gold;
        amount = newAmount;
    }

    // Properties
    public int Amount
    {
        get { return amount; }
        set { amount = value; }
    }
}
