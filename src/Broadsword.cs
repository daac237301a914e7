/*
 * Broadsword, ID 12: a swing attack with 160 power that inflicts bleeding.
 */
using UnityEngine;

public class Broadsword : Weapon 
{
    // Constructor
    public Broadsword()
	{
		ItemID = 12;
        Name = "Broadsword";
        ItemType = RM.ResourceManager.ItemType.Weapon;
        AttackPower = 160;
        WeaponAttack = RM.ResourceManager.WeaponAttacks.Swing;
		StatusEffect = RM.ResourceManager.StatusEffects.Bleeding;
	}
}
