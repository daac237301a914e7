/*
 * Neutralizer item, ID 11, holding only identifying data.
 */
using UnityEngine;

public class Neutralizer: Item{

    // Constructors
    public Neutralizer()
    {
        ItemID = 11;
        Name = "Neutralizer";
        ItemType = RM.ResourceManager.ItemType.KeyItem;
    }
}
