/*
 * An Item with attack and defending power, a weapon attack kind and a status effect. The default
 * constructor builds a placeholder weapon.
 */
using UnityEngine;

public class Weapon : Item {
    private int attackPower;
    private int defendingPower;    
    private RM.ResourceManager.WeaponAttacks weaponAttack;
    private RM.ResourceManager.StatusEffects statusEffect;

    /// <summary>
    /// It sets ID 0, an empty name and Default enum values, with attack 1 and defense 0, so an
    /// unset weapon still deals one point.
    /// </summary>
    public Weapon() {
        ItemID = 0;
        Name = string.Empty;
        ItemType = RM.ResourceManager.ItemType.Default;
        AttackPower = 1;
        DefendingPower = 0;
        WeaponAttack = RM.ResourceManager.WeaponAttacks.Default;
        StatusEffect = RM.ResourceManager.StatusEffects.Default;
    }

    public int AttackPower {
        get { return attackPower; }
        set { attackPower = value; }
    }

    public int DefendingPower {
        get { return defendingPower; }
        set { defendingPower = value; }
    }

    public RM.ResourceManager.WeaponAttacks WeaponAttack {
        get { return weaponAttack; }
        set { weaponAttack = value; }
    }

    public RM.ResourceManager.StatusEffects StatusEffect {
        get { return statusEffect; }
        set { statusEffect = value; }
    }    
}
