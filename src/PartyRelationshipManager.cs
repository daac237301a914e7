using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using RM;

public class PartyRelationshipManager : BaseDbManager {
    private static PartyRelationshipManager Manager;

    #region Singleton
    /**
     * 
     * Makes sure the instance is found or created
     * 
     * 
     */
    public static PartyRelationshipManager Instance()
    {
        // make sure the instance is found or created
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(PartyRelationshipManager)) as PartyRelationshipManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active PartyRelationshipManager script on a GameObject in your scene.");
            }
        } 

        return Manager;
    }
    #endregion


    #region Save/Retrieve DB Method
    /**
     * Method used to save a party relationship to the DB and return its compound key
     * 
     * 
     * @param {Action< Dictionary<decimal, int>>} compound_key   the action to be taken after the JSON has been retrieved
     * @param {PartyRelationship} partyRelation  the data to were going to save to the DB
     */
    public IEnumerator SavePartyRelationship(Action< Dictionary<decimal, int>> compound_key, PartyRelationship partyRelation)
    {

        yield return StartCoroutine(SaveObjectAndFindCompoundKey("party_relationship", partyRelation.toJson(), ResourceManager.PARTY_RELATIONSHIP_CREATE_URL, compound_key));
    }

    /**
     * Method used to change the party status for a party relationship
     * 
     * 
     * @param {Action<String>} ret  the action to be taken after the JSON has been retrieved
     * @param {String} FriendID  the facebook id of the party member
     * @param {String} UserID  the facebook id of the use
     */
    public IEnumerator ChangePartyRelationshipFriendStatus(Action<String> ret, String friendID, String status, String userID)
    {
		WWWForm form = new WWWForm();
		form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

		form.AddField("friendID", friendID);
		form.AddField("userID", userID);
		form.AddField("status", status);

		WWW downloader = new WWW (ResourceManager.PARTY_RELATIONSHIP_CHANGE_FRIEND_STATUS_URL, form.data);
		yield return downloader;

		if (!string.IsNullOrEmpty(downloader.error))
		{
			Debug.Log(downloader.error+downloader.text);
			ret(null);
			yield break;	
		} 
		var json = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

		if (json.ContainsKey("result"))
		{
			ret(json["result"].ToString());
			yield break;
		}else if (json.ContainsKey("error")) {					
			Debug.Log (json ["error"].ToString());
			ret(null);
			yield break;		
		}

		ret(null);
		yield break;
    }
    /**
        * Method used to change the party permission for a party member
        * 
        * 
        * @param {Action<String>} ret  the action to be taken after the JSON has been retrieved
        * @param {String} FriendID  the facebook id of the party member
        * @param {String} UserID  the facebook id of the use
        */
    public IEnumerator ChangePartyRelationshipFriendPermission(Action<String> ret, String userID, String friendID, int permission)
    {
		WWWForm form = new WWWForm();
		form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

		form.AddField("friendID", friendID);
		form.AddField("userID", userID);
		form.AddField("permission", permission);

		WWW downloader = new WWW (ResourceManager.PARTY_RELATIONSHIP_CHANGE_FRIEND_PERMISSION_URL, form.data);
		yield return downloader;

		if (!string.IsNullOrEmpty(downloader.error))
		{
			Debug.Log(downloader.error+downloader.text);
			ret(null);
			yield break;	
		} 
		var json = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

		if (json.ContainsKey("result"))
		{
			ret(json["result"].ToString());
			yield break;
		}else if (json.ContainsKey("error")) {					
			Debug.Log (json ["error"].ToString());
			ret(null);
			yield break;		
		}

		ret(null);
		yield break;
    }
    /**
     * Method used to retrieve the party status for a party relationship
        * 
        * 
        * @param {Action<String>} status  the action to be taken after the JSON has been retrieved
        * @param {String} FriendID  the facebook id of the party member
        * @param {String} UserID  the facebook id of the use
        */
    public IEnumerator GetFriendStatus(Action<String> status, String userID, String friendID)
    {
		WWWForm form = new WWWForm();
		form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

		form.AddField("friendID", friendID);
		form.AddField("userID", userID);

		WWW downloader = new WWW (ResourceManager.PARTY_RELATIONSHIP_GET_FRIEND_STATUS_URL, form.data);
		yield return downloader;

		if (!string.IsNullOrEmpty(downloader.error))
		{
			Debug.Log(downloader.error+downloader.text);
			status(null);
			yield break;	
		} 
		var json = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

		if (json.ContainsKey("status"))
		{
			status(json["status"].ToString());
			yield break;
		}else if (json.ContainsKey("error")) {					
			Debug.Log (json ["error"].ToString());
			status(null);
			yield break;		
		}

		status(null);
		yield break;
    }
    /**
     *  Method used to retrieve the party permission for a party relationship
        * 
        * 
        * @param {Action<Int>} permission  the action to be taken after the JSON has been retrieved
        * @param {String} FriendID  the facebook id of the friend
        * @param {String} UserID  the facebook id of the use
        */
    public IEnumerator GetFriendPermission(Action<int> permission, String userID, String friendID)
    {
		WWWForm form = new WWWForm();
		form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

		form.AddField("friendID", friendID);
		form.AddField("userID", userID);

		WWW downloader = new WWW (ResourceManager.PARTY_RELATIONSHIP_GET_FRIEND_PERMISSION_URL, form.data);
		yield return downloader;

		if (!string.IsNullOrEmpty(downloader.error))
		{
			Debug.Log(downloader.error+downloader.text);
			permission(-1);
			yield break;	
		} 
		var json = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

		if (json.ContainsKey("permission"))
		{
			permission(Convert.ToInt32(json["permission"]));
			yield break;
		}else if (json.ContainsKey("error")) {					
			Debug.Log (json ["error"].ToString());
			permission(-1);
			yield break;		
		}

		permission(-1);
		yield break;
    }
    #endregion
}
