using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using FM;
using DB.Skill;

/**
 * PartyCombatManager is responsible for receiving a skill from a party member and triggering that skill to be used on next opponent if that party member is utilizing
 * the app at the time of an ongoing PvP.
 */

public class PartyCombatManager : MonoBehaviour {

	public Button friendSkillButton; //Clickable button attached to the pop-up window that displays a party member's name/skill  
	public Image friendPhoto; //Displays party member's actual Facebook profile picture
	public GameObject popupPanel; //Pop-up window that displays the party member's name + skill
	private CombatManager combatManager; //Connects the user to the actual PvP to guarantee the party skill can be used during the ongoing PvP 

	//JSONObject containing a party member's skill information
	private JsonObject currentFriendSkill;


	//When used in conjunction with both RequestResponseLoadingPage (http://docs.unity3d.com/Manual/LoadingResources-via-WWW.html) and the Deeplink class,   
	//this method determines while loading the user's Battle Island WorldMap Current Score scene the application should check if a party member left a 
	//skill on the device. If this is true proceed to attempt to trigger the party member skill option available at start of next combat.
	public void Awake()
	{
		combatManager = CombatManager.GetInstance();

		if (FM.FileManager.GetDummySkillParty () != null) {

			//set button listener to be called  only when friend skill has been seen
			friendSkillButton.onClick.RemoveAllListeners();
			friendSkillButton.onClick.AddListener(FriendSkillCombat);


			currentFriendSkill = FM.FileManager.GetDummySkillParty ();

			//load friendImage for Button
			if (currentFriendSkill.ContainsKey ("friendImageLink")) {
				StartCoroutine (GetBtSkill (currentFriendSkill ["friendImageLink"].ToString ())); 
			}
		}
	}

	//Retrieve the real Facebook profile picture of your party member that triggered this PvP chance  
	private IEnumerator GetBtSkill(string url)
	{
		WWW downloader = new WWW(url);
		Debug.Log ("Retrieving Friend Texture"); 

		yield return downloader; //waits till image is downloaded
		Texture2D image = downloader.texture;
		downloader.Dispose();
		Sprite PicSprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0), 1f);
		friendPhoto.sprite = PicSprite;

		//make clickable button visible since image is no longer null
		friendSkillButton.gameObject.SetActive(true); 
	}

	/**
	 * Pop-up window showing party member's name+skill selected originally in Battle Island app 
	 * will trigger that skill to automatically be used on next opponent at the start of the round.
	 * Before triggered the party member skill was received on the device.
	 */
	public void FriendSkillCombat()
	{ 
		popupPanel.SetActive(true);

		//set text to display along with the image selected by friend
		if (currentFriendSkill.ContainsKey("friendName")) {
			popupPanel.GetComponentInChildren<Text>().text = currentFriendSkill["friendName"]+"\n Skill: " +
				new SkillDatabase().GetSkillById(int.Parse(currentFriendSkill["skillID"].ToString())).SkillName;
		} else {
			Debug.LogError ("Cannot find friend Skill");
		}

		StartCoroutine(ShowPopupFriend(2));

		friendSkillButton.gameObject.SetActive(false);
		FileManager.DeletePartyFile (); //delete the skill file since we will already trigger the skill

		if (currentFriendSkill.ContainsKey ("skillID")) {
			combatManager.OnSkillChosenButtonClick(int.Parse(currentFriendSkill["skillID"].ToString()));
		} else {
			Debug.LogError ("Cannot find friend skill");
		}
	}

	#region Coroutines

	private IEnumerator ShowPopupFriend(int seconds)
	{
		yield return new WaitForSeconds(seconds);

		popupPanel.SetActive(false);
	}

	#endregion
}
