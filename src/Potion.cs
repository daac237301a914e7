/*
 * Potion item, ID 2, holding only identifying data.
 */
using UnityEngine;

public class Potion: Item{

    // Constructors
    public Potion()
    {
        ItemID = 2;
        Name = "Potion";
        ItemType = RM.ResourceManager.ItemType.KeyItem;
    }
}
