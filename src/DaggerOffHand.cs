/*
 * Off-hand dagger, ID 13: a secondary weapon that derives from Item, so it carries no attack
 * stats.
 */
using UnityEngine;

public class DaggerOffHand : Item {

    public DaggerOffHand()
    {
        ItemID = 13;
        Name = "Dagger Off-Hand";
        ItemType = RM.ResourceManager.ItemType.SndWeapon;
    }
}
