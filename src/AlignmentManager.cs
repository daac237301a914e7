/*
 * Runs a three-way alignment choice in a menu. Clicking one of three buttons locks that button,
 * shows its matching text and writes the chosen alignment into the character information held by
 * the menu manager. A static instance is set in Awake, with a scene search as fallback. Start
 * fetches the MenuManager, so clicks need Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook;

using System.Collections.Generic;


public class AlignmentManager : MonoBehaviour {

	public GameObject lawfulButton;
	public GameObject lawfulText;
	public GameObject neutralButton;
	public GameObject neutralText;
	public GameObject chaoticButton;
	public GameObject chaoticText;

	MenuManager thisMenuManager;

	static AlignmentManager instance;
	static Dictionary<string, int> fb;

	public MenuManager ThisMenuManager
	{
		get{ return thisMenuManager; }
		set{ thisMenuManager = value; }
	}

	/// <summary>
	/// Returns the cached instance, or searches the scene when none is cached yet; the result is
	/// null if no object in the scene carries this component.
	/// </summary>
	public static AlignmentManager GetInstance()
	{
		if(instance != null)
		{
			return instance;
		}else{
			instance = FindObjectOfType(typeof(AlignmentManager)) as AlignmentManager;
			return instance;
		}
	}
	
	void Awake () {
		instance = this;
	}

	void Start()
	{
		ThisMenuManager = MenuManager.GetInstance();
	}	

	void Update () {
	
	}

	/// <summary>
	/// buttonClicked must be exactly "Lawful", "Neutral" or "Chaotic" (case-sensitive); any other
	/// string only logs an error and changes nothing.
	/// </summary>
	public void OnAlignmentButtonClick(string buttonClicked)
	{
		switch(buttonClicked)
		{
		case "Lawful":
			// Re-enabling all three buttons before disabling one unlocks any earlier choice, so
			// only the current choice stays non-interactable and cannot be clicked again.
			EnableAllAlignmentButtons();
			lawfulButton.GetComponent<Button>().interactable = false;
			
			DisableAllAlignmentText();
			lawfulText.SetActive(true);
			
			// Needs MenuManager and its stored character information to be set, otherwise this
			// assignment throws.
			ThisMenuManager.ThisStoredCharacterInformation.CharacterAlignment = RM.ResourceManager.Alignment.Lawful;

			break;
		case "Neutral":
			EnableAllAlignmentButtons();
			neutralButton.GetComponent<Button>().interactable = false;

			DisableAllAlignmentText();
			neutralText.SetActive(true);

			ThisMenuManager.ThisStoredCharacterInformation.CharacterAlignment = RM.ResourceManager.Alignment.Neutral;

			break;
		case "Chaotic":
			EnableAllAlignmentButtons();
			chaoticButton.GetComponent<Button>().interactable = false;

			DisableAllAlignmentText();
			chaoticText.SetActive(true);

			ThisMenuManager.ThisStoredCharacterInformation.CharacterAlignment = RM.ResourceManager.Alignment.Chaotic;

			break;
		default:
			Debug.LogError("Unknown button was clicked at OnBackgroundButtonClick.");
			break;
		}
	}

	void DisableAllAlignmentText()
	{
		lawfulText.SetActive(false);
		neutralText.SetActive(false);
		chaoticText.SetActive(false);
	}

	void EnableAllAlignmentButtons()
	{
		lawfulButton.GetComponent<Button>().interactable = true;
		neutralButton.GetComponent<Button>().interactable = true;
		chaoticButton.GetComponent<Button>().interactable = true;
	}
}
