/*
 * Keeps one battle fighter's health, mana and energy with their maxima, plus stat, equipment and
 * status-effect tables, as plain fields behind pass-through properties, so subclasses and the
 * combat managers read and write them directly. Start switches every status effect off.
 * ActivateCharacter refreshes the turn-order display from CombatState's full character list.
 * ApplyStatusEffects takes health for each effect that is flagged on.
 */
using UnityEngine;
using System.Collections.Generic;
using RM;

/*
 * A fighter of the turn-based battle: health, mana and energy with their maxima, stats, equipment
 * and the status effects that are on it. CMBTPlayer and Enemy build on it.
 */
public class Character : MonoBehaviour {
    /// <summary>
    /// These are public fields, which Unity's inspector serializes, so values set on the object
    /// arrive here; each property below only passes through to its field.
    /// </summary>
    public string characterName;
    public int health;
    public int maxHealth;
    public int mana;
    public int maxMana;
    public int energy;
    public int maxEnergy;
    private Dictionary<ResourceManager.Stats, int> characterStats = new Dictionary<ResourceManager.Stats, int>();
    private Dictionary<ResourceManager.ItemType, int> characterEquipment = new Dictionary<ResourceManager.ItemType, int>();
    /// <summary>
    /// Start gives this table a key for every StatusEffects value, so after Start a lookup by any
    /// effect finds an entry.
    /// </summary>
    private Dictionary<ResourceManager.StatusEffects, bool> statusEffects = new Dictionary<ResourceManager.StatusEffects, bool>();
    private bool isPlayer;

    public string CharacterName {
        get { return characterName; }
        set { characterName = value; }
    }

    public int Health {
        get { return health; }
        set { health = value; }
    }

    public int MaxHealth {
        get { return maxHealth; }
        set { maxHealth = value; }
    }

    public int Mana {
        get { return mana; }
        set { mana = value; }
    }

    public int MaxMana {
        get { return maxMana; }
        set { maxMana = value; }
    }

    public int Energy {
        get { return energy; }
        set { energy = value; }
    }

    public int MaxEnergy {
        get { return maxEnergy; }
        set { maxEnergy = value; }
    }

    public Dictionary<ResourceManager.Stats, int> CharacterStats {
        get { return characterStats; }
        set { characterStats = value; }
    }

    public Dictionary<ResourceManager.ItemType, int> CharacterEquipment {
        get { return characterEquipment; }
        set { characterEquipment = value; }
    }

    public Dictionary<ResourceManager.StatusEffects, bool> StatusEffects {
        get { return statusEffects; }
        set { statusEffects = value; }
    }

    public bool IsPlayer {
        get { return isPlayer; }
        set { isPlayer = value; }
    }

    // Every status effect starts off
    protected virtual void Start() {
        foreach (ResourceManager.StatusEffects effect in System.Enum.GetValues(typeof(ResourceManager.StatusEffects))) {
            StatusEffects[effect] = false;
        }
    }

    // The character's turn begins: the turn order is shown
    public virtual void ActivateCharacter() {
        CombatManager.GetInstance().FillTurnOrderQueue(CombatState.GetInstance().ListOfCharacters);
    }

    // Each active status effect hurts a twentieth of the maximum health
    public void ApplyStatusEffects() {
        // Iterates over a copy because changing a Dictionary while enumerating it throws, so code
        // reached from this loop may change StatusEffects safely.
        foreach (KeyValuePair<ResourceManager.StatusEffects, bool> effect in new Dictionary<ResourceManager.StatusEffects, bool>(StatusEffects)) {
            if (effect.Value) {
                // Integer division with a floor of 1: MaxHealth 100 loses 5 per active effect,
                // while MaxHealth 15 gives 0 and so loses 1. Health is not clamped and can fall
                // below zero.
                int damage = System.Math.Max(1, MaxHealth / 20);
                Health -= damage;
                CombatManager.GetInstance().DisplayPopup(effect.Key + " " + damage, gameObject);
            }
        }
    }
}
