/*
 * Longsword, ID 8: at 320 it has the highest attack power here, and its slash carries the Default
 * status effect.
 */
using UnityEngine;

public class Longsword : Weapon
{

    // Constructor
    public Longsword()
    {
        ItemID = 8;
        Name = "Longsword";
        ItemType = RM.ResourceManager.ItemType.Weapon;
        AttackPower = 320;
        WeaponAttack = RM.ResourceManager.WeaponAttacks.Slash;
		StatusEffect = RM.ResourceManager.StatusEffects.Default;
	}
}
