/*
 * Turns stats into game numbers: maximum health and mana, alignment-based trait bonuses, physical
 * and magic damage, and critical hits. Most formulas divide a stat by a fixed maximum set in Start
 * and use that fraction to scale a base value, so the calculations need Start to have run. For the
 * player, physical damage looks up the equipped weapon through ItemManager, and a weapon's status
 * effect is reported to CombatManager.
 */
using UnityEngine;
using System.Collections.Generic;
using RM;

public class StatsManager : MonoBehaviour {
    /// <summary>
    /// These are floats so that an int stat divided by them gives a fraction instead of truncating
    /// to zero.
    /// </summary>
    private float maximumPossibleStrength;
    private float maximumPossibleVitality;
    private float maximumPossibleHealth;

    private float maximumPossibleIntellect;
    private float maximumPossibleKnowledge;
    private float maximumPossibleMana;

    private float maximumPossibleAgility;
    /// <summary>
    /// An int, so Random.Range uses its integer overload, whose upper bound is exclusive.
    /// </summary>
    private int maximumPossibleReflex;

    private ItemManager thisItemManager;
    private CombatManager thisCombatManager;

    private static StatsManager instance;

    public ItemManager ThisItemManager {
        get {
            return thisItemManager;
        }

        set {
            thisItemManager = value;
        }
    }

    public CombatManager ThisCombatManager {
        get {
            return thisCombatManager;
        }

        set {
            thisCombatManager = value;
        }
    }

    public static StatsManager GetInstance() {
        if (instance != null) {
            return instance;
        }

        instance = FindObjectOfType(typeof(StatsManager)) as StatsManager;

        return instance;
    }

    void Awake() {
        instance = this;
    }
    // Use this for initialization
    void Start () {
        maximumPossibleStrength = 200;
        maximumPossibleVitality = 100;
        maximumPossibleHealth = 2000;

        maximumPossibleIntellect = 200;
        maximumPossibleKnowledge = 100;
        maximumPossibleMana = 1000;

        maximumPossibleAgility = 200;
        maximumPossibleReflex = 100;

        ThisItemManager = ItemManager.GetInstance();
        ThisCombatManager = CombatManager.GetInstance();
    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    public StoredCharacterInformation
            CalculateValuesForCharacterInformation(
                    StoredCharacterInformation storedCharacterInformation) {
        // Changes and returns the object it was given, filling current health and mana up to the
        // new maxima.
        storedCharacterInformation.MaxHealth =
                CalculateMaximumHealth(storedCharacterInformation.CharacterStats[ResourceManager.Stats.Strength]);
        storedCharacterInformation.Health = storedCharacterInformation.MaxHealth;

        storedCharacterInformation.MaxMana =
                CalculateMaximumMana(storedCharacterInformation.CharacterStats[ResourceManager.Stats.Intellect]);
        storedCharacterInformation.Mana = storedCharacterInformation.MaxMana;
        return storedCharacterInformation;
    }

    public int CalculateMaximumHealth(int strength) {
        // Strength 50 gives 50 / 200 × 2000 = 500; Convert.ToInt32 rounds halves to the even
        // integer.
        float newMaxHealth = (strength / maximumPossibleStrength)
                * maximumPossibleHealth;
        return System.Convert.ToInt32(newMaxHealth);
    }

    public int CalculateMaximumMana(int intellect) {
        float newMaxMana = (intellect / maximumPossibleIntellect)
                * maximumPossibleMana;
        return System.Convert.ToInt32(newMaxMana);
    }

    /// <summary>
    /// Adds the alignment's bonuses to the given object's trait dictionary in place and returns
    /// that same dictionary, so a second call adds them again. Every key it touches must already
    /// exist, since += on a missing key throws.
    /// </summary>
    public Dictionary<ResourceManager.PersonalityTrait, int> CalculatePersonalityTraitsOffAlignment(StoredCharacterInformation storedCharacterInformation) {
        switch (storedCharacterInformation.CharacterAlignment) {
            case ResourceManager.Alignment.Lawful:
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Muscular] += 5;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Neat] += 5;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Tallness] += 2;
                break;
            case ResourceManager.Alignment.Neutral:
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Appearance] += 2;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Tallness] += 2;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Tempo] += 2;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Neat] += 2;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Hair] += 2;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Sociability] += 2;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Seriousness] += 2;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Muscular] += 2;
                break;
            case ResourceManager.Alignment.Chaotic:
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Appearance] += 5;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Sociability] += 5;
                storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Seriousness] += 2;
                break;
            default:
                break;
        }
        return storedCharacterInformation.CharacterPersonalityTraits;
    }

    /// <summary>
    /// Calculates the amount of damage the attacking character does to the defending character
    /// </summary>
    /// <param name="attackingCharacter">The attacking character</param>
    /// <param name="defendingCharacter">The defending character</param>
    /// <returns>The actual damage the defending character takes</returns>
    public int CalculateDamage(Character attackingCharacter, Character defendingCharacter) {
        int foundDamage;
        if (attackingCharacter.IsPlayer) {
            Weapon weapon;
            // A player with no equipped weapon fights with a default Weapon.
            if ((attackingCharacter.CharacterEquipment != null) && attackingCharacter.CharacterEquipment.ContainsKey(ResourceManager.ItemType.Weapon)) {
                weapon = ThisItemManager.GetWeaponByItemID(attackingCharacter.CharacterEquipment[ResourceManager.ItemType.Weapon]);
            } else {
                weapon = new Weapon();
            }

            // Power plus power times Agility over 200: power 20 with Agility 100 gives 20 + 10 =
            // 30, and a critical doubles it to 60.
            foundDamage = System.Convert.ToInt32(weapon.AttackPower +
                    (weapon.AttackPower*(attackingCharacter.CharacterStats[ResourceManager.Stats.Agility]/maximumPossibleAgility)));

            if (CalculateCritical(attackingCharacter.CharacterStats[ResourceManager.Stats.Reflex])) {
                foundDamage *= 2;
            }

            // Defender Strength takes away that share: 60 against Strength 50 loses 60 / 200 × 50
            // = 15, leaving 45.
            foundDamage -= System.Convert.ToInt32((foundDamage / maximumPossibleStrength) * defendingCharacter.CharacterStats[ResourceManager.Stats.Strength]);

            if ((attackingCharacter.IsPlayer)&&(weapon.ItemID != 0)) {
                // For any weapon whose ItemID is not 0, the defender must have an Enemy component;
                // the damage grows by itself times the resistance listed for the weapon's attack
                // type.
                var enemyResistance = defendingCharacter.GetComponent<Enemy>().OgreScript.EnemyResistances[weapon.WeaponAttack];
                foundDamage += System.Convert.ToInt32(foundDamage * (enemyResistance));
            }

            // The effect is set only if the defender lacks it, so its name is added to the effects
            // text once.
            if ((weapon.StatusEffect != ResourceManager.StatusEffects.None)&&(!defendingCharacter.StatusEffects[weapon.StatusEffect])) {
                defendingCharacter.StatusEffects[weapon.StatusEffect] = true;
                this.ThisCombatManager.AddEffectToEnemyEffectsText(weapon.StatusEffect.ToString());
            }

            return foundDamage;
        } else { 
            // Enemy attacks ignore the defender: Strength 100 and Agility 50 give 5 + 25 = 30.
            foundDamage = System.Convert.ToInt32(attackingCharacter.CharacterStats[
                    ResourceManager.Stats.Strength]/maximumPossibleStrength*10+(attackingCharacter.CharacterStats[
                    ResourceManager.Stats.Agility]/maximumPossibleAgility)*100);
            Debug.Log ("Calculated damage: "+foundDamage);
            return foundDamage;
        }
    }

    /// <summary>
    /// Calculates the amount of magic damage the attacking character does to the defending character
    /// </summary>
    /// <param name="attackingCharacter">The attacking character</param>
    /// <param name="defendingCharacter">The defending character</param>
    /// <returns>The actual damage the defending character takes</returns>
    public int CalculateMagicDamage(Character attackingCharacter, Character defendingCharacter) {
        int foundDamage = 0;
        foundDamage += CalculateBonusMagicDamage(attackingCharacter);

        // Intellect 100 gives 100.5, which rounds to 100 and doubles to 200; with Knowledge 40 the
        // total is 240.
        foundDamage += 2 * (
            System.Convert.ToInt32(
                    attackingCharacter.CharacterStats[
                    ResourceManager.Stats.Intellect]+
                    (attackingCharacter.CharacterStats[
                    ResourceManager.Stats.Intellect]/maximumPossibleIntellect)));

        // Vitality over 100 takes away that share: Vitality 25 removes 60 of 240, leaving 180.
        foundDamage -= System.Convert.ToInt32(foundDamage * (
            defendingCharacter.CharacterStats[ResourceManager.Stats.Vitality] / maximumPossibleVitality));

        return foundDamage;
    }

    private int CalculateBonusMagicDamage(Character attackingCharacter) {
        int foundBonusDamage = 0;

        // Knowledge 40 gives 40 / 100 × 100 = 40.
        foundBonusDamage = System.Convert.ToInt32(
                attackingCharacter.CharacterStats[ResourceManager.Stats.Knowledge]/maximumPossibleKnowledge*100);
        return foundBonusDamage;
    }

    private bool CalculateCritical(int reflex) {
        // Picks from 0 to 99, so Reflex 25 gives a 25% critical chance, and 100 or more always
        // crits.
        int foundValue = Random.Range(0, maximumPossibleReflex);
        if (foundValue < reflex) {
            return true;
        }

        return false;
    }
}
