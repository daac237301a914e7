/*
 * Off-hand shield, ID 6, categorized as a secondary weapon.
 */
using UnityEngine;

public class Shield: Item {

    // Constructor
    public Shield()
    {
        ItemID = 6;
        Name = "Shield";
        ItemType = RM.ResourceManager.ItemType.SndWeapon;
    }
}
