/*
 * Runs the combat screen's UI: it shows and hides the action, skill, spell and item panels, writes
 * player and enemy health and mana into text and sliders, lists the coming turn order and shows
 * short popups over a target. Button handlers swap panels, lock the action buttons and then pass
 * the chosen action to the player's CMBTPlayer component. Turn changes go through the CombatState
 * cached in Start, so NextTurn needs Start to have run. Awake stores a static instance that other
 * scripts reach through GetInstance.
 */
using UnityEngine;
using System.Collections.Generic;
using RM;
using UnityEngine.UI;
using System.Collections;

public class CombatManager : MonoBehaviour {

    public GameObject player;
    public GameObject actionsPanel;
    public GameObject queueOrderPanel;
    public GameObject playerStatusBarPanel;
    public GameObject popupPanel;
    public GameObject deathPanel;
    public GameObject enemyNamePanel;
    public GameObject enemyHealthPanel;
    public GameObject enemyEffectsPanel;
    public GameObject baseSpellPanel;
    public GameObject baseSkillPanel;
    public GameObject baseItemPanel;
    public GameObject neutralizerButton;
    private GameObject controlGameObject;

    private CombatState thisCombatState;
    /// <summary>
    /// Counts every popup shown so far; each popup timer compares its own number against it to see
    /// whether a newer popup has taken over.
    /// </summary>
    private int popupsShown;

    private static CombatManager instance;

    public GameObject ControlGameObject {
        get {
            return controlGameObject;
        }

        set {
            controlGameObject = value;
        }
    }

    public CombatState ThisCombatState {
        get {
            return thisCombatState;
        }

        set {
            thisCombatState = value;
        }
    }

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Returns the instance from Awake, or, if called before any Awake, searches the scene and
    /// caches the result, which is null when the scene has none.
    /// </summary>
    public static CombatManager GetInstance() {
        if (instance != null) {
            return instance;
        }

        instance = FindObjectOfType(typeof(CombatManager)) as CombatManager;

        return instance;
    }

    // Use this for initialization
    void Start () {
        ThisCombatState = CombatState.GetInstance();
    }
	
    /// <summary>
    /// Every child of actionsPanel needs a Button, since for a child without one GetComponent
    /// returns null and the assignment throws.
    /// </summary>
    public void SetActionsButtonsState(bool newState) {
        for (int i = 0; i < actionsPanel.transform.childCount; ++i) {
            Transform child = actionsPanel.transform.GetChild(i);
            Button button = child.GetComponent<Button>();
            button.interactable = newState;
        }
    }

    public void ToggleDeathPanel() {
        deathPanel.SetActive(!deathPanel.activeSelf);
    }

    public void ToggleSpellPanel() {
        baseSpellPanel.SetActive(!baseSpellPanel.activeSelf);
    }

    public void ToggleSkillPanel() {
        baseSkillPanel.SetActive(!baseSkillPanel.activeSelf);
    }

    public void ToggleItemPanel() {
        baseItemPanel.SetActive(!baseItemPanel.activeSelf);
    }

    public void ToggleActionsPanel() {
        actionsPanel.SetActive(!actionsPanel.activeSelf);
    }

    /// <summary>
    /// Flips the current flag rather than setting one, so calls must come in pairs to restore the
    /// starting state.
    /// </summary>
    public void ToggleNeutralizerButton() {
        neutralizerButton.GetComponent<Button>().interactable =
                !neutralizerButton.GetComponent<Button>().interactable;
    }

    public void UpdateStatusBarValues(int health, int maxHealth, int mana, 
            int maxMana, int energy, int maxEnergy) {
        Transform healthPanel = playerStatusBarPanel.transform.FindChild("HealthPanel");
        healthPanel.FindChild("HealthSlider").GetComponentInChildren<Text>().text =
                health + "/" + maxHealth;
        // The maximum is set before the value because a Slider clamps its value to its range, so a
        // health above the old maximum would otherwise be cut down. The text above reads current
        // over maximum, e.g. 120/500.
        healthPanel.FindChild("HealthSlider").GetComponentInChildren<Slider>().maxValue = maxHealth;
        healthPanel.FindChild("HealthSlider").GetComponentInChildren<Slider>().value = health;

        Transform manaPanel = playerStatusBarPanel.transform.FindChild("ManaPanel");
        manaPanel.FindChild("ManaSlider").GetComponentInChildren<Text>().text =
                mana + "/" + maxMana;
        manaPanel.FindChild("ManaSlider").GetComponentInChildren<Slider>().maxValue = maxMana;
        manaPanel.FindChild("ManaSlider").GetComponentInChildren<Slider>().value = mana;
    }

    public void InitializeEnemyBar(string name, int maxHealth, int health) {
        enemyNamePanel.GetComponentInChildren<Text>().text = name;
        enemyHealthPanel.GetComponentInChildren<Text>().text = health + "/" + maxHealth;
        enemyHealthPanel.GetComponentInChildren<Slider>().maxValue = maxHealth;
        enemyHealthPanel.GetComponentInChildren<Slider>().value = health;
    }

    /// <summary>
    /// Only the text uses maxHealth; the slider keeps the maximum from InitializeEnemyBar.
    /// </summary>
    public void UpdateEnemyBar(int maxHealth, int health) {
        enemyHealthPanel.GetComponentInChildren<Text>().text = health + "/" + maxHealth;
        enemyHealthPanel.GetComponentInChildren<Slider>().value = health;
    }

    /// <summary>
    /// Fills exactly five queue slots and wraps to the start of the list when it runs out:
    /// characters A, B, C give A, B, C, A, B. The panel needs at least five children and the list
    /// at least one entry.
    /// </summary>
    public void FillTurnOrderQueue(List<GameObject> listOfCharacters) {
        int index = 0;
        for (int i = 0; i < 5; ++i) {
            queueOrderPanel.transform.GetChild(i).GetComponentInChildren<Text>().text = listOfCharacters[index].GetComponent<Character>().CharacterName;
            index++;
            if (index >= listOfCharacters.Count) {
                index = 0;
            }
        }
    }

    /// <summary>
    /// Rotating first sends the character who just acted to the back, so StartCombat activates the
    /// next one.
    /// </summary>
    public void NextTurn() {
        ThisCombatState.UpdateListOfCharacters();
        ThisCombatState.StartCombat();
    }

    public void AddEffectToEnemyEffectsText(string newEffect) {
        // Appends with no separator, so effect names run together unless newEffect carries its
        // own.
        enemyEffectsPanel.GetComponentInChildren<Text>().text += newEffect;
    }

    #region Button Events
    public void OnAttackButtonClick() {
        // The buttons are made non-interactable before the action runs, so no second action can be
        // clicked meanwhile.
        SetActionsButtonsState(false);
        player.GetComponent<CMBTPlayer>().Attack();
    }

    /// <summary>
    /// Panels are toggled, not set, so this opens the skill panel only while the panels are in
    /// their usual hidden and shown states.
    /// </summary>
    public void OnSkillButtonClick() {
        ToggleActionsPanel();
        ToggleSkillPanel();
    }

    public void OnSkillChosenButtonClick(int skillID) {
        // Going back first closes the skill panel and restores the actions panel before the
        // buttons are locked and skillID reaches the player.
        OnReturnSkillButtonClick();
        SetActionsButtonsState(false);
        player.GetComponent<CMBTPlayer>().Skill(skillID);
    }

    public void OnReturnSkillButtonClick() {
        ToggleSkillPanel();
        ToggleActionsPanel();
    }

    public void OnSpellButtonClick() {
        ToggleActionsPanel();
        ToggleSpellPanel();
    }

    public void OnSpellChosenButtonClick(int spellID) {
        OnReturnSpellButtonClick();
        SetActionsButtonsState(false);
        player.GetComponent<CMBTPlayer>().Spell(spellID);
    }

    public void OnReturnSpellButtonClick() {
        ToggleSpellPanel();
        ToggleActionsPanel();
    }

    public void OnItemButtonClick() {
        ToggleActionsPanel();
        ToggleItemPanel();
    }

    public void OnItemChosenButtonClick() {
        OnReturnItemButtonClick();
        SetActionsButtonsState(false);
        player.GetComponent<CMBTPlayer>().Item();
    }

    public void OnReturnItemButtonClick() {
        ToggleItemPanel();
        ToggleActionsPanel();
    }
    #endregion

    #region Showing Messages
    /// <summary>
    /// Places the panel at the screen point of the centre of the target's child Renderer bounds,
    /// which needs a main camera and a Renderer under target, then shows the message for one
    /// second.
    /// </summary>
    public void DisplayPopup(string message, GameObject target) {
        popupPanel.transform.position = Camera.main.WorldToScreenPoint(target.GetComponentInChildren<Renderer>().bounds.center);
        popupPanel.SetActive(true);
        popupPanel.GetComponentInChildren<Text>().text = message;
        StartCoroutine(DisplayPopupForSeconds(1));
    }

    private IEnumerator DisplayPopupForSeconds(int seconds) {
        // Only the newest popup's timer hides the panel
        int shown = ++popupsShown;
        yield return new WaitForSeconds(seconds);
        // A popup at 0 s takes number 1 and one at 0.5 s takes number 2; at 1 s the first timer
        // sees 2 and leaves the panel up, and at 1.5 s the second hides it.
        if (shown == popupsShown) popupPanel.SetActive(false);
    }
    #endregion
}
