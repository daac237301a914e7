/*
 * Drives the player's side of a battle as a per-frame state machine held in CharacterState. Start
 * loads the saved character named in PlayerPrefs into the inherited fields. Attack, Skill, Spell
 * and Item then decide the turn. Attack walks the player toward the first object tagged Enemy.
 * Touching it switches to Attacking, which applies StatsManager damage and shows a popup, then
 * Returning walks back and EndTurn hands control to CombatManager. Each action also raises one
 * enemy personality trait, and the player is removed when a turn starts or ends with health at
 * zero or less.
 */
using UnityEngine;
using DB.Skill;
using RM;
using FM;

public class CMBTPlayer : Character {

    /// <summary>
    /// Exposed through PlayerInformation only; Start copies the loaded record straight into the
    /// inherited fields instead of storing it here.
    /// </summary>
    CombatCharacterInformation playerInformation;

    /*
     * States for the player
     */
    ResourceManager.CombatState characterState;
    // Position of player before moving
    Vector3 originalPosition;
    /// <summary>
    /// Captured once at the end of Start; Returning copies this pose into the target fields so the
    /// walk back restores it.
    /// </summary>
    Quaternion originalRotation;
    // Positon to move towards
    Vector3 targetPosition;
    /// <summary>
    /// Moving turns toward this at 5 degrees per second while it also walks toward TargetPosition.
    /// </summary>
    Quaternion targetRotation;

    /// <summary>
    /// Both databases are created in Start; Skill and Spell look entries up in them by ID.
    /// </summary>
    SkillDatabase skillDatabase;
    SpellDatabase spellDatabase;

    // Gets different managers in the scene
    CombatManager thisCombatManager;
    /// <summary>
    /// Filled in Start from each manager's GetInstance.
    /// </summary>
    CombatState thisCombatState;
    StatsManager thisStatsManager;

    public CombatCharacterInformation PlayerInformation {
        get { return this.playerInformation; }
        set { this.playerInformation = value; }
    }

    public ResourceManager.CombatState CharacterState {
        get { return this.characterState; }
        set { this.characterState = value; }
    }

    public Vector3 OriginalPosition {
        get { return this.originalPosition; }
        set { this.originalPosition = value; }
    }

    public Quaternion OriginalRotation {
        get { return this.originalRotation; }
        set { this.originalRotation = value; }
    }

    public Vector3 TargetPosition {
        get { return this.targetPosition; }
        set { this.targetPosition = value; }
    }

    public Quaternion TargetRotation {
        get { return this.targetRotation; }
        set { this.targetRotation = value; }
    }

    public SkillDatabase SkillDatabase {
        get { return this.skillDatabase; }
        set { this.skillDatabase = value; }
    }

    public SpellDatabase SpellDatabase {
        get { return this.spellDatabase; }
        set { this.spellDatabase = value; }
    }

    public CombatManager ThisCombatManager {
        get { return this.thisCombatManager; }
        set { this.thisCombatManager = value; }
    }

    public CombatState ThisCombatState {
        get { return this.thisCombatState; }
        set { this.thisCombatState = value; }
    }

    public StatsManager ThisStatsManager {
        get { return this.thisStatsManager; }
        set { this.thisStatsManager = value; }
    }

    // Use this for initialization
    void Awake () {
        // Default does nothing in Update, so the player stays idle until ActivateCharacter sets
        // StartTurn.
        CharacterState = ResourceManager.CombatState.Default;
	}

    protected override void Start () {
        base.Start ();

        // The managers must be fetched before loading, because
        // LoadCombatCharacterInformationToScene and UpdateStatusBar both call ThisCombatManager.
        ThisCombatManager = CombatManager.GetInstance ();
        ThisCombatState = CombatState.GetInstance ();
        ThisStatsManager = StatsManager.GetInstance ();

        LoadCombatCharacterInformationToScene (FileManager.LoadCombatCharacterInformation (PlayerPrefs.GetString ("character_name")));

        this.SkillDatabase = new SkillDatabase ();
        this.SpellDatabase = new SpellDatabase ();
        
        UpdateStatusBar ();

        // Recorded after the character is placed, as the point the Returning state walks back to.
        OriginalPosition = transform.position;
        OriginalRotation = transform.rotation;

        IsPlayer = true;
	}
	
	// Update is called once per frame
	void Update () {

        // The status bar is refreshed every frame, whatever the state.
        UpdateStatusBar ();

        // Normal attack order: Moving, Attacking, Returning, Moving, EndTurn, Default. Skill and
        // Spell jump straight to EndTurn.
        switch (CharacterState) {
            case ResourceManager.CombatState.StartTurn:
                // Destroy takes effect at the end of the frame, so the rest of this case still
                // runs even when the player has just died.
                DestroyPlayer ();
                ThisCombatManager.SetActionsButtonsState (Health > 0);
                ApplyStatusEffects ();
                CharacterState = ResourceManager.CombatState.Default;
                break;

            case ResourceManager.CombatState.Moving:
                // MoveTowards covers 5 units per second, about 0.083 units per frame at 60 frames
                // per second. Reaching an enemy target leaves the state on Moving; only
                // OnTriggerEnter moves it on.
                if (transform.position != TargetPosition) {
                    transform.position = Vector3.MoveTowards (transform.position, TargetPosition, Time.deltaTime * 5f);
                    transform.rotation = Quaternion.RotateTowards (transform.rotation, TargetRotation, Time.deltaTime * 5f);
                } else if (transform.position == OriginalPosition) {
                    CharacterState = ResourceManager.CombatState.EndTurn;
                }
                break;

            case ResourceManager.CombatState.Attacking:
                Enemy enemy = GameObject.FindGameObjectWithTag ("Enemy").GetComponent<Enemy> ();
                int damage = ThisStatsManager.CalculateDamage (this, enemy);
                // The enemy's health is lowered by the full damage value with no lower bound here.
                enemy.Health -= damage;
                ThisCombatManager.DisplayPopup (System.Convert.ToString (damage), GameObject.FindGameObjectWithTag ("Enemy"));
                CharacterState = ResourceManager.CombatState.Returning;
                break;

            case ResourceManager.CombatState.Returning:
                // Returning lasts one frame: it aims the move back at the saved pose and hands
                // over to Moving.
                TargetPosition = OriginalPosition;
                TargetRotation = OriginalRotation;
                CharacterState = ResourceManager.CombatState.Moving;
                break;

            case ResourceManager.CombatState.EndTurn:
                DestroyPlayer ();
                // Turn order advances only after the death check, so a dead player is removed
                // first.
                ThisCombatManager.NextTurn ();
                CharacterState = ResourceManager.CombatState.Default;
                break;

            case ResourceManager.CombatState.Default:
                break;

            default:
                break;
        }
	}

    void OnTriggerEnter(Collider collider) {
        // Only a collision during Moving counts, and OnTriggerEnter fires on entry alone, so
        // contact that is already going on does not attack again.
        if (CharacterState == ResourceManager.CombatState.Moving && collider.tag.Equals ("Enemy")) {
            CharacterState = ResourceManager.CombatState.Attacking;
        }
    }

    void LoadCombatCharacterInformationToScene(CombatCharacterInformation combatCharacterInformation) {

        CharacterName = combatCharacterInformation.CharacterName;

        MaxHealth = combatCharacterInformation.MaxHealth;
        Health = combatCharacterInformation.Health;

        MaxMana = combatCharacterInformation.MaxMana;
        Mana = combatCharacterInformation.Mana;

        CharacterStats = combatCharacterInformation.CharacterStats;
        CharacterEquipment = combatCharacterInformation.CharacterEquipment;

        // Toggles the neutralizer button once when the loaded record has one.
        if (combatCharacterInformation.HasNeutralizer) {
            ThisCombatManager.ToggleNeutralizerButton ();
        }
    }

    /*
     * Plays the starting state
     */
    public override void ActivateCharacter() {
        // StartTurn runs on the next Update: it does the death check, enables the action buttons
        // and applies status effects.
        base.ActivateCharacter ();
        CharacterState = ResourceManager.CombatState.StartTurn;
    }

    void UpdateStatusBar() {
        ThisCombatManager.UpdateStatusBarValues (Health, MaxHealth, Mana, MaxMana, Energy, MaxEnergy);
    }

    /*
     * Destroys the player
     */ 
    public void DestroyPlayer() {
        // Does nothing while health is above zero. At zero or below it shows the death panel and
        // drops the first Player-tagged object from the turn list.
        if (Health <= 0) {
            ThisCombatManager.ToggleDeathPanel ();
            ThisCombatState.ListOfCharacters.Remove (GameObject.FindGameObjectWithTag ("Player"));
            Destroy (gameObject);
        }
    }

    /*
     * Attacking state
     */
    public void Attack() {
        // The enemy's position is read once here, so a later move by the enemy does not change
        // where the player walks.
        TargetPosition = GameObject.FindGameObjectWithTag ("Enemy").transform.position;
        TargetRotation = Quaternion.LookRotation (TargetPosition - transform.position);
        IncreaseEnemyTrait (ResourceManager.PersonalityTrait.Violent, 5);
        
        CharacterState = ResourceManager.CombatState.Moving;

    }

    /*
     * Skill state
     */ 
    public void Skill(int skillID) {
        // Skills fire from where the player stands with no walking, and the turn ends on the next
        // frame.
        SkillDatabase.GetSkillById (skillID).TriggerSkill (gameObject, GameObject.FindGameObjectWithTag ("Enemy"));
        IncreaseEnemyTrait (ResourceManager.PersonalityTrait.Courageous, 5);
        CharacterState = ResourceManager.CombatState.EndTurn;
    }

    /*
     * Spell state
     */ 
    public void Spell(int spellID) {
        // Same flow as Skill, but this raises Rational and looks the entry up through
        // SpellDatabase.GetSkillById.
        SpellDatabase.GetSkillById (spellID).TriggerSpell (gameObject, GameObject.FindGameObjectWithTag ("Enemy"));
        IncreaseEnemyTrait (ResourceManager.PersonalityTrait.Rational, 5);
        CharacterState = ResourceManager.CombatState.EndTurn;
    }

    public void Item() {
        
        // Sets the enemy's health to zero and calls DestroyEnemy, leaving CharacterState
        // unchanged, so the turn does not end here.
        GameObject.FindGameObjectWithTag ("Enemy").GetComponent<Enemy> ().Health = 0;
        GameObject.FindGameObjectWithTag ("Enemy").GetComponent<Enemy> ().DestroyEnemy ();
    }

    /*
     * Increases an personality trait for an enemy when an action is performed
     */ 
    void IncreaseEnemyTrait(ResourceManager.PersonalityTrait personalityTrait, int value) {
        // Always the first object tagged Enemy, the same target the actions use.
        GameObject.FindGameObjectWithTag ("Enemy").GetComponent<Enemy> ().IncreaseTrait(personalityTrait,value);
    }
}
