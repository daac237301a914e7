/*
 * Base component that social network integrations extend: it caches shared manager singletons in
 * Awake, shows standard notifications, and records shares. A subclass sets
 * baseNamePlayerPrefsKeys, which selects the ResourceManager-named PlayerPrefs keys belonging to
 * the network and maps to its network name. Sharing first builds temporary story, file and request
 * objects; SaveRequest then chains coroutines in which the story or file is saved, and its id is
 * used to save the request and, for files, the image or video. PreviewRequest checks for a
 * duplicate before running the caller's action.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using RM;
using System.Linq;
using Facebook;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

public abstract class SocialNetwork : MonoBehaviour {

	// Essential managers.
	private InternetManager internetConnection;
	private NotificationManager notification;
	private UserManager userManager;
	private StoryManager storyManager;
	private ShareFileManager shareFileManager;
	private ShareImageManager shareImageMg;
	private ShareVideoManager shareVideoManager;
	private RequestManager requestManager;

	// Similar socialNetwork variables 
	public UserManager UserManager { get { return userManager; } set { userManager = value; } }
	protected InternetManager InternetConnection { get { return internetConnection; } set { internetConnection = value; } }
	protected NotificationManager Notification { get { return notification; } set { notification = value; } }
	/// <summary>
	/// Prefix such as "PLAYER_PREFS_FB", matched as a substring of ResourceManager property names
	/// and compared exactly in GetCurrentSocialNetworkName.
	/// </summary>
	protected string baseNamePlayerPrefsKeys;

  public abstract void Disable();
  public abstract void ExecuteActionAfterLogin(Action result);

  /// <summary>
  /// An override that skips base.Awake leaves the manager fields used by the save and preview
  /// methods null.
  /// </summary>
  public virtual void Awake()
  {
		Notification = NotificationManager.Instance ();
		internetConnection = InternetManager.Instance ();
		UserManager = global::UserManager.Instance ();
		storyManager = StoryManager.Instance ();
		shareFileManager = ShareFileManager.Instance ();
		shareImageMg = ShareImageManager.Instance ();
		shareVideoManager = ShareVideoManager.Instance ();
		requestManager = RequestManager.Instance ();
	}

	/// <summary>
	/// Reflects over ResourceManager properties whose names contain the prefix, reads each value as
	/// a key string and deletes that PlayerPrefs entry, so only this network's stored values go.
	/// </summary>
	void ClearKeys()
	{
		var values = typeof(ResourceManager).GetProperties ();
		foreach (var value in values) {
			if (value.Name.Contains(baseNamePlayerPrefsKeys)) {
				PlayerPrefs.DeleteKey (value.GetValue (this, null).ToString());
			}
		}
	}

	public virtual void LogOut() {
		ClearKeys ();
		Notification.ShowMessage(" Logout successful! ");
	}

	public void ShowGenericInternetErrorNotification() {
		Notification.ShowMessage ("An error has occurred.\n" + " Please verify your internet connection or try again later.");
	}

	protected virtual void GenericPostSuccessMessage(string postType) {
		Notification.ShowMessage ("Your " + postType + " has been shared! ");
	}

	protected virtual void GenericError(string message) {
		Notification.ShowMessage ("An error has occurred. " +  message);
	}

	/// <summary>
	/// The "error" entry must be present, since a Dictionary indexer throws on a missing key; text
	/// containing access_denied_key shows the access-denied message instead of the generic one.
	/// </summary>
	protected virtual void GenericJsonErrorTreatment(Dictionary<string,string> json , string access_denied_key) {
		NotificationManager notification = NotificationManager.Instance ();
		if (json ["error"].Contains (access_denied_key)) {
			AccessDenied ();
			return;
		}
		notification.ShowGenericErrorNotification (); 
	}

	protected virtual void AccessDenied() {
		Notification.ShowMessage ("Access denied. Please allow our application permissions.");
	}

	protected virtual void DuplicateMessage(String social_network) {
		Notification.ShowMessage ("An error has occurred. You can not share the same " + social_network + " message twice in a row.");
	}

  protected virtual void FileCouldNotBeFound()
  {
    Notification.ShowMessage("An error has occurred. The selected file cannot be found! ");
  }

	/// <summary>
	/// Runs only when a non-empty user id is stored; a pending story and a pending file each start
	/// their own save chain.
	/// </summary>
	protected void SaveRequest(string linkPost = null) {
		if (!string.IsNullOrEmpty (PlayerPrefs.GetString (ResourceManager.PLAYER_PREFS_USER_ID))) {
			ShareStory shareStory = storyManager.currentStory;
			if (shareStory != null) {
				SaveStory ();
			}
			ShareFile shareFile = shareFileManager.currentFile;
			if (shareFile != null) {
				SaveFile ();
			}
		}
	}

	protected void CreateTempStoryAndRequest(string story, string socialNetwork)
	{

		StoryManager storyManager = StoryManager.Instance ();
		storyManager.CreateTempStory (story);


		/**
		 * Twitter return the text separated by a " - "
		 * We need to split then
		 **/

		string[] words = story.Split(new[] { " - " }, 2, StringSplitOptions.None);
		RequestManager requestManager = RequestManager.Instance ();
		// Split keeps at most two parts, so "user - hi - there" yields "hi - there" after trimming
		// leading spaces; text without " - " gives the request null text.
		if (words.Count () == 2) {
			string tweet = words [1];// remove the user
			tweet  = tweet.TrimStart(new[] { ' ' });
			requestManager.CreateTempRequest (socialNetwork, tweet);
		} else {
			requestManager.CreateTempRequest (socialNetwork,null);
		}
	}

	protected void createTempFileAndRequest(string description,string mediaPath,string socialNetwork)
	{

    if (string.IsNullOrEmpty(mediaPath))
    {
      Debug.LogError("Could not create the temporary file request. Empty media path");
      return;
    }

		// An empty or nonexistent path only logs an error and creates nothing.
		if (File.Exists (mediaPath)) {

			var fileInfo = new FileInfo(mediaPath); 

			// The image check picks image or video; the temporary file record is created either
			// way.
			if (UM.Utils.CheckIfIsImage (mediaPath)) 
				shareImageMg.CreateTempShareImage (mediaPath);
			else
				shareVideoManager.CreateTempShareVideo (mediaPath);
			ShareFileManager shareFileManager = ShareFileManager.Instance ();
			shareFileManager.CreateTempShareFile (fileInfo);


			RequestManager requestManager = RequestManager.Instance ();
			if (!string.IsNullOrEmpty (description)) {
				requestManager.CreateTempRequest (socialNetwork, description);
			} else {
				requestManager.CreateTempRequest (socialNetwork,null);
			}
		} else {
			Debug.LogError ("Could not create the temporary file request. File does not exists");
		}
	}

	/// <summary>
	/// A callback id of -1 means failure, and then no request is saved for the story.
	/// </summary>
	private void SaveStory() {
		StartCoroutine (storyManager.SaveStory ((idStory) => {
			if (idStory != -1) {
				Debug.Log ("Story saved in database with id: " + idStory);
				SaveRequest (true, idStory);
			}
		}));
	}

	/// <summary>
	/// After the request is saved, a pending image is saved in preference to a pending video, both
	/// tied to the file id.
	/// </summary>
	private void SaveFile() {
		StartCoroutine (shareFileManager.SaveShareFile ((idFile) => {
			if (idFile != -1) {
				Debug.Log ("File saved/existing in database with id: " + idFile);
				SaveRequest(false, idFile);

				if (shareImageMg.currentImage != null) {
					SaveImage (idFile);
				} else if (shareVideoManager.currentVideo != null) {
					SaveVideo (idFile);
				}
			}
		}));
	}

	private void SaveImage(int idFile) {
		StartCoroutine (shareImageMg.SaveShareImage ((idImage) => {
			if (idImage != -1) {
				Debug.Log ("Image saved/existing in database with id:" + idImage);
			}
		},idFile));
	}

	private void SaveVideo(int idFile) {
		StartCoroutine (shareVideoManager.SaveShareVideo ((idVideo) => {
			if (idVideo != -1) {
				Debug.Log ("Video saved/existing in database with id:" + idVideo);
			}
		}, idFile));
	}

	/// <summary>
	/// Uses the network name derived from the prefix, which is null for unknown prefixes.
	/// </summary>
	private void SaveRequest(bool story , int idOfStoryOrFile) {
		string currentNetwork = this.GetCurrentSocialNetworkName ();
		if (story) {
			SaveRequestStory (idOfStoryOrFile, currentNetwork);
		} else {
			SaveRequestFile (idOfStoryOrFile, currentNetwork);
		}
	}

	/// <summary>
	/// On success, and only if currentRequests is non-empty, the network's pending request for this
	/// story is deleted and the current story cleared.
	/// </summary>
	private void SaveRequestStory(int idStory , string currentNetwork) {
		StartCoroutine (requestManager.SaveRequest (currentNetwork, (idRequest) => {
			if (idRequest != -1) {
				Debug.Log ("Request saved in database with id:" + idRequest);
				if (requestManager.currentRequests.Any ()) {
					requestManager.DeleteRequestSocialNetwork (currentNetwork, idStory, null);
          storyManager.currentStory = null;
				}
			}
		}, idStory));
	}

	/// <summary>
	/// Passes 0 as the story id and the file id last. On success the Google video id is reset; if
	/// requests remain, the request is deleted and the matching image or video and the current file
	/// are cleared. A set image with another FileID is kept, and the video is then not checked.
	/// </summary>
	private void SaveRequestFile(int idFile , string currentNetwork) {
		StartCoroutine (requestManager.SaveRequest (currentNetwork, (idRequest) => {
			if (idRequest != -1) {
				Debug.Log ("Request saved in database with id:" + idRequest);
				GoogleManager google = GoogleManager.Instance ();
				google.VideoID = null;
				if (requestManager.currentRequests.Any ()) {
					requestManager.DeleteRequestSocialNetwork (currentNetwork, null, idFile);
					if (shareImageMg.currentImage != null) {
						if (idFile == shareImageMg.currentImage.FileID) {
							shareImageMg.currentImage = null;
						}
					} else if (shareVideoManager.currentVideo != null && idFile == shareVideoManager.currentVideo.FileID) {
						shareVideoManager.currentVideo = null;
					}
					shareFileManager.currentFile = null;
				}
			}
		}, 0, idFile));
	}

	private string GetCurrentSocialNetworkName() {
		string socialNetwork = null;
		switch (this.baseNamePlayerPrefsKeys) {
		case "PLAYER_PREFS_FB":
			socialNetwork = "Facebook";
			break; 
		case "PLAYER_PREFS_TW":
			socialNetwork = "Twitter";
			break;
		case "PLAYER_PREFS_GOOGLE":
			socialNetwork = "Google";
			break;
		}
		return socialNetwork;
	}

	/// <summary>
	/// A property matches when its name contains both the upper-cased JSON key and the prefix, e.g.
	/// "name" with "PLAYER_PREFS_FB"; one key can match several properties. Stored non-empty values
	/// are never overwritten.
	/// </summary>
	protected void SaveSocialNetworkUserInfo(JsonObject public_info_social_network) {
		foreach (string key in public_info_social_network.Keys) {
			var values = typeof (ResourceManager).GetProperties ();
			foreach (var value in values) {
				if (value.Name.Contains (key.ToUpper ()) && value.Name.Contains (baseNamePlayerPrefsKeys)) {
					string info_value = public_info_social_network [key].ToString ();
					if (string.IsNullOrEmpty (PlayerPrefs.GetString (value.GetValue (this, null).ToString ()))) {
						PlayerPrefs.SetString (value.GetValue(this,null).ToString(), info_value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Serialises the current file for "Video" or "Image" and the current story otherwise,
	/// including a null type. YesEvent runs directly unless the server reports a duplicate and
	/// DUPLICATE_REQUEST_PERMISSION is false; then loading stops and YesEvent is handed to a
	/// confirmation dialog. A null reply is logged and treated as not a duplicate.
	/// </summary>
	public void PreviewRequest(string socialNetwork , UnityAction YesEvent , string typeRequest = null , string additionalInfo = null) {
		String story = GetObjectToSend (typeRequest);
		StartCoroutine (requestManager.PreviewRequest (socialNetwork, story, typeRequest, (ret) => {
			if (ret != null) {
				if (Convert.ToBoolean (ret)) {
					if (!UM.Utils.GetBool(ResourceManager.DUPLICATE_REQUEST_PERMISSION)) {
						Notification.loading.loading = false;

						// A null type defaults to "Story", and Google videos are named "Youtube"
						// in the dialog.
						if (string.IsNullOrEmpty(typeRequest))
							typeRequest = "Story";

						String name = GetCurrentSocialNetworkName();
						if (typeRequest == "Video" && name == "Google")
							name = "Youtube";
						ShowAlertDialogs(typeRequest,name,additionalInfo,YesEvent);
					} else {
						YesEvent();
					}
				} else {
					YesEvent();
				}
			} else {
				Debug.LogError("Enable to check if the status is a duplicate");
				YesEvent();
			}
		}));
	}

	/// <summary>
	/// The Twitter-video case offers to tweet the existing Youtube link; otherwise the title uses
	/// the lower-cased type, e.g. "Duplicate image".
	/// </summary>
	private void ShowAlertDialogs(string typeRequest, string socialNetworkName , string additionalInfo, UnityAction YesEvent) {
		string type = typeRequest.ToLower ();
		GenericModalPanelManager manager = GenericModalPanelManager.Instance ();
		if (typeRequest == "Video" && socialNetworkName == "Youtube" && additionalInfo == "Twitter video") {
			manager.Choice("Tweet youtube link","You already have uploaded this video to youtube. Do you want to share the link to Twitter?",YesEvent);
		} else {
			manager.Choice("Duplicate " + type , "This " + type + " was already shared in "
				+ socialNetworkName + ". Do you want to share it again?",YesEvent);
		}
	}

	private string GetObjectToSend(string typeRequest) {
		string story = string.Empty;
		switch (typeRequest) {
		case "Video":
		case "Image":
			story = shareFileManager.currentFile.toJson ();
			break;
		default:
			story = storyManager.currentStory.toJson ();
			break;
		}
		return story;
	}

}
