/*
 * Stores the player's party friend-sync choices for the two networks in PlayerPrefs and shows or
 * hides the settings panel that edits them. Awake wires the sync button and seeds the party-on
 * flag. openSettingsPanel loads the saved toggle states into the panel. SycnFriends closes the
 * panel, saves the toggles and hands control to PartyManager.openMenus.
 */
using UnityEngine;
using UnityEngine.UI;
using UM;
using RM;
public class SettingsPartyManager : MonoBehaviour {

	public GameObject settingsPanel;
	public Button sycnAllBt;
	public Toggle sycnFbToogle;
	public Toggle sycnTwToogle;
	public PartyManager partyManager;

	// There should only ever be one instance of PersistentManagers.
	private static SettingsPartyManager Manager;

	//  This function makes this object the only instance.
	public static SettingsPartyManager Instance()
	{
		// If Manager doesn't reference this instance,...
		if(!Manager)
		{
			// ...set Manager to reference this object.
			Manager = FindObjectOfType(typeof(SettingsPartyManager)) as SettingsPartyManager;

			// If no Manager exists...
			if(!Manager)
			{
				Debug.LogError("There needs to be one active SettingsPartyManager on a GameObject in your scene.");
			}
		}
		// Return a reference to the Manager
		return Manager;
	}
	public void Awake(){
		partyManager = PartyManager.Instance ();
		sycnAllBt.onClick.RemoveAllListeners ();
		sycnAllBt.onClick.AddListener (SycnFriends);
		// The party-on flag is written only when its key is absent, so a value already saved is
		// never overwritten on later loads.
		if(!PlayerPrefs.HasKey(ResourceManager.PLAYER_PREFS_SETTINGS_PARTY_ON))
			Utils.SetBool(ResourceManager.PLAYER_PREFS_SETTINGS_PARTY_ON,true);
	}
	public void openSettingsPanel(){
		// Each toggle is loaded only if its key exists; otherwise it keeps whatever state it
		// already has in the scene.
		if(PlayerPrefs.HasKey( ResourceManager.PLAYER_PREFS_PARTY_FB )) sycnFbToogle.isOn = Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB);
		if(PlayerPrefs.HasKey( ResourceManager.PLAYER_PREFS_PARTY_TW ))	sycnTwToogle.isOn = Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW);
		settingsPanel.SetActive(true);
	}

	public void closeSettingsPanel(){
		settingsPanel.SetActive(false);      
	}

	public void SycnFriends(){
		closeSettingsPanel();
		if(sycnFbToogle.isOn && sycnTwToogle.isOn){
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_FB,true);
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_TW,true);
		} else if(sycnFbToogle.isOn){
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_FB,true);
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_TW,false);
		}else if(sycnTwToogle.isOn){
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_FB,false);
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_TW,true);
		}else{
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_FB,false);
			Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_TW,false);
		}
		partyManager.openMenus();
	}

}
