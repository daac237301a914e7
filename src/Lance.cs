/*
 * Lance, ID 5: a thrust attack with 120 power that inflicts lightning.
 */
using UnityEngine;

public class Lance: Weapon {

    // Constructor
    public Lance()
    {
        ItemID = 5;
        Name = "Lance";
        ItemType = RM.ResourceManager.ItemType.Weapon;
        AttackPower = 120;
        WeaponAttack = RM.ResourceManager.WeaponAttacks.Thrust;
		StatusEffect = RM.ResourceManager.StatusEffects.Lightning;
	}
}
