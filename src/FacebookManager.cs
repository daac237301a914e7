/*
 * Connects the game to Facebook through a Graph API client. A browser-based OAuth flow gets an
 * access token, which is kept in PlayerPrefs and wrapped in a FacebookClient; that client then
 * serves profile lookups, feed posts, media uploads and friend queries. ExecuteActionAfterLogin is
 * the entry point for actions that need a login: it opens the authorization page with a random
 * state value, and a coroutine polls the redirect endpoint with that value until a token or an
 * error arrives before it runs the action. Posting methods register a pending request and pass the
 * actual Graph call to the inherited preview step as a deferred action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using RM;
using UM;
using Facebook;

public class FacebookManager:SocialNetwork 
{  
	/// <summary>
	/// Null until a stored or freshly obtained token exists; every Graph call goes through it, so
	/// calls made before login throw.
	/// </summary>
	private FacebookClient fbClient = null;
	public Button LogOutBt = null;
	private static FacebookManager facebookManager = null;
	/// <summary>
	/// Lazy lookup of the scene's FacebookManager, cached on first use; returns null when the scene
	/// has none. Unity's object truth test also treats a destroyed instance as missing, so it is
	/// looked up again.
	/// </summary>
	public static FacebookManager Instance()
	{
		if(!facebookManager)
		{
			facebookManager = FindObjectOfType(typeof (FacebookManager)) as FacebookManager;	
		}
		return facebookManager;
	}
	
	
	/// <summary>
	/// Acts on the cached static field, so Instance() must have run first or this throws.
	/// </summary>
	public void Enable()
	{
		facebookManager.enabled = true;
	}
	
	public override void Disable()
	{
		LogOutBt.gameObject.SetActive(false);	
		facebookManager.enabled = false;
	}
	
	/// <summary>
	/// Rebuilds the client from a token saved in an earlier session, so a returning user need not
	/// authorize again.
	/// </summary>
	public void Start()
	{
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_ACCESS_TOKEN)))
		{
			fbClient = new FacebookClient(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_ACCESS_TOKEN));
		}
		// Runtime listeners are cleared before LogOut is added, so the button carries a single
		// LogOut handler.
		LogOutBt.onClick.RemoveAllListeners();
		baseNamePlayerPrefsKeys = ResourceManager.FACEBOOK_BASE_NAME_PLAY_PREFS;

		LogOutBt.onClick.AddListener(LogOut);
	}
	
	public void Update()
	{
		ShareMenuManager menu = ShareMenuManager.Instance ();
		// The && evaluates isUserAuthenticated first, so a "/me" Graph request is made every frame
		// whether or not the share panel is shown.
		if (isUserAuthenticated() && menu.shareBgPanel.activeInHierarchy) {
			LogOutBt.gameObject.SetActive (true);		
		} else {
			LogOutBt.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Dropping the client after the base logout makes isUserAuthenticated return false until a new
	/// login.
	/// </summary>
	public override void LogOut()
	{
		base.LogOut ();
		fbClient = null;
	}

	/// <summary>
	/// The loading indicator is switched on before any branch, and no path here switches it off.
	/// When the user is already authenticated the action runs at once; otherwise it runs only from
	/// the polling coroutine. When offline, the action never runs.
	/// </summary>
	public override void ExecuteActionAfterLogin(Action result)
	{
		Notification.loading.loading = true;
		if (InternetConnection.isInternetAvailable)
		{
			if(!isUserAuthenticated())
			{
				string token = RequestLogin();
				if(!string.IsNullOrEmpty(token))
				{
					StartCoroutine(CheckForFbClient(token, result));
				}
			}
			else
			{
				result.Invoke();
			}
		}
		else
		{
			ShowGenericInternetErrorNotification();
		}
	}
	
	/// <summary>
	/// Builds the OAuth dialog URL from the app id, scope, redirect endpoint and a fresh GUID as
	/// state, then opens it externally. The GUID is returned even when offline, so the caller can
	/// poll for the token tied to this attempt.
	/// </summary>
	private string RequestLogin()
	{
		/*
		 * GENERATES RANDOM STRING TOKEN TO CHECK IF WHEN FB REDIRECTED IT REALLY WAS WHO OPEN AUTHORIZATION WINDOW
		 * 
		*/
		string requestToken = Guid.NewGuid().ToString();
		if (InternetConnection.isInternetAvailable)
		{
			string url = string.Format(ResourceManager.FACEBOOK_REQUEST_TOKEN_URL +
	        	"?client_id={0}&scope={1}&redirect_uri={2}&state={3}"
	        	, ResourceManager.FACEBOOK_APP_ID, ResourceManager.FACEBOOK_SCOPE, ResourceManager.FACEBOOK_REDIRECT_ENDPOINT, requestToken);
			Utils.Open_URL (url);
		}
		else
		{
			ShowGenericInternetErrorNotification();
		}
	  return requestToken;
 }
	
	 /// <summary>
	 /// Polls the redirect endpoint with the state token. A non-empty access_token is saved to
	 /// PlayerPrefs, becomes the new client and triggers the action. A response with an "error" key
	 /// goes to the shared handler with "access_denied". Any other response waits and loops, and a
	 /// transport error ends polling. The body must deserialize to flat string pairs.
	 /// </summary>
	 private IEnumerator CheckForFbClient(string token, Action result)
    {
		if (InternetConnection.isInternetAvailable) 
		{
			while (true) 
			{
				WWW downloader = new WWW (ResourceManager.FACEBOOK_REDIRECT_ENDPOINT + "?token=" + token);
				yield return downloader;
				if (!string.IsNullOrEmpty (downloader.error)) {
					ShowGenericInternetErrorNotification ();
					yield break;
				}
				
				Dictionary<string, string> json = SimpleJson.DeserializeObject<Dictionary<string, string>> (downloader.text);
				if (json.ContainsKey ("access_token") && !string.IsNullOrEmpty (json ["access_token"])) {
					PlayerPrefs.SetString (ResourceManager.PLAYER_PREFS_FB_ACCESS_TOKEN, json ["access_token"]);
					fbClient = new FacebookClient (json ["access_token"]);
					
					result.Invoke ();
					yield break;
				} else if (json.ContainsKey ("error")) {
					
					GenericJsonErrorTreatment (json, "access_denied");
					yield break;
				}

				yield return new WaitForSeconds(ResourceManager.CHECK_INTERVAL / 1000);
				CheckForFbClient (token, result);
			}
		}
		else
		{
			ShowGenericInternetErrorNotification();
		}
	}
	
	/// <summary>
	/// Counts the session as valid when a "/me" call succeeds. Any exception returns false,
	/// including the NullReferenceException thrown while no client exists. On the first success
	/// with no stored Facebook id, the profile data is saved.
	/// </summary>
	public bool isUserAuthenticated()
	{
		if (InternetConnection.isInternetAvailable)
		{
			try 
			{
				JsonObject public_info_fb = (JsonObject)fbClient.Get ("/me");
				if (public_info_fb != null && string.IsNullOrEmpty (PlayerPrefs.GetString (ResourceManager.PLAYER_PREFS_FB_FACEBOOK_ID))) {
					SaveFacebookUserInfo (public_info_fb);
				}
				return true;
			}
			catch(Exception excp) {
				// Matches "17" anywhere in the exception text, not just an error-code field.
				if (excp.Message.Contains("17")){
					Notification.ShowMessage("User  request limit reached on Facebook. Try again later.");
				}
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Saves the shared profile fields, then a 100x100 picture URL built from the user id, then the
	/// age range written as a prefix plus a number. For example, {"min":21} is stored as "min21";
	/// when both bounds exist, min wins. The picture and age values are written only when nothing
	/// is stored yet.
	/// </summary>
	private void SaveFacebookUserInfo(JsonObject public_info_fb)
	{
		SaveSocialNetworkUserInfo(public_info_fb);
		//Set Profile Picture
		if (public_info_fb.ContainsKey("id") && string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FACEBOOK_PROFILE_PIC))) 
		{
			PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_FB_FACEBOOK_PROFILE_PIC, string.Format("http://graph.facebook.com/{0}/picture?width=100&height=100", public_info_fb["id"].ToString()));
		}
		
		// Set Facebook User Age Range
		JsonObject fb_user_age_range = (JsonObject)fbClient.Get("/me?fields=age_range");
		if(fb_user_age_range.ContainsKey("age_range") && string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_AGE_RANGE)))
		{
	        JsonObject age_range = (JsonObject) fb_user_age_range["age_range"];
			if(age_range.ContainsKey("min"))
			{
				PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_FB_AGE_RANGE, "min" +age_range["min"]);
			}
			else if (age_range.ContainsKey("max"))
			{
				PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_FB_AGE_RANGE, "max" + age_range["max"]);
			}
		}
	}
	
	/// <summary>
	/// Registers a temporary story request and wraps the feed post in a lambda for PreviewRequest,
	/// so nothing is posted until the preview step runs it.
	/// </summary>
	public void PublishStory(string story)
	{
		CreateTempStoryAndRequest(story, "Facebook");
		var parameters = new Dictionary<string, object>();   
		parameters.Add("message", story);
		PreviewRequest("Facebook", () => Feed( parameters));
	}
	
	/// <summary>
	/// A non-null result clears the saved request and shows success. An exception whose message
	/// contains "duplicate" in any case gets the duplicate notice; every other exception gets the
	/// network notice.
	/// </summary>
	private void Feed(object parameters)
	{
		try
		{
			object result  = fbClient.Post("/me/feed", parameters);
			if(result != null)
			{
				SaveRequest(null);
				GenericPostSuccessMessage("Facebook post");
			}
		}
		catch(Exception exc)
		{
			if(exc.Message.ToUpper().Contains("DUPLICATE"))
			{
				DuplicateMessage("facebook");
			}
			else {
				ShowGenericInternetErrorNotification ();
			}
		}
	}
	
	/// <summary>
	/// The path joins dataPath, folder and fileName with no separator, so folder carries its own
	/// slashes, e.g. "/Videos/" + "clip.mp4". The whole file is read into memory. The description
	/// becomes both message and description, and the title defaults to the file name. Exceptions
	/// during preparation go to GenericError; ones raised later inside the deferred post are not
	/// caught here.
	/// </summary>
	public void PublishMediaObjectWall(string typeMedia, string folder, string fileName, string contentType, string description = null, string title = null)
	{
		try
		{
			string mediaPath = Application.dataPath + folder + fileName;
			if(File.Exists(mediaPath))
			{
				createTempFileAndRequest(description, mediaPath, "Facebook");
				byte[] media = File.ReadAllBytes(mediaPath);
				FacebookMediaObject fo = new FacebookMediaObject
				{
					FileName = fileName,
					ContentType = contentType
				};
				fo.SetValue(media);
				var parameters = new Dictionary<string, object>();
				parameters.Add("source",fo);
				if(!string.IsNullOrEmpty(description))
				{
					parameters.Add("message", description);
					parameters.Add("description", description);
				}
				if(string.IsNullOrEmpty(title))
				{
					title = fileName;
				}
				parameters.Add("title",title);
				string media_type = string.Empty;
				if(Utils.CheckIfIsImage(mediaPath))
				{
					media_type = "Image";
				}
				else
				{
					media_type = "Video";
				}
				// The endpoint becomes "/me" + typeMedia, e.g. "/me/videos"; the Image/Video label
				// goes only to the preview.
				PreviewRequest( "Facebook", () => MediaPosting("/me", typeMedia, parameters), media_type);
			}
			else
			{
				FileCouldNotBeFound();
			}
		}
		catch(Exception exc)
		{
			GenericError(exc.Message);
		}
	}
	
	/// <summary>
	/// Exceptions from Post are not caught here; they reach whatever runs the preview action.
	/// </summary>
	private void MediaPosting(string targetId, string type, object parameters)
	{
		object result  = fbClient.Post(targetId + type, parameters);
		if(result != null)
		{
			SaveRequest(null);
			GenericPostSuccessMessage("Facebook post");
		}
	}
	
	/// <summary>
	/// Turns off the loading indicator on a non-null response. Returns the "data" array, or null
	/// when it is empty.
	/// </summary>
	public JsonArray getAppFriends()
	{
		JsonObject friendsList = (JsonObject) fbClient.Get("/me/friends");
		
		if(friendsList != null)
		{
			Notification.loading.loading  = false;
			JsonArray data = (JsonArray)friendsList["data"];
			if(data.Count > 0)
			{
				return data;	
			}
		}
		return null;
	}
	
	/// <summary>
	/// Passes the finished WWW to the callback whether or not it failed, so the callback must check
	/// its error.
	/// </summary>
	public IEnumerator GetProfileImage(string userID, Action<WWW> imageLink)
	{
		WWW downloader = new WWW(ResourceManager.FACEBOOK_GRAPH_API_URL + userID + ResourceManager.FACEBOOK_IMAGE_PROFILE_SETTINGS);
		
		Debug.Log("Retrieving Facebook Texture");
		
		yield return downloader;
		imageLink(downloader);
	}
	
	/// <summary>
	/// Uses the first friend from getAppFriends as recipient, or null when there is none. That
	/// Graph call happens before the connectivity check, so it needs a live client.
	/// </summary>
	public void SendDialogRequest()
	{
		JsonArray data = getAppFriends();
		string targetID = null;
		if(data != null)
		{
			string id_Friend = ((JsonObject)data[0])["id"].ToString();
			string friendName = ((JsonObject)data[0])["name"].ToString();
			
			Debug.Log("id Friend:"+id_Friend);
			Debug.Log("friendName Friend:"+friendName);
			targetID = id_Friend;
		}
	
		
		if(InternetConnection.isInternetAvailable)
		{
			string profileLink = "http://share.example/craft";
			 Application.OpenURL(String.Format("http://www.facebook.com/dialog/send?app_id={0}&link={1}&redirect_uri={2}&to={3}",
			    ResourceManager.FACEBOOK_APP_ID, profileLink, 
	                       ResourceManager.FACEBOOK_REDIRECT_ENDPOINT, targetID));
		}
		else
		{
			ShowGenericInternetErrorNotification();
		}
	}	
}
