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

    public Gold(int newAmount)
    {
        ItemID = 1;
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
