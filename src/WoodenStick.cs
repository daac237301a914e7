/*
 * Wooden Stick, ID 3: typed as a weapon but derived from Item, so it has no attack stats.
 */
using UnityEngine;

public class WoodenStick: Item {

    // Constructor
    public WoodenStick()
    {
        ItemID = 3;
        Name = "Wooden Stick";
        ItemType = RM.ResourceManager.ItemType.Weapon;
    }
}
