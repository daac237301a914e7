/*
 * Bomb item, ID 14, holding only identifying data.
 */
using UnityEngine;

public class Bomb: Item{

    // Constructors
    public Bomb()
    {
        ItemID = 14;
        Name = "Bomb";
        ItemType = RM.ResourceManager.ItemType.KeyItem;
    }
}
