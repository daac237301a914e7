using RM;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manages the UI for the overworld character panel
/// </summary>
public class OWCharacterUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start from the journal manager's own singleton, so the J key handling and
    /// SetQuestDetails only work once Start has run.
    /// </summary>
    private JournalManager journalManager;
    private StatsManager statsManager;

    /// <summary>
    /// Base container plus the three sub-panels; every switch hides all three sub-panels first and
    /// then toggles one, so at most one of them ends up active.
    /// </summary>
    public GameObject baseCharacterPanel;
    public GameObject baseInventoryPanel;
    public GameObject baseJournalPanel;
    public GameObject baseCharacterInfoPanel;

    /// <summary>
    /// Only null-checked in ChangeInventoryState; if it is unset, the inventory sub-panel can never
    /// be toggled.
    /// </summary>
    public GameObject inventoryPanel;

    /// <summary>
    /// Toggled by ChangeMenuState, both from Escape here and from the menu manager's Continue
    /// button.
    /// </summary>
    public GameObject menuPanel;

    /// <summary>
    /// Tab buttons; exactly one is made non-interactable to mark the sub-panel on display, after
    /// all three are re-enabled.
    /// </summary>
    public GameObject characterPanelCharacterButton;
    public GameObject characterPanelInventoryButton;
    public GameObject characterPanelJournalButton;

    // Static singleton instance
    private static OWCharacterUIManager instance;

    public GameObject characterNameText;
    public GameObject characterLevelText;
    public GameObject characterClassText;
    public GameObject characterAlignmentText;
    public GameObject characterBackgroundText;
    public GameObject characterGoldText;

    public GameObject characterStrengthText;
    public GameObject characterVitalityText;
    public GameObject characterAgilityText;
    public GameObject characterReflexText;
    public GameObject characterIntellectText;
    public GameObject characterKnowledgeText;

    /// <summary>
    /// Trait sliders with maxValue 100, set in Start; UpdatePersonalityTraits also writes a
    /// "value/max" label into each slider's child Text.
    /// </summary>
    public GameObject characterRationalSlider;
    public GameObject characterCaringSlider;
    public GameObject characterViolentSlider;
    public GameObject characterPacifistSlider;
    public GameObject characterCourageousSlider;
    public GameObject characterReluctantSlider;
    public GameObject characterDiplomaticSlider;
    public GameObject characterCunningSlider;

    /// <summary>
    /// Retuns a static instance of this manager.
    /// </summary>
    /// <returns>Instance of this manager</returns>
    public static OWCharacterUIManager GetInstance()
    {
        // Check to see if there is an instance already and if not find one in the scene
        if (instance != null)
        {
            // The cached instance is returned without a scene search; Awake fills it, so callers
            // in Start get it directly.
            return instance;
        }
        // Falls back to a scene search, which returns null when no such component exists in the
        // scene.
        instance = FindObjectOfType(typeof(OWCharacterUIManager)) as OWCharacterUIManager;
        return instance;
    }

    /// <summary>
    /// Sets the instance of the singleton
    /// </summary>
    void Awake()
    {
        // Awake runs before any Start, so OWMenuManager.Start finds this through GetInstance; if
        // two instances exist, the last Awake wins.
        instance = this;
    }

    /// <summary>
    /// Called before the first Update when this object becomes active
    /// </summary>
    void Start()
    {
        journalManager = JournalManager.GetInstance();

        // A max of 100 means a trait value of 35 fills 35% of its bar and reads "35/100"; a Slider
        // clamps larger values to 100.
        characterRationalSlider.GetComponent<Slider>().maxValue = 100;
        characterCaringSlider.GetComponent<Slider>().maxValue = 100;
        characterViolentSlider.GetComponent<Slider>().maxValue = 100;
        characterPacifistSlider.GetComponent<Slider>().maxValue = 100;
        characterCourageousSlider.GetComponent<Slider>().maxValue = 100;
        characterReluctantSlider.GetComponent<Slider>().maxValue = 100;
        characterDiplomaticSlider.GetComponent<Slider>().maxValue = 100;
        characterCunningSlider.GetComponent<Slider>().maxValue = 100;
    }

    /// <summary>
    /// Called every frame (after Start) this object is active.
    /// </summary>
    void Update()
    {
        // Panel order matters: the sub-panels are hidden, and then the base panel is toggled.
        // Pressing C while the base panel is open closes it whatever tab was shown, and the info
        // sub-panel is left active underneath. A further press reopens the base panel with info
        // on.
        if (Input.GetKeyDown(KeyCode.C))
        {
            DisableAllPanelsInBaseCharacterPanel();
            ChangeBaseCharacterPanelState();
            EnableAllCharacterPanelsButtons();
            DisableButtonInCharacterPanel("Character");
            ChangeCharacterPanelState();
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            DisableAllPanelsInBaseCharacterPanel();
            ChangeBaseCharacterPanelState();
            EnableAllCharacterPanelsButtons();
            DisableButtonInCharacterPanel("Inventory");
            ChangeInventoryState();
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            DisableAllPanelsInBaseCharacterPanel();
            ChangeBaseCharacterPanelState();
            EnableAllCharacterPanelsButtons();
            DisableButtonInCharacterPanel("Journal");
            // The journal sub-panel was just hidden, so ChangeJournalState sees it inactive and
            // skips its blank-quest reset; clearing here is done by ClearDisplay instead.
            journalManager.ClearDisplay();
            ChangeJournalState();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {

            DisableAllPanelsInBaseCharacterPanel();
            if(baseCharacterPanel.activeSelf)
                ChangeBaseCharacterPanelState();
            PartyManager partyManager = PartyManager.Instance();
            // The party sub-menus are checked before DisableAllPanelSocialOverworld closes the
            // party menu, so an Escape press with a party sub-menu open closes that instead of
            // toggling the pause menu.
            if(!partyManager.checkIfSubMenusPartyAreOpen())
                ChangeMenuState();

            DisableAllPanelSocialOverworld();
        }

        //This will update the sliders for the character's personality traits while the game is running
        if(baseCharacterInfoPanel.activeSelf && baseCharacterPanel.activeSelf)
        {
            // Polled every frame while the info tab is visible, each call searching the scene for
            // the Player tag.
            UpdatePersonalityTraits();
            UpdateStats();
        }
    }

    /// <summary>
    /// Initializes the maxValues for the Sliders for the character panel.
    /// This is so the sliders know what max they should currently be at.
    /// </summary>
    public void InitializeCharacterInformationSliders()
    {
        // Sets the same 100 maxima as Start does.
        characterRationalSlider.GetComponent<Slider>().maxValue = 100;
        characterCaringSlider.GetComponent<Slider>().maxValue = 100;
        characterViolentSlider.GetComponent<Slider>().maxValue = 100;
        characterPacifistSlider.GetComponent<Slider>().maxValue = 100;
        characterCourageousSlider.GetComponent<Slider>().maxValue = 100;
        characterReluctantSlider.GetComponent<Slider>().maxValue = 100;
        characterDiplomaticSlider.GetComponent<Slider>().maxValue = 100;
        characterCunningSlider.GetComponent<Slider>().maxValue = 100;
    }

    /// <summary>
    /// Updates the overworld scene's GUI elements.
    /// </summary>
    /// <param name="storedCharacterInformation">Current active character</param>
    public void UpdateOverworldSceneUI(StoredCharacterInformation storedCharacterInformation)
    {
        // Update the text
        characterNameText.GetComponent<Text>().text = "CharacterName: " + storedCharacterInformation.CharacterName;
        // Each value is appended to a fixed label, e.g. level 3 becomes "Level: 3".
        characterLevelText.GetComponent<Text>().text = "Level: " + storedCharacterInformation.CharacterLevel;
        characterClassText.GetComponent<Text>().text = "Class: " + storedCharacterInformation.CharacterClass;
        characterAlignmentText.GetComponent<Text>().text = "Alignment: " + storedCharacterInformation.CharacterAlignment;
        characterBackgroundText.GetComponent<Text>().text = "Background: " + storedCharacterInformation.CharacterBackground;
        characterGoldText.GetComponent<Text>().text = "Gold: " + storedCharacterInformation.CharacterGold;


        //These will update the text for character's stats while the game is running
        characterStrengthText.GetComponent<Text>().text = "Strength: " + storedCharacterInformation.CharacterStats[ResourceManager.Stats.Strength];
        characterVitalityText.GetComponent<Text>().text = "Vitality: " + storedCharacterInformation.CharacterStats[ResourceManager.Stats.Vitality];
        characterAgilityText.GetComponent<Text>().text = "Agility: " + storedCharacterInformation.CharacterStats[ResourceManager.Stats.Agility];
        characterReflexText.GetComponent<Text>().text = "Reflex: " + storedCharacterInformation.CharacterStats[ResourceManager.Stats.Reflex];
        characterIntellectText.GetComponent<Text>().text = "Intellect: " + storedCharacterInformation.CharacterStats[ResourceManager.Stats.Intellect];
        characterKnowledgeText.GetComponent<Text>().text = "Knowledge: " + storedCharacterInformation.CharacterStats[ResourceManager.Stats.Knowledge];



        // Only slider values are set here; the "value/max" child labels are written only by
        // UpdatePersonalityTraits.
        characterRationalSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Rational];
        characterCaringSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Caring];
        characterViolentSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Violent];
        characterPacifistSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Pacifist];
        characterCourageousSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Courageous];
        characterReluctantSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Reluctant];
        characterDiplomaticSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Diplomatic];
        characterCunningSlider.GetComponent<Slider>().value = storedCharacterInformation.CharacterPersonalityTraits[ResourceManager.PersonalityTrait.Cunning];
    }

    /// <summary>
    /// Leaves the base panel untouched; callers decide separately whether to toggle it.
    /// </summary>
    private void DisableAllPanelsInBaseCharacterPanel()
    {
        baseCharacterInfoPanel.SetActive(false);
        baseInventoryPanel.SetActive(false);
        baseJournalPanel.SetActive(false);
    }

    /// <summary>
    /// Closes the party menu through its own singleton on every Escape press.
    /// </summary>
    private void DisableAllPanelSocialOverworld()
    {
        PartyManager partyManager = PartyManager.Instance();
        partyManager.closePartyMenu();

    }

    /// <summary>
    /// Toggles rather than sets, so the same call opens or closes the base panel depending on its
    /// current state.
    /// </summary>
    public void ChangeBaseCharacterPanelState()
    {
        if (baseCharacterPanel != null)
        {
            baseCharacterPanel.SetActive(!baseCharacterPanel.activeSelf);
        }
    }

    /// <summary>
    /// Callers hide all sub-panels just before this, so through their paths it always turns the
    /// info sub-panel on.
    /// </summary>
    public void ChangeCharacterPanelState()
    {
        if (baseCharacterInfoPanel != null)
        {
            baseCharacterInfoPanel.SetActive(!baseCharacterInfoPanel.activeSelf);
        }
    }

    /// <summary>
    /// Both references must be set, but only baseInventoryPanel is toggled.
    /// </summary>
    public void ChangeInventoryState()
    {
        if (inventoryPanel != null && baseInventoryPanel != null)
        {
            baseInventoryPanel.SetActive(!baseInventoryPanel.activeSelf);
        }
    }

    public void ChangeJournalState()
    {
        if (baseJournalPanel != null && baseJournalPanel != null)
        {
            // Only when the journal is about to be hidden are its quest texts overwritten with
            // those of a newly constructed Quest.
            if(baseJournalPanel.activeSelf)
            {
                Quest basicQuest = new Quest();
                SetQuestDetails(basicQuest);
            }

            baseJournalPanel.SetActive(!baseJournalPanel.activeSelf);

        }
    }

    /// <summary>
    /// Null-safe toggle of the pause menu panel.
    /// </summary>
    public void ChangeMenuState()
    {
        if (menuPanel != null)
        {
            menuPanel.SetActive(!menuPanel.activeSelf);
        }
    }

    /// <summary>
    /// Paired with DisableButtonInCharacterPanel so that exactly one tab stays non-interactable.
    /// </summary>
    private void EnableAllCharacterPanelsButtons()
    {
        characterPanelCharacterButton.GetComponent<Button>().interactable = true;
        characterPanelInventoryButton.GetComponent<Button>().interactable = true;
        characterPanelJournalButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// A name other than the three handled cases changes nothing, leaving all tabs enabled.
    /// </summary>
    private void DisableButtonInCharacterPanel(string buttonName)
    {
        switch (buttonName)
        {
            case "Character":
                characterPanelCharacterButton.GetComponent<Button>().interactable = false;
                break;
            case "Inventory":
                characterPanelInventoryButton.GetComponent<Button>().interactable = false;
                break;
            case "Journal":
                characterPanelJournalButton.GetComponent<Button>().interactable = false;
                break;
        }
    }

    public void OnHUDButtonClick(string buttonClicked)
    {
        // Disable the panels and enable the character panel buttons
        DisableAllPanelsInBaseCharacterPanel();
        EnableAllCharacterPanelsButtons();
        ChangeBaseCharacterPanelState();
        

        // An unknown name still toggles the base panel, but opens no sub-panel.
        switch (buttonClicked)
        {
            case "Character":
                DisableButtonInCharacterPanel("Character");
                ChangeCharacterPanelState();
                break;
            case "Inventory":
                DisableButtonInCharacterPanel("Inventory");
                ChangeInventoryState();
                break;
            case "Journal":
                DisableButtonInCharacterPanel("Journal");
                ChangeJournalState();
                break;
        }
    }

    /// <summary>
    /// Changes the UI when a base character panel button is clicked.
    /// </summary>
    /// <param name="buttonClicked"></param>
    public void OnBaseCharacterPanelButtonClick(string buttonClicked)
    {
        // Switches tabs inside an open base panel without toggling it; hiding all sub-panels first
        // means the chosen one is always switched on.
        switch (buttonClicked)
        {
            case "Character":
                EnableAllCharacterPanelsButtons();
                DisableButtonInCharacterPanel("Character");
                DisableAllPanelsInBaseCharacterPanel();
                ChangeCharacterPanelState();
                break;
            case "Inventory":
                EnableAllCharacterPanelsButtons();
                DisableButtonInCharacterPanel("Inventory");
                DisableAllPanelsInBaseCharacterPanel();
                ChangeInventoryState();
                break;
            case "Journal":
                EnableAllCharacterPanelsButtons();
                DisableButtonInCharacterPanel("Journal");
                DisableAllPanelsInBaseCharacterPanel();
                ChangeJournalState();
                break;
        }
    }

    /// <summary>
    /// Writes into the journal manager's description and objective objects, so the journal manager
    /// must already be cached by Start.
    /// </summary>
    public void SetQuestDetails(Quest quest)
    {
        journalManager.questDescription.GetComponent<Text>().text = quest.QuestDescription;
        journalManager.questObjectiveDetails.GetComponent<Text>().text = quest.QuestObjective;
    }

    /// <summary>
    /// Updates only the gold text, with the same "Gold: " prefix as UpdateOverworldSceneUI.
    /// </summary>
    public void SetGoldInUI(int amount)
    {
        characterGoldText.GetComponent<Text>().text = "Gold: " + amount;
    }

    public void UpdatePersonalityTraits()
    {
        // Reads the live trait dictionary from the OWPlayer component on the object tagged Player;
        // there is no null guard if that object or component is missing.
        Dictionary<ResourceManager.PersonalityTrait, int> newTraits = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>().ThisPersonalityTraits;

        // Only the eight listed traits are applied; any other key is ignored. Each label takes its
        // denominator from the rational slider, and since all eight maxima are 100, a value of 35
        // reads "35/100".
        foreach(KeyValuePair<ResourceManager.PersonalityTrait, int> itNewTraits in newTraits)
        {
            switch (itNewTraits.Key)
            {
                case ResourceManager.PersonalityTrait.Rational:
                    characterRationalSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterRationalSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
                case ResourceManager.PersonalityTrait.Caring:
                    characterCaringSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterCaringSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
                case ResourceManager.PersonalityTrait.Violent:
                    characterViolentSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterViolentSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
                case ResourceManager.PersonalityTrait.Pacifist:
                    characterPacifistSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterPacifistSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
                case ResourceManager.PersonalityTrait.Courageous:
                    characterCourageousSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterCourageousSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
                case ResourceManager.PersonalityTrait.Reluctant:
                    characterReluctantSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterReluctantSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
                case ResourceManager.PersonalityTrait.Diplomatic:
                    characterDiplomaticSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterDiplomaticSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
                case ResourceManager.PersonalityTrait.Cunning:
                    characterCunningSlider.GetComponent<Slider>().value = itNewTraits.Value;
                    characterCunningSlider.GetComponentInChildren<Text>().text = itNewTraits.Value + "/" + characterRationalSlider.GetComponent<Slider>().maxValue;
                    break;
            }
        }
    }

    public void UpdateStats()
    {
        // Live stat dictionary from the same Player object, which is searched for again on each
        // call.
        Dictionary<ResourceManager.Stats, int> newStats = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>().ThisCharacterStats;

        // Only text is updated for stats; the six listed keys map one-to-one to the text fields,
        // and other keys are ignored.
        foreach(KeyValuePair<ResourceManager.Stats, int> itNewStats in newStats)
        {
            switch (itNewStats.Key)
            {
                case ResourceManager.Stats.Strength:
                    characterStrengthText.GetComponent<Text>().text = "Strength: " + itNewStats.Value;
                    break;
                case ResourceManager.Stats.Vitality:
                    characterVitalityText.GetComponent<Text>().text = "Vitality: " + itNewStats.Value;
                    break;
                case ResourceManager.Stats.Agility:
                    characterAgilityText.GetComponent<Text>().text = "Agility: " + itNewStats.Value;
                    break;
                case ResourceManager.Stats.Reflex:
                    characterReflexText.GetComponent<Text>().text = "Reflex: " + itNewStats.Value;
                    break;
                case ResourceManager.Stats.Intellect:
                    characterIntellectText.GetComponent<Text>().text = "Intellect: " + itNewStats.Value;
                    break;
                case ResourceManager.Stats.Knowledge:
                    characterKnowledgeText.GetComponent<Text>().text = "Knowledge: " + itNewStats.Value;
                    break;
            }
        }
    }
}
