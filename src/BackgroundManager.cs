/*
 * Runs the background choice on the character creator. Each click re-enables every background
 * button, disables the chosen one, shows only its description, resets all six stats to their base
 * values and then applies that background's fixed values. The stats are written to each stat's
 * child Text and to the CharacterStats dictionary of the MenuManager's StoredCharacterInformation,
 * which also gets the chosen Background. The base total is 30 (10+0+10+0+10+0), and every
 * background raises it to 60. A click needs Start to have fetched the MenuManager first.
 */
using UnityEngine;
using UnityEngine.UI;
using RM;

public class BackgroundManager : MonoBehaviour {
	/// <summary>
	/// Each background has a button and a description object; the current choice's button is left
	/// non-interactable and only its description is active.
	/// </summary>
	public GameObject wandererButton;
	public GameObject wandererText;
	public GameObject heroButton;
	public GameObject heroText;
	public GameObject rebelButton;
	public GameObject rebelText;
	public GameObject scholarButton;
	public GameObject scholarText;
	public GameObject avatarButton;
	public GameObject avatarText;
	/// <summary>
	/// The six stat display objects; the Text in each child shows the same number that is written
	/// into CharacterStats, so every change has to update both.
	/// </summary>
	public GameObject strengthTextValue;
	public GameObject vitalityTextValue;
	public GameObject agilityTextValue;
	public GameObject reflexTextValue;
	public GameObject intellectTextValue;
	public GameObject knowledgeTextValue;

	// Reference to Menu Manager
	private MenuManager menuManager;

	// Singleton management
	private static BackgroundManager instance;

	// Get instance of self
	public static BackgroundManager GetInstance() {
		if(instance != null) {
			return instance;
		}

		instance = FindObjectOfType(typeof(BackgroundManager)) as BackgroundManager;

		return instance;
	}

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	// Use this on first frame
	void Start () {
		menuManager = MenuManager.GetInstance();
	}

	// Use this once per frame
	void Update () {
		
	}

	/// <summary>
	/// Called by the background buttons with a name string; the match is exact and case-sensitive,
	/// and an unknown string only logs an error and changes neither the UI nor the stats.
	/// </summary>
	public void OnBackgroundButtonClick(string buttonClicked) {
		switch(buttonClicked) {
			case "Wanderer":
				// Re-enabling all buttons before disabling the clicked one leaves just one button
				// disabled, the current choice.
				EnableAllBackgroundButtons();
				(wandererButton.GetComponent<Button>()).interactable = false;
				DisableAllBackgroundText();
				wandererText.SetActive(true);
				// The reset has to come before the Set call because each Set method writes only
				// some stats; without it, Wanderer then Hero would keep Agility at 20 instead of
				// the base 10.
				ResetAllValues();
				SetWandererStats();
				// Moving CharacterBackground off Default is one of the conditions MenuManager
				// checks before it enables the Done button.
				menuManager.ThisStoredCharacterInformation.CharacterBackground = ResourceManager.Background.Wanderer;
				break;
			case "Hero":
				EnableAllBackgroundButtons();
				(heroButton.GetComponent<Button>()).interactable = false;
				DisableAllBackgroundText();
				heroText.SetActive(true);
				ResetAllValues();
				SetHeroStats();
				menuManager.ThisStoredCharacterInformation.CharacterBackground = ResourceManager.Background.Hero;
				break;
			case "Rebel":
				EnableAllBackgroundButtons();
				(rebelButton.GetComponent<Button>()).interactable = false;
				DisableAllBackgroundText();
				rebelText.SetActive(true);
				ResetAllValues();
				SetRebelStats();
				menuManager.ThisStoredCharacterInformation.CharacterBackground = ResourceManager.Background.Rebel;
				break;
			case "Scholar":
				EnableAllBackgroundButtons();
				(scholarButton.GetComponent<Button>()).interactable = false;
				DisableAllBackgroundText();
				scholarText.SetActive(true);
				ResetAllValues();
				SetScholarStats();
				menuManager.ThisStoredCharacterInformation.CharacterBackground = ResourceManager.Background.Scholar;
				break;
			case "Avatar":
				EnableAllBackgroundButtons();
				(avatarButton.GetComponent<Button>()).interactable = false;
				DisableAllBackgroundText();
				avatarText.SetActive(true);
				ResetAllValues();
				SetAvatarStats();
				menuManager.ThisStoredCharacterInformation.CharacterBackground = ResourceManager.Background.Avatar;
				break;
			default:
				Debug.LogError("Unknown button was clicked at OnBackgroundButtonClick.");
				break;
		}
	}

	/// <summary>
	/// Hides all five descriptions so the caller can then show just one.
	/// </summary>
	private void DisableAllBackgroundText() {
		wandererText.SetActive(false);
		heroText.SetActive(false);
		rebelText.SetActive(false);
		scholarText.SetActive(false);
		avatarText.SetActive(false);
	}

	private void EnableAllBackgroundButtons() {
		(wandererButton.GetComponent<Button>()).interactable = true;
		(heroButton.GetComponent<Button>()).interactable = true;
		(rebelButton.GetComponent<Button>()).interactable = true;
		(scholarButton.GetComponent<Button>()).interactable = true;
		(avatarButton.GetComponent<Button>()).interactable = true;
	}

	/// <summary>
	/// Sets Strength, Agility and Intellect to 10 and Vitality, Reflex and Knowledge to 0, in dark
	/// grey normal text to mark them as unmodified. Assigning through the indexer replaces the
	/// value, or adds the key if it is missing.
	/// </summary>
	private void ResetAllValues() {
		// Strength
		(strengthTextValue.GetComponentInChildren<Text>()).text = "10";
		(strengthTextValue.GetComponentInChildren<Text>()).color = new Color32(50, 50, 50, 255);
		(strengthTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Normal;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Strength] = 10;

		// Vitality
		(vitalityTextValue.GetComponentInChildren<Text>()).text = "0";
		(vitalityTextValue.GetComponentInChildren<Text>()).color = new Color32(50, 50, 50, 255);
		(vitalityTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Normal;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Vitality] = 0;

		// Agility
		(agilityTextValue.GetComponentInChildren<Text>()).text = "10";
		(agilityTextValue.GetComponentInChildren<Text>()).color = new Color32(50, 50, 50, 255);
		(agilityTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Normal;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Agility] = 10;

		// Reflex
		(reflexTextValue.GetComponentInChildren<Text>()).text = "0";
		(reflexTextValue.GetComponentInChildren<Text>()).color = new Color32(50, 50, 50, 255);
		(reflexTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Normal;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Reflex] = 0;

		// Intellect
		(intellectTextValue.GetComponentInChildren<Text>()).text = "10";
		(intellectTextValue.GetComponentInChildren<Text>()).color = new Color32(50, 50, 50, 255);
		(intellectTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Normal;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Intellect] = 10;

		// Knowledge
		(knowledgeTextValue.GetComponentInChildren<Text>()).text = "0";
		(knowledgeTextValue.GetComponentInChildren<Text>()).color = new Color32(50, 50, 50, 255);
		(knowledgeTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Normal;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Knowledge] = 0;
	}

	/// <summary>
	/// Overwrites rather than adds: Strength, Agility and Intellect are set to 20 (each +10 over
	/// base) in bold dark green, and the other three keep their reset values.
	/// </summary>
	private void SetWandererStats() {
		// Strength
		(strengthTextValue.GetComponentInChildren<Text>()).text = "20";
		(strengthTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(strengthTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Strength] = 20;

		// Agility
		(agilityTextValue.GetComponentInChildren<Text>()).text = "20";
		(agilityTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(agilityTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Agility] = 20;

		// Intellect
		(intellectTextValue.GetComponentInChildren<Text>()).text = "20";
		(intellectTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(intellectTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Intellect] = 20;
	}

	/// <summary>
	/// Sets Strength 30 and Vitality 10, so after the reset the six stats read 30, 10, 10, 0, 10,
	/// 0.
	/// </summary>
	private void SetHeroStats() {
		// Strength
		(strengthTextValue.GetComponentInChildren<Text>()).text = "30";
		(strengthTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(strengthTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Strength] = 30;

		// Vitality
		(vitalityTextValue.GetComponentInChildren<Text>()).text = "10";
		(vitalityTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(vitalityTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Vitality] = 10;
	}

	/// <summary>
	/// Sets Agility 30 and Reflex 10; Strength and Intellect stay at 10, and Vitality and Knowledge
	/// stay at 0.
	/// </summary>
	private void SetRebelStats() {
		// Agility
		(agilityTextValue.GetComponentInChildren<Text>()).text = "30";
		(agilityTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(agilityTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Agility] = 30;

		// Reflex
		(reflexTextValue.GetComponentInChildren<Text>()).text = "10";
		(reflexTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(reflexTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Reflex] = 10;
	}

	/// <summary>
	/// Sets Intellect 30 and Knowledge 10; the other four keep the values from ResetAllValues.
	/// </summary>
	private void SetScholarStats() {
		// Intellect
		(intellectTextValue.GetComponentInChildren<Text>()).text = "30";
		(intellectTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(intellectTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Intellect] = 30;

		// Knowledge
		(knowledgeTextValue.GetComponentInChildren<Text>()).text = "10";
		(knowledgeTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(knowledgeTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Knowledge] = 10;
	}

	/// <summary>
	/// The only background that writes all six stats: 15 for the three stats with base 10 and 5 for
	/// the three with base 0, so each ends 5 above its reset value.
	/// </summary>
	private void SetAvatarStats() {
		// Strength
		(strengthTextValue.GetComponentInChildren<Text>()).text = "15";
		(strengthTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(strengthTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Strength] = 15;

		// Vitality
		(vitalityTextValue.GetComponentInChildren<Text>()).text = "5";
		(vitalityTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(vitalityTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Vitality] = 5;

		// Agility
		(agilityTextValue.GetComponentInChildren<Text>()).text = "15";
		(agilityTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(agilityTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Agility] = 15;

		// Reflex
		(reflexTextValue.GetComponentInChildren<Text>()).text = "5";
		(reflexTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(reflexTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Reflex] = 5;

		// Intellect
		(intellectTextValue.GetComponentInChildren<Text>()).text = "15";
		(intellectTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(intellectTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Intellect] = 15;

		// Knowledge
		(knowledgeTextValue.GetComponentInChildren<Text>()).text = "5";
		(knowledgeTextValue.GetComponentInChildren<Text>()).color = new Color32(0, 100, 0, 255);
		(knowledgeTextValue.GetComponentInChildren<Text>()).fontStyle = FontStyle.Bold;
		(menuManager.ThisStoredCharacterInformation.CharacterStats)[ResourceManager.Stats.Knowledge] = 5;
	}
}
