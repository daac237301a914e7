/*
 * A plain data holder for one character, used by the creator and saved when creation finishes. The
 * constructor sets starting values and fills both dictionaries with each of their listed keys at
 * 0, so the stat and trait entries exist before anyone writes to them. Alignment and Background
 * start at Default, which MenuManager treats as not yet chosen. All properties are pass-through,
 * with no checks on the values.
 */
using System.Collections.Generic;
using UnityEngine;
using RM;

public class StoredCharacterInformation {
	private string characterName;
	private int characterLevel;
	private string characterClass;
	private ResourceManager.Alignment characterAlignment;
	private ResourceManager.Background characterBackground;
	private int characterGold;
	private int maxHealth;
	private int health;
	private int maxMana;
	private int mana;
	private Dictionary<ResourceManager.PersonalityTrait, int> characterPersonalityTraits;
	private Dictionary<ResourceManager.Stats, int> characterStats;

	/// <summary>
	/// Every new instance starts at level 1 as an "Adventurer" with 0 gold, 50 of 100 health and 50
	/// of 100 mana.
	/// </summary>
	public StoredCharacterInformation() {
		// Starts as an empty string rather than null, because MenuManager calls
		// CharacterName.Equals on it every frame.
		CharacterName = string.Empty;
		CharacterLevel = 1;
		CharacterClass = "Adventurer";
		CharacterAlignment = ResourceManager.Alignment.Default;
		CharacterBackground = ResourceManager.Background.Default;
		CharacterGold = 0;
		MaxHealth = 100;
		Health = 50;
		MaxMana = 100;
		Mana = 50;
		// Add throws on a duplicate key, so each trait is added exactly once here.
		CharacterPersonalityTraits = new Dictionary<ResourceManager.PersonalityTrait, int>();
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Rational, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Caring, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Violent, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Pacifist, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Courageous, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Reluctant, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Diplomatic, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Cunning, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Muscular, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Neat, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Tallness, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Appearance, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Tempo, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Hair, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Sociability, 0);
		CharacterPersonalityTraits.Add(ResourceManager.PersonalityTrait.Seriousness, 0);
		// Starts at 0; BackgroundManager sets them to its base values of 10 or 0 when a background
		// is chosen.
		CharacterStats = new Dictionary<ResourceManager.Stats, int>();
		CharacterStats.Add(ResourceManager.Stats.Strength, 0);
		CharacterStats.Add(ResourceManager.Stats.Vitality, 0);
		CharacterStats.Add(ResourceManager.Stats.Agility, 0);
		CharacterStats.Add(ResourceManager.Stats.Reflex, 0);
		CharacterStats.Add(ResourceManager.Stats.Intellect, 0);
		CharacterStats.Add(ResourceManager.Stats.Knowledge, 0);
	}

	public string CharacterName {
		get{
			return characterName;
		}
		set{
			characterName = value;
		}
	}

	public int CharacterLevel {
		get{
			return characterLevel;
		}
		set{
			characterLevel = value;
		}
	}

	public string CharacterClass {
		get{
			return characterClass;
		}
		set{
			characterClass = value;
		}
	}

	public ResourceManager.Alignment CharacterAlignment {
		get{
			return characterAlignment;
		}
		set{
			characterAlignment = value;
		}
	}

	public ResourceManager.Background CharacterBackground {
		get{
			return characterBackground;
		}
		set{
			characterBackground = value;
		}
	}

	public int CharacterGold {
		get{
			return characterGold;
		}
		set{
			characterGold = value;
		}
	}

	public int MaxHealth {
		get{
			return maxHealth;
		}
		set{
			maxHealth = value;
		}
	}

	public int Health {
		get{
			return health;
		}
		set{
			health = value;
		}
	}

	public int MaxMana {
		get{
			return maxMana;
		}
		set{
			maxMana = value;
		}
	}

	public int Mana {
		get{
			return mana;
		}
		set{
			mana = value;
		}
	}

	/// <summary>
	/// The setter replaces the whole dictionary; MenuManager assigns the traits StatsManager
	/// computes through it.
	/// </summary>
	public Dictionary<ResourceManager.PersonalityTrait, int> CharacterPersonalityTraits {
		get{
			return characterPersonalityTraits;
		}
		set{
			characterPersonalityTraits = value;
		}
	}

	/// <summary>
	/// Replacing this dictionary drops any key the new one lacks; BackgroundManager writes through
	/// its indexer instead.
	/// </summary>
	public Dictionary<ResourceManager.Stats, int> CharacterStats {
		get{
			return characterStats;
		}
		set{
			characterStats = value;
		}
	}
}
