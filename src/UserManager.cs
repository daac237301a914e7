/*
 * Talks to the server's user endpoints with form posts that carry the database key.
 * CreateOrUpdateUser rebuilds the user from PlayerPrefs by reflection and asks, for each stored
 * social ID, whether the user already exists. It then either creates the user or sends an update
 * under the stored user ID. The existence check also saves the server's user ID into PlayerPrefs,
 * which the update path then reads. The other coroutines fetch or update profile pictures and
 * Twitter IDs and report through callbacks, passing null on failure.
 */
using Facebook;
using RM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UM;
using UnityEngine;

public class UserManager : BaseDbManager
{
	/// <summary>
	/// Cached by Instance(). Unity's null check also treats a destroyed instance as missing, which
	/// triggers a new scene search.
	/// </summary>
	private static UserManager Manager;

    public UserManager() { }
	
	public static UserManager Instance()
	{
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(UserManager)) as UserManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active userManager script on a GameObject in your scene.");
            }
        }

        return Manager;
	}

    /// <summary>
    /// Method used to update and create a new user.
    /// First we verify if the user exists in the data base
    /// </summary>
    /// <param name="id">return the id of the user</param>
    /// <returns></returns>
    public IEnumerator CreateOrUpdateUser(Action<int> id)
    {
        if (internetConnection.isInternetAvailable)
        {
            User user = getCurrentUser();
            // userExists makes blocking network calls. On a match it overwrites the stored user ID
            // in PlayerPrefs before the branch below reads it.
            if (!userExists())
            {
                yield return StartCoroutine(SaveObjectAndFindIDInt("user", user.toJson(), ResourceManager.USER_CREATE_URL, id));
                yield break;
            }
            else
            {
                string idPlayerPrefs = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_USER_ID);
                // An existing user without a stored user ID falls through to the final id(-1).
                if (!string.IsNullOrEmpty(idPlayerPrefs))
                {
                    int idUser = Convert.ToInt32(idPlayerPrefs);
                    user.UserID = idUser;

                    string userJson = user.toJson();
                    // The update is started without waiting, so id receives the stored user ID
                    // before the server confirms the update.
                    StartCoroutine(updateUser(idUser, userJson));
                    id(idUser);
                    yield break;
                }
            }
        }
        else
        {
            Debug.LogError("No internet");
            id(-1);
            yield break;
        }
        id(-1);
        yield break;
    }

    /// <summary>
    /// Builds a User from PlayerPrefs by pairing ResourceManager properties with User properties by
    /// name. Only ResourceManager properties whose names contain one of the three network base
    /// names are used. A User property matches when its underscored, upper-cased name appears
    /// inside that property's name.
    /// </summary>
    private User getCurrentUser()
    {
        User user = new User();
        PropertyInfo[] pPrefsInfo = typeof(ResourceManager).GetProperties();
        PropertyInfo[] uPropInfo = user.GetType().GetProperties();


        foreach (PropertyInfo pPrefsProp in pPrefsInfo)
        {
            foreach (PropertyInfo uProp in uPropInfo)
            {
                if (pPrefsProp.Name.Contains(ResourceManager.FACEBOOK_BASE_NAME_PLAY_PREFS) || pPrefsProp.Name.Contains(ResourceManager.TWITTER_BASE_NAME_PLAY_PREFS) || pPrefsProp.Name.Contains(ResourceManager.GOOGLE_BASE_NAME_PLAY_PREFS))
                {
                    // Inserts an underscore before each capital that starts a word or a capital
                    // pair, except at the start. "FacebookProfilePic" becomes
                    // "Facebook_Profile_Pic" and "FacebookID" becomes "Facebook_ID", which are
                    // then upper-cased.
                    string resolveUnderline = Regex.Replace(uProp.Name, @"(?!^)([A-Z][a-z]|[A-Z][A-Z])", "_$1");
                    if (pPrefsProp.Name.Contains(resolveUnderline.ToUpper()))
                    {
                        // The ResourceManager property's value is the PlayerPrefs key to read.
                        // Passing null to GetValue works only because these properties are static.
                        string playersPref = PlayerPrefs.GetString(pPrefsProp.GetValue(null, null).ToString());
                        if (!string.IsNullOrEmpty(playersPref))
                        {
                            // Unwraps Nullable so that ChangeType can convert, for example "123"
                            // into a decimal for FacebookID. A non-numeric string throws
                            // FormatException here.
                            Type t = Nullable.GetUnderlyingType(uProp.PropertyType) ?? uProp.PropertyType;
                            object safeValue = (playersPref == null) ? null : Convert.ChangeType(playersPref, t);

                            if (Utils.checkIfPropertyIsNull(user, uProp))
                            {
                                uProp.SetValue(user, safeValue, null);
                            }
                        }
                    }
                }
            }
        }

        return user;
    }

    /// <summary>
    /// Checks if the user exists in the database by going through player_prefs and verifing if the user exists
    /// </summary>
    /// <returns>True if he user already exists. False, otherwise</returns>
    private bool userExists()
    {
        bool ret = false;
        PropertyInfo[] pPrefsInfo = typeof(ResourceManager).GetProperties();
        foreach (PropertyInfo pPrefsProp in pPrefsInfo)
        {
            // Both tests are substring checks, so any name containing those letters qualifies.
            if (pPrefsProp.Name.Contains("PLAYER_PREFS") && pPrefsProp.Name.Contains("ID"))
            {
                string link = ResourceManager.USER_EXISTS_URL;
                if (pPrefsProp.Name.Contains("FACEBOOK"))
                {
                    link = ResourceManager.FB_USER_EXISTS_URL;
                }
                else if (pPrefsProp.Name.Contains("TWITTER"))
                {
                    link = ResourceManager.TWITTER_USER_EXISTS_URL;
                }
                else if (pPrefsProp.Name.Contains("GOOGLE"))
                {
                    link = ResourceManager.GOOGLE_USER_EXISTS_URL;
                }

                string playersPref = PlayerPrefs.GetString(pPrefsProp.GetValue(null, null).ToString());
                if (!string.IsNullOrEmpty(playersPref))
                {
                    ret = CheckUserByID(playersPref, link);
                    if(ret)
                    {
                        return ret;
                    }
                }

            }
        }
        return ret;
    }

    /// <summary>
    /// Posts the ID to the given endpoint and loops until the download finishes, blocking the
    /// caller until then. Returns the server's result flag, or false on a network error or a reply
    /// without result. A reply with an id stores it as the user ID in PlayerPrefs, even when result
    /// is false.
    /// </summary>
    private bool CheckUserByID(string id, string link)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

        WWW downloader = new WWW(link, form.data);

        while (!downloader.isDone)
        {
        }

        if (!string.IsNullOrEmpty(downloader.error))
        {
            Debug.Log(downloader.error + downloader.text);
            return false;
        }

        JsonObject jsonResult = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

        if (jsonResult.ContainsKey("result"))
        {
            if (jsonResult.ContainsKey("id"))
            {
                PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_USER_ID, jsonResult["id"].ToString());
            }
            return Convert.ToBoolean(jsonResult["result"]);
        }
        return false;
    }

    /// <summary>
    /// Uses the same blocking request as CheckUserByID but returns the user ID from the reply and
    /// stores nothing. Returns -1 on a network error or when result or id is missing. The value of
    /// result itself is not checked.
    /// </summary>
    public int GetUserIDBySocialNetworkID(string id, string link)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

        WWW downloader = new WWW(link, form.data);

        while (!downloader.isDone)
        {
        }

        if (!string.IsNullOrEmpty(downloader.error))
        {
            Debug.Log(downloader.error + downloader.text);
            return -1;
        }

        JsonObject jsonResult = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

        if (jsonResult.ContainsKey("result"))
        {
            if (jsonResult.ContainsKey("id"))
            {
                return Convert.ToInt32(jsonResult["id"]);
            }
        }
        return -1;
    }

    /// <summary>
    /// Sends the user JSON with its ID to the update endpoint and only logs the outcome. The caller
    /// is never told whether the update succeeded.
    /// </summary>
    private IEnumerator updateUser(int idUser, string json)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", idUser);
        form.AddField("user", json);
        form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

        WWW downloader = new WWW(ResourceManager.USER_UPDATE_URL, form.data);

        yield return downloader;

        if (!string.IsNullOrEmpty(downloader.error))
        {
            Debug.Log(downloader.error + downloader.text);
            yield break;
        }

        Dictionary<string, string> jsonUpdateResult = SimpleJson.DeserializeObject<Dictionary<string, string>>(downloader.text);

        if (jsonUpdateResult.ContainsKey("result"))
        {
            Debug.Log(jsonUpdateResult["result"]);
            yield break;
        }
        else if(jsonUpdateResult.ContainsKey("error"))
        {
            Debug.Log(jsonUpdateResult["error"]);
            yield break;
        }

    }

    /// <summary>
    /// Asks the server for the stored profile picture link of the given ID, then downloads that
    /// image and hands the finished WWW to the callback. The callback receives null on a network
    /// error, a false result, an error reply, or a missing or empty link. The image download's own
    /// error is not checked, so the WWW is passed on even if that download failed.
    /// </summary>
    public IEnumerator GetFbProfileImageByFbID(string facebookID, Action<WWW> link)
    {
        WWWForm form = new WWWForm();
        form.AddField("facebookID", facebookID);
        form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

        WWW downloader = new WWW(ResourceManager.USER_FB_PROFILE_URL, form.data);

        yield return downloader;

        if (!string.IsNullOrEmpty(downloader.error))
        {
            Debug.Log(downloader.error + downloader.text);
            link(null);
            yield break;
        }

        JsonObject jsonImgLink = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

        if (jsonImgLink.ContainsKey("result"))
        {
            Debug.Log(jsonImgLink["result"]);
            bool ret = Convert.ToBoolean(jsonImgLink["result"]);
            if (ret)
            {
                if (jsonImgLink.ContainsKey("fbProfilePic"))
                {
                    string linkFbPic = jsonImgLink["fbProfilePic"].ToString();
                    if (!string.IsNullOrEmpty(linkFbPic))
                    {
                        WWW linkFb = new WWW(linkFbPic);
                        Debug.Log("Retrieving Facebook Texture");
                        yield return linkFb;
                        link(linkFb);
                        yield break;
                    }
                }
            }
            else
            {
                link(null);
                yield break;
            }
        }
        else if (jsonImgLink.ContainsKey("error"))
        {
            Debug.Log(jsonImgLink["error"]);
            link(null);
            yield break;
        }

        // Reached when result is true but the link is missing or empty, or when the reply has
        // neither result nor error.
        link(null);
        yield break;
    }


    /// <summary>
    /// Fetches all stored Twitter IDs and passes the whole reply object, not just its ids entry, to
    /// the callback. It passes null on a network error or when ids is absent.
    /// </summary>
    public IEnumerator getAllTwIDs(Action<JsonObject> twIDs)
    {
        WWWForm form = new WWWForm();
        form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

        WWW downloader = new WWW(ResourceManager.USER_GET_TW_IDS_URL, form.data);

        yield return downloader;

        if (!string.IsNullOrEmpty(downloader.error))
        {
            Debug.Log(downloader.error + downloader.text);
            twIDs(null);
            yield break;
        }

        JsonObject jsonTwIDs = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

        if (jsonTwIDs.ContainsKey("ids"))
        {
            twIDs(jsonTwIDs);
            yield break;
        }
        else if (jsonTwIDs.ContainsKey("error"))
        {
            Debug.Log(jsonTwIDs["error"]);
            twIDs(null);
            yield break;
        }
        twIDs(null);
        yield break;

    }

    /// <summary>
    /// Sends a new picture link for the given ID and passes the server's result value as a string.
    /// It passes null on a network error, an error reply, or a reply without result.
    /// </summary>
    public IEnumerator UpdateFbUserProfilePic(string facebookID, string facebookProfilePic, Action<string> ret)
    {
        WWWForm form = new WWWForm();
        form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);
        form.AddField("facebookID", facebookID);
        form.AddField("facebookProfilePic", facebookProfilePic);

        WWW downloader = new WWW(ResourceManager.USER_UPDATE_FB_IMAGE, form.data);

        yield return downloader;

        if (!string.IsNullOrEmpty(downloader.error))
        {
            Debug.Log(downloader.error + downloader.text);
            ret(null);
            yield break;
        }

        JsonObject json = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

        if (json.ContainsKey("result"))
        {
            ret(json["result"].ToString());
            yield break;
        }
        else if (json.ContainsKey("error"))
        {
            Debug.Log(json["error"].ToString());
            ret(null);
            yield break;
        }

        ret(null);
        yield break;

    }

    /// <summary>
    /// Same handling as UpdateFbUserProfilePic, with the Twitter fields and endpoint.
    /// </summary>
    public IEnumerator UpdateTwUserProfilePic(string twitterID, string twitterProfilePic, Action<string> ret)
    {
        WWWForm form = new WWWForm();
        form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);
        form.AddField("twitterID", twitterID);
        form.AddField("twitterProfilePic", twitterProfilePic);

        WWW downloader = new WWW(ResourceManager.USER_UPDATE_TW_IMAGE, form.data);

        yield return downloader;

        if (!string.IsNullOrEmpty(downloader.error))
        {
            Debug.Log(downloader.error + downloader.text);
            ret(null);
            yield break;
        }

        JsonObject json = SimpleJson.DeserializeObject<JsonObject>(downloader.text);

        if (json.ContainsKey("result"))
        {
            ret(json["result"].ToString());
            yield break;
        }
        else if (json.ContainsKey("error"))
        {
            Debug.Log(json["error"].ToString());
            ret(null);
            yield break;
        }

        ret(null);
        yield break;

    }
}
