/*
 * Holds per-ogre numbers in two public dictionaries keyed by ResourceManager enums, with every
 * entry starting at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using RM;

// The ogre's personality traits, which rise with the player's actions, and its resistance to each kind of weapon attack
public class OgreScript : MonoBehaviour {
    /// <summary>
    /// Only the eight traits from Rational to Cunning are keys. Default and the appearance traits
    /// such as Muscular are absent, so indexing them throws KeyNotFoundException.
    /// </summary>
    public Dictionary<ResourceManager.PersonalityTrait, int> EnemyPersonalityTraits = new Dictionary<ResourceManager.PersonalityTrait, int> {
        { ResourceManager.PersonalityTrait.Rational, 0 }, { ResourceManager.PersonalityTrait.Caring, 0 },
        { ResourceManager.PersonalityTrait.Violent, 0 }, { ResourceManager.PersonalityTrait.Pacifist, 0 },
        { ResourceManager.PersonalityTrait.Courageous, 0 }, { ResourceManager.PersonalityTrait.Reluctant, 0 },
        { ResourceManager.PersonalityTrait.Diplomatic, 0 }, { ResourceManager.PersonalityTrait.Cunning, 0 } };

    /// <summary>
    /// Covers all five WeaponAttacks values, Default included, each starting at 0f.
    /// </summary>
    public Dictionary<ResourceManager.WeaponAttacks, float> EnemyResistances = new Dictionary<ResourceManager.WeaponAttacks, float> {
        { ResourceManager.WeaponAttacks.Default, 0f }, { ResourceManager.WeaponAttacks.Slash, 0f },
        { ResourceManager.WeaponAttacks.Pierce, 0f }, { ResourceManager.WeaponAttacks.Swing, 0f },
        { ResourceManager.WeaponAttacks.Thrust, 0f } };
}
