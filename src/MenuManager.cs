/*
 * Drives the main menu and the character creator. Start creates the shared
 * StoredCharacterInformation, which the creator panels fill, and each frame Update enables the
 * Done button once a name, an alignment and a background are set. Done passes the character
 * through StatsManager, saves it with FileManager and starts an async load of the "Overworld"
 * scene. Update then polls that load to fill and recolour the progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FM;
using RM;
using HC;

public class MenuManager : MonoBehaviour {
	public GameObject mainMenuPanel;
	public GameObject loadingPanel;
	public GameObject loadingProgressBar;
	public GameObject loadingProgressBarBackground;
	public GameObject loadingProgressBarFill;
	public GameObject loadingText;
	public GameObject characterCreatorPanel;
	public GameObject baseInfoPanel;
	public GameObject baseInfoButton;
	public GameObject alignmentPanel;
	public GameObject alignmentButton;
	public GameObject backgroundPanel;
	public GameObject backgroundButton;
	public GameObject personalityPanel;
	public GameObject personalityButton;
	public GameObject characterCreatorDone;
	/// <summary>
	/// Set by LoadLevel; until then it is null and Update skips the progress bar.
	/// </summary>
	private AsyncOperation loadLevelAsyncOp;
	/// <summary>
	/// The character being created, shared with BackgroundManager through
	/// ThisStoredCharacterInformation.
	/// </summary>
	private StoredCharacterInformation thisStoredCharacterInformation;
	private StatsManager statsManager;

	// Store some info on async for this instance
	public AsyncOperation LoadLevelAsyncOp {
		get{
			return loadLevelAsyncOp;
		}
		set{
			loadLevelAsyncOp = value;
		}
	}

	public StoredCharacterInformation ThisStoredCharacterInformation {
		get{
			return thisStoredCharacterInformation;
		}
		set{
			thisStoredCharacterInformation = value;
		}
	}

	// Singleton management
	private static MenuManager instance;

	// Get instance of self
	public static MenuManager GetInstance() {
		if(instance != null) {
			return instance;
		}

		instance = FindObjectOfType(typeof(MenuManager)) as MenuManager;

		return instance;
	}

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	// Use this on first frame
	void Start () {
		// Created here, and re-created by ValidateDoneButtonConditions whenever it is null.
		ThisStoredCharacterInformation = new StoredCharacterInformation();
		statsManager = StatsManager.GetInstance();
	}

	// Use this once per frame
	void Update () {
		// Called every frame, so the Done button enables itself as soon as the last required
		// choice is made.
		ValidateDoneButtonConditions();
		if(LoadLevelAsyncOp != null && loadingPanel.activeSelf) {
			loadingProgressBar.GetComponent<Slider>().value = LoadLevelAsyncOp.progress;
			OnProgressChange();
			// Unity's load progress stops at 0.9 until the scene activates, so at that point the
			// bar is forced full and the loading text is shown.
			if(LoadLevelAsyncOp.progress >= 0.9f) {
				loadingProgressBar.GetComponent<Slider>().value = 1;
				loadingText.SetActive(true);
			}
		}
	}

	// Main menu buttons
	public void NewGameButtonClick() {
		// Clears every PlayerPrefs key and deletes the game log and party files before the creator
		// opens, so earlier progress is gone.
		mainMenuPanel.SetActive(false);
		PlayerPrefs.DeleteAll();
		FileManager.DeleteGameLogFile();
		FileManager.DeletePartyFile();
		characterCreatorPanel.SetActive(true);
	}
	
	public void LoadGameButtonClick() {

	}

	public void ShareButtonClick() {
		ShareMenuManager shareManager = ShareMenuManager.Instance();
		shareManager.openShareOverlay();
	}

	public void ExitButtonClick() {
		Application.Quit();
	}



	// Character Creator Buttons
	public void OnCharacterCreatorPanelChangeButtonClick(string buttonClicked) {
		switch(buttonClicked) {
			case "Base":
				EnableAllButtonsInButtonsPanel();
				(baseInfoButton.GetComponent<Button>()).interactable = false;
				DisableAllPanelsInFieldsPanel();
				baseInfoPanel.SetActive(true);
				break;
			case "Alignment":
				EnableAllButtonsInButtonsPanel();
				(alignmentButton.GetComponent<Button>()).interactable = false;
				DisableAllPanelsInFieldsPanel();
				alignmentPanel.SetActive(true);
				break;
			case "Background":
				EnableAllButtonsInButtonsPanel();
				(backgroundButton.GetComponent<Button>()).interactable = false;
				DisableAllPanelsInFieldsPanel();
				backgroundPanel.SetActive(true);
				break;
			case "Personality":
				EnableAllButtonsInButtonsPanel();
				(personalityButton.GetComponent<Button>()).interactable = false;
				DisableAllPanelsInFieldsPanel();
				personalityPanel.SetActive(true);
				break;
			default:
				Debug.LogError("Warning, button not recognized at OnCharacterCreatorPanelChangeButtonClick.");
				break;
		}
	}

	public void OnCharacterNameEndEdit(GameObject characterNameText) {
		// Reads the Text on the given object; an empty name keeps the Done button disabled.
		ThisStoredCharacterInformation.CharacterName = characterNameText.GetComponent<Text>().text;
	}

	/// <summary>
	/// The order matters: StatsManager fills the derived values first, personality traits are then
	/// computed from that result, and only the finished object is saved and its name stored under
	/// "character_name" before the scene load starts.
	/// </summary>
	public void OnCharacterCreatorDoneButtonClick() {
		ThisStoredCharacterInformation = statsManager.CalculateValuesForCharacterInformation(ThisStoredCharacterInformation);
		ThisStoredCharacterInformation.CharacterPersonalityTraits = statsManager.CalculatePersonalityTraitsOffAlignment(ThisStoredCharacterInformation);
		FileManager.SaveStoredCharacterInformation(ThisStoredCharacterInformation);
		PlayerPrefs.SetString("character_name", ThisStoredCharacterInformation.CharacterName);
		characterCreatorPanel.SetActive(false);
		loadingPanel.SetActive(true);
		StartCoroutine(LoadLevel());
	}

	// ##### Character Creator Panel #####
	private void ValidateDoneButtonConditions() {
		// On null, creates a fresh object and returns without enabling the button for that frame.
		if(ThisStoredCharacterInformation == null) {
			ThisStoredCharacterInformation = new StoredCharacterInformation();
			return;
		}

		// Personality is not one of the checks; only name, alignment and background are required.
		if(ThisStoredCharacterInformation.CharacterName.Equals(string.Empty)) {
			return;
		}

		if(ThisStoredCharacterInformation.CharacterAlignment == ResourceManager.Alignment.Default) {
			return;
		}

		if(ThisStoredCharacterInformation.CharacterBackground == ResourceManager.Background.Default) {
			return;
		}

		// Over here, all validation checks have passed, so enable the done button
		(characterCreatorDone.GetComponent<Button>()).interactable = true;
	}

	// ### Panels ###
	public void DisableAllPanelsInFieldsPanel() {
		baseInfoPanel.SetActive(false);
		alignmentPanel.SetActive(false);
		backgroundPanel.SetActive(false);
		personalityPanel.SetActive(false);
	}

	public void EnableAllButtonsInButtonsPanel() {
		(baseInfoButton.GetComponent<Button>()).interactable = true;
		(alignmentButton.GetComponent<Button>()).interactable = true;
		(backgroundButton.GetComponent<Button>()).interactable = true;
		(personalityButton.GetComponent<Button>()).interactable = true;
	}

	// Load the level we're going to be starting in!
	IEnumerator LoadLevel() {
		// allowSceneActivation is true, so the scene switches as soon as loading finishes; the
		// coroutine only waits on the operation.
		LoadLevelAsyncOp = Application.LoadLevelAsync("Overworld");
		LoadLevelAsyncOp.allowSceneActivation = true;

		yield return LoadLevelAsyncOp;
	}

	// A little method for flavoring the backgrounds on progress bar change
	public void OnProgressChange() {
		// Bands are relative to the slider's maxValue. With maxValue 1, progress 0.5 lies between
		// 0.25 and 0.75 and gets the gold colours, while 0.1 and 0.9 get green backgrounds with
		// different fills.
		if(LoadLevelAsyncOp.progress <= loadingProgressBar.GetComponent<Slider>().maxValue * 0.25) {
			loadingProgressBarBackground.GetComponent<Image>().color = HexConverter.RGBtoColor(0, 100, 0);
			loadingProgressBarFill.GetComponent<Image>().color = HexConverter.RGBtoColor(50, 205, 0);
		} else if(LoadLevelAsyncOp.progress > loadingProgressBar.GetComponent<Slider>().maxValue * 0.25 
			&& LoadLevelAsyncOp.progress < loadingProgressBar.GetComponent<Slider>().maxValue * 0.75) {
			loadingProgressBarBackground.GetComponent<Image>().color = HexConverter.RGBtoColor(218, 165, 32);
			loadingProgressBarFill.GetComponent<Image>().color = HexConverter.RGBtoColor(255, 215, 0);
		} else if(LoadLevelAsyncOp.progress >= loadingProgressBar.GetComponent<Slider>().maxValue * 0.75) {
			loadingProgressBarBackground.GetComponent<Image>().color = HexConverter.RGBtoColor(0, 100, 0);
			loadingProgressBarFill.GetComponent<Image>().color = HexConverter.RGBtoColor(50, 205, 50);
		}
	}
}
