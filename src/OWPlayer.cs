/*
 * Holds the overworld character's data and keeps its interface up to date. Start loads the stored
 * record for the name saved in PlayerPrefs into these fields and hands the same record to the
 * character UI manager. While the interaction state is Default and the HUD panel is showing,
 * Update pushes name, level, class, health, mana and gold to the UI every frame.
 * AddPersonalityTrait raises one trait and the stat tied to it.
 */
using UnityEngine;
using RM;
using FM;
using System.Collections.Generic;

public class OWPlayer : MonoBehaviour {

    private string characterName;
    private int characterLevel;
    private string characterClass;

    private ResourceManager.Alignment characterAlignment;
    private ResourceManager.Background characterBackground;

    /*
     * Character base attributes
     */
    private int maxHealth;
    private int maxMana;
    private int healthPoints;
    private int manaPoints;
    private int gold;

    /// <summary>
    /// Trait values by trait. AddPersonalityTrait changes only traits already present as keys.
    /// </summary>
    private Dictionary<ResourceManager.PersonalityTrait, int> thisPersonalityTraits;
    private Dictionary<ResourceManager.Stats, int> thisCharacterStats;


    private OWCharacterUIManager characterManager;
    private OWUIManager panelManager;
    /// <summary>
    /// Only Default is handled in Update; any other state stops the HUD refresh.
    /// </summary>
    private ResourceManager.InteractionState currentInteractionState;

    public string CharacterName {
        get { return this.characterName; }
        set { this.characterName = value; }
    }

    public int CharacterLevel {
        get { return this.characterLevel; }
        set { this.characterLevel = value; }
    }

    public string CharacterClass {
        get { return this.characterClass; }
        set { this.characterClass = value; }
    }

    public ResourceManager.Alignment CharacterAlignment {
        get { return this.characterAlignment; }
        set { this.characterAlignment = value; }
    }

    public ResourceManager.Background CharacterBackground {
        get { return this.characterBackground; }
        set { this.characterBackground = value; }
    }

    public int MaxHealth {
        get { return this.maxHealth; }
        set { this.maxHealth = value; }
    }

    public int MaxMana {
        get { return this.maxMana; }
        set { this.maxMana = value; }
    }

    public int HealthPoints {
        get { return this.healthPoints; }
        set { this.healthPoints = value; }
    }

    public int ManaPoints {
        get { return this.manaPoints; }
        set { this.manaPoints = value; }
    }

    public int Gold {
        get { return this.gold; }
        set { this.gold = value; }
    }

    public Dictionary<ResourceManager.PersonalityTrait, int> ThisPersonalityTraits {
        get { return this.thisPersonalityTraits; }
        set { this.thisPersonalityTraits = value; }
    }

    public Dictionary<ResourceManager.Stats, int> ThisCharacterStats {
        get { return this.thisCharacterStats; }
        set { this.thisCharacterStats = value; }
    }

    // Use this for initialization
    void Start () {
        // LoadCharacterInformation fills the fields and returns the record it was given, so the
        // same record also goes to the UI below.
        StoredCharacterInformation storedCharacterInformation = LoadCharacterInformation (FileManager.LoadStoredCharacterInformation (PlayerPrefs.GetString ("character_name")));

        this.characterManager = OWCharacterUIManager.GetInstance ();
        this.panelManager = OWUIManager.GetInstance ();

        // The sliders are set up before the record's values are pushed into them.
        this.characterManager.InitializeCharacterInformationSliders ();
        this.characterManager.UpdateOverworldSceneUI (storedCharacterInformation);

        this.currentInteractionState = ResourceManager.InteractionState.Default;
	}
	
	// Update is called once per frame
	void Update () {

        switch (this.currentInteractionState) {
            case ResourceManager.InteractionState.Default:

                // The HUD values are sent again every frame while the panel is active, so changes
                // to these fields show without any other call.
                if (this.panelManager.hudPanel.activeSelf) {
                    this.panelManager.UpdateCharacterInformationInHUD (CharacterName, CharacterLevel, CharacterClass, MaxHealth, MaxMana, HealthPoints, ManaPoints);
                    this.characterManager.SetGoldInUI (this.Gold);
                }

                break;
        }

	}

    /// <summary>
    /// Copies identity, alignment, background, health, mana, traits and stats from the record; Gold
    /// and the rest are left as they are.
    /// </summary>
    private StoredCharacterInformation LoadCharacterInformation(StoredCharacterInformation storedCharacterInformation) {

        CharacterName = storedCharacterInformation.CharacterName;
        CharacterLevel = storedCharacterInformation.CharacterLevel;
        CharacterClass = storedCharacterInformation.CharacterClass;

        CharacterAlignment = storedCharacterInformation.CharacterAlignment;
        CharacterBackground = storedCharacterInformation.CharacterBackground;

        MaxHealth = storedCharacterInformation.MaxHealth;
        HealthPoints = storedCharacterInformation.Health;

        MaxMana = storedCharacterInformation.MaxMana;
        ManaPoints = storedCharacterInformation.Mana;

        ThisPersonalityTraits = storedCharacterInformation.CharacterPersonalityTraits;
        ThisCharacterStats = storedCharacterInformation.CharacterStats;

        return storedCharacterInformation;
    }

    /// <summary>
    /// Adds value to one trait and the same amount to its linked stat. Rational, Reluctant and
    /// Cunning raise Attack; Caring and Diplomatic raise Defense; Violent, Pacifist and Courageous
    /// raise Strength. Example: Rational 3 and Attack 10 with value 5 give Rational 8 and Attack
    /// 15.
    /// </summary>
    public void AddPersonalityTrait(ResourceManager.PersonalityTrait personalityTrait, int value) {

        // Finds the trait by a linear scan. If it is not a key, neither the trait nor any stat
        // changes.
        foreach (KeyValuePair<ResourceManager.PersonalityTrait, int> kvp in ThisPersonalityTraits) {

            if (kvp.Key.Equals (personalityTrait)) {

                ThisPersonalityTraits [kvp.Key] = kvp.Value + value;

                switch (personalityTrait) {
                    case ResourceManager.PersonalityTrait.Rational:
                        // Reading a stat that is missing from ThisCharacterStats throws
                        // KeyNotFoundException.
                        ThisCharacterStats [ResourceManager.Stats.Attack] = ThisCharacterStats[ResourceManager.Stats.Attack] + value;
                        break;
                
                    case ResourceManager.PersonalityTrait.Caring:
                        ThisCharacterStats [ResourceManager.Stats.Defense] = ThisCharacterStats[ResourceManager.Stats.Defense] + value;
                        break;

                    case ResourceManager.PersonalityTrait.Violent:
                        ThisCharacterStats [ResourceManager.Stats.Strength] = ThisCharacterStats[ResourceManager.Stats.Strength] + value;
                        break;

                    case ResourceManager.PersonalityTrait.Pacifist:
                        ThisCharacterStats [ResourceManager.Stats.Strength] = ThisCharacterStats[ResourceManager.Stats.Strength] + value;
                        break;

                    case ResourceManager.PersonalityTrait.Courageous:
                        ThisCharacterStats [ResourceManager.Stats.Strength] = ThisCharacterStats[ResourceManager.Stats.Strength] + value;
                        break;

                    case ResourceManager.PersonalityTrait.Reluctant:
                        ThisCharacterStats [ResourceManager.Stats.Attack] = ThisCharacterStats[ResourceManager.Stats.Attack] + value;
                        break;

                    case ResourceManager.PersonalityTrait.Diplomatic:
                        ThisCharacterStats [ResourceManager.Stats.Defense] = ThisCharacterStats[ResourceManager.Stats.Defense] + value;
                        break;

                    case ResourceManager.PersonalityTrait.Cunning:
                        ThisCharacterStats [ResourceManager.Stats.Attack] = ThisCharacterStats[ResourceManager.Stats.Attack] + value;
                        break;

                    default:
                        break;
                }
                // Leaves right after the dictionary was written, so the enumerator is never moved
                // on after the change.
                break;
            }
        }
    }
}
