/*
 * Main-hand dagger, ID 9: a 100-power pierce that poisons. The off-hand dagger is a separate item,
 * ID 13.
 */
using UnityEngine;

public class Dagger : Weapon {

    // Constructor
    public Dagger()
    {
        ItemID = 9;
        Name = "Dagger";
        ItemType = RM.ResourceManager.ItemType.Weapon;
        AttackPower = 100;
        WeaponAttack = RM.ResourceManager.WeaponAttacks.Pierce;
		StatusEffect = RM.ResourceManager.StatusEffects.Poison;
	}
}
