/*
 * Connects the game to Google and YouTube, keeping OAuth tokens in fields and PlayerPrefs, and
 * uploads videos with YouTube's resumable upload protocol. Login opens the consent page with a
 * GUID state and polls the redirect endpoint until access and refresh tokens arrive. Each frame
 * Update starts a token check, which can fall back to a refresh-token request; the result sets
 * isGoogleConnected. That flag drives the logout button and decides whether
 * ExecuteActionAfterLogin logs in again. An upload goes preview, then session creation, then a
 * byte PUT, then a status query, and reports through a bool callback; VideoID keeps the resulting
 * id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using UM;
using RM;
using Facebook;

public class GoogleManager:SocialNetwork 
{ 
    /// <summary>
    /// Bearer token for every API call; loaded in Start and replaced on login or refresh.
    /// </summary>
    private string accessToken = null;
    /// <summary>
    /// Used only by RefreshTokenRequest; when it is empty, a refresh attempt sets forceLogin
    /// instead.
    /// </summary>
    private string refreshToken = null;
    /// <summary>
    /// Set asynchronously by HandleUserLogin or directly by isUserAuthenticated, so it reflects the
    /// last finished check, not the current token.
    /// </summary>
    private bool isGoogleConnected = false;
    /// <summary>
    /// Set when no refresh token is available, so the next consent URL appends
    /// approval_prompt=force and Google shows the consent screen again.
    /// </summary>
    private bool forceLogin = false;
    /// <summary>
    /// Holds either the id from the upload status response or one cut from a previously saved watch
    /// URL.
    /// </summary>
    private string videoID = string.Empty;

    public Button LogOutBt = null;
    private static GoogleManager googleManager = null;

    public string VideoID { get { return videoID; } set { videoID = value; } }

    /// <summary>
    /// Same lazy lookup and caching as the Facebook singleton; null when the scene has none.
    /// </summary>
    public static GoogleManager Instance()
    {
        if (!googleManager)
        {
            googleManager = FindObjectOfType(typeof(GoogleManager)) as GoogleManager;
        }
        return googleManager;
    }


    /// <summary>
    /// Uses the cached static field, so Instance() must have run first.
    /// </summary>
    public void Enable()
    {
        googleManager.enabled = true;
    }

    public override void Disable()
    {
        LogOutBt.gameObject.SetActive(false);
        googleManager.enabled = false;
    }

    /// <summary>
    /// Whenever a token is stored, every frame starts another VerifyCredentials coroutine, so
    /// several checks may be in flight. The button follows whichever finished last.
    /// </summary>
    public void Update()
    {
        isUserAuthenticated();
        if (isGoogleConnected)
        {
            LogOutBt.gameObject.SetActive(true);
        }
        else
        {
            LogOutBt.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restores both tokens so the first verification and any refresh can use them without a new
    /// login.
    /// </summary>
    public void Start()
    {
        if(!string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN))) 
        {
            accessToken  = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN);
        }
        if(!string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_REFRESH_TOKEN))) 
        {
            refreshToken  = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_REFRESH_TOKEN);
        }
        LogOutBt.onClick.RemoveAllListeners();
        baseNamePlayerPrefsKeys = ResourceManager.GOOGLE_BASE_NAME_PLAY_PREFS;
        LogOutBt.onClick.AddListener(LogOut);
    }
    
    private Dictionary<string, string> GetHeaderWithAccessToken(string content_length, string content_type)
    {
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Host", ResourceManager.GOOGLE_HOST_API);
        headers.Add("Authorization", " Bearer " + accessToken);
        headers.Add("Content-Length", content_length);
        headers.Add("Content-Type",  content_type);
        return headers;
    }

    /// <summary>
    /// The request body is the JSON metadata, hence the JSON content type. The X-Upload headers
    /// announce the size and type of the video bytes sent later to the session URL.
    /// </summary>
    private Dictionary<string, string> GetHeaderWithAccessTokenMedia(string content_length, string media_size, string media_type)
    {
        Dictionary<string, string> headers = GetHeaderWithAccessToken(content_length, "application/json; charset=UTF-8");
        headers.Add("X-Upload-Content-Length", media_size);
        headers.Add("X-Upload-Content-Type", media_type);
        return headers;
    }

    /// <summary>
    /// Relies on the cached flag rather than a fresh check. When the flag is false, the browser
    /// login runs and the action waits for the polling coroutine. The loading indicator is raised
    /// first and never lowered here.
    /// </summary>
    public override void ExecuteActionAfterLogin(System.Action result)
    {
        Notification.loading.loading = true;
        if (InternetConnection.isInternetAvailable)
        {
            if (!isGoogleConnected)
            {
                string token = RequestLogin();
                if (!string.IsNullOrEmpty(token))
                {
                    StartCoroutine(CheckForGoogleTokens(token, result));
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
    /// Same GUID state scheme as the Facebook login, plus response_type and access_type. When
    /// forceLogin is set, the approval prompt is forced. The GUID is returned even when offline.
    /// </summary>
    private string RequestLogin()
    {
        /*
         * GENERATES RANDOM STRING TOKEN TO CHECK IF WHEN GOOGLE REDIRECTED IT REALLY WAS WHO OPEN AUTHORIZATION WINDOW
         * 
        */
        string requestToken = Guid.NewGuid().ToString();
        if(InternetConnection.isInternetAvailable)
        {
            string url = string.Format(ResourceManager.GOOGLE_REQUEST_TOKEN_URL +
                "?client_id={0}&scope={1}&redirect_uri={2}&state={3}&response_type={4}&access_type={5}", 
                ResourceManager.GOOGLE_APP_ID, ResourceManager.YOUTUBE_SCOPE, ResourceManager.GOOGLE_REDIRECT_ENDPOINT,
                                       requestToken, ResourceManager.GOOGLE_RESPONSE_TYPE, ResourceManager.GOOGLE_ACCESS_TYPE);
            if (forceLogin)
            {
                url += string.Format ("&approval_prompt=force");
            }

            Utils.Open_URL(url);
        }
        else
        {
            ShowGenericInternetErrorNotification();
        }
        return requestToken;
    }
    
    /// <summary>
    /// Polls the redirect endpoint with the state token. A non-empty access_token goes to the field
    /// and PlayerPrefs. The refresh token is replaced only when the response carries a non-empty
    /// one, so an earlier one is kept otherwise. An "error" key goes to the shared handler, any
    /// other response waits and loops, and a transport error ends polling.
    /// </summary>
    private IEnumerator CheckForGoogleTokens(string token, Action result)
    {
        if(InternetConnection.isInternetAvailable)
        {
            while (true)
            {
                WWW downloader = new WWW(ResourceManager.GOOGLE_REDIRECT_ENDPOINT + "?token=" + token);
                yield return downloader;
                if(!string.IsNullOrEmpty(downloader.error))
                {
                    ShowGenericInternetErrorNotification();
                    yield break;
                }

                Dictionary<string, string> json = SimpleJson.DeserializeObject<Dictionary<string, string>>(downloader.text);

                if (json.ContainsKey("access_token") && !string.IsNullOrEmpty(json["access_token"]))
                {
                    accessToken = json ["access_token"];
                    PlayerPrefs.SetString (ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN, json ["access_token"]);
                    if(json.ContainsKey ("refresh_token") && !string.IsNullOrEmpty(json["refresh_token"]) ) 
                    {
                        PlayerPrefs.SetString (ResourceManager.PLAYER_PREFS_GOOGLE_REFRESH_TOKEN, json ["refresh_token"]);
                        refreshToken = json ["refresh_token"];
                    }
                    result.Invoke();
                    yield break;
                }
                else if (json.ContainsKey("error"))
                {
                    GenericJsonErrorTreatment(json, "access_denied");
                    yield break;
                }

                yield return new WaitForSeconds(ResourceManager.CHECK_INTERVAL / 1000);
                CheckForGoogleTokens(token, result);
            }
        }
        else
        {
            ShowGenericInternetErrorNotification();
        }
    }

    /// <summary>
    /// Returns nothing; the answer arrives later through HandleUserLogin. It reads the token from
    /// PlayerPrefs rather than the field. When offline or with no stored token, the flag is cleared
    /// at once.
    /// </summary>
    protected void isUserAuthenticated()
	{
		if (InternetConnection.isInternetAvailable)
		{
            if(!string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN)) )
            {
                StartCoroutine(VerifyCredentials((isLoggedIn) => HandleUserLogin(isLoggedIn)));
            }
            else
            {
                isGoogleConnected = false;
            }
		}
		else
		{
            isGoogleConnected = false;
		}
    }

    /// <summary>
    /// On the first successful check with no stored Google id, starts the profile fetch; later
    /// checks skip it.
    /// </summary>
    private void HandleUserLogin(bool isLoggedIn)
    {
        isGoogleConnected = isLoggedIn;
        if(isLoggedIn && string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_GOOGLE_ID)))
        {
            StartCoroutine(SaveUserInfo());
        }       
    }
    
    /// <summary>
    /// Renames OpenID userinfo keys to the Facebook-style keys before the shared save: sub to id,
    /// given_name to first_name, family_name to last_name, picture to profile_pic. Each rename adds
    /// the new key, then removes the old one, so the value is kept.
    /// </summary>
    private IEnumerator SaveUserInfo()
    {
        if(InternetConnection.isInternetAvailable)
        {
            WWW downloader = new WWW(ResourceManager.GOOGLE_USER_INFO + "?access_token=" + accessToken);
            yield return downloader;

			if (string.IsNullOrEmpty (downloader.error)) {
				JsonObject googleInfoJson = (JsonObject)SimpleJson.DeserializeObject (downloader.text);
				if (googleInfoJson.ContainsKey ("sub")) {
					googleInfoJson.Add ("id", googleInfoJson ["sub"]);
					googleInfoJson.Remove ("sub");
				}
				if (googleInfoJson.ContainsKey ("given_name")) {
					googleInfoJson.Add ("first_name", googleInfoJson ["given_name"]);
					googleInfoJson.Remove ("given_name");
				}
				if (googleInfoJson.ContainsKey ("family_name")) {
					googleInfoJson.Add ("last_name", googleInfoJson ["family_name"]);
					googleInfoJson.Remove ("family_name");
				}
				if (googleInfoJson.ContainsKey ("picture")) {
					googleInfoJson.Add ("profile_pic", googleInfoJson ["picture"]);
					googleInfoJson.Remove ("picture");
				}
				SaveSocialNetworkUserInfo (googleInfoJson);
			} else {
				Debug.LogError("Cannot save user info" + downloader.error);
			}
        }
        else
        {
            yield break;
        }
	}
    
    /// <summary>
    /// Asks the token-info endpoint about the current access token. A success body containing
    /// expires_in reports valid. A 400 whose body mentions invalid_token chains to a refresh. A
    /// "couldn't connect" error waits and retries. Other errors report false. When offline at the
    /// start, the callback is never called and the flag keeps its old value.
    /// </summary>
    private IEnumerator VerifyCredentials(Action<bool> isTokenValid)
    {
		if (InternetConnection.isInternetAvailable) {
			WWW downloader = new WWW (ResourceManager.GOOGLE_TOKEN_INFO + "?access_token=" + accessToken);
			yield return downloader;
			if (!string.IsNullOrEmpty (downloader.error)) {
				
				if (downloader.error.Contains ("400") && downloader.text.Contains ("invalid_token")) {
					yield return StartCoroutine (RefreshTokenRequest (isTokenValid));
				} else if (downloader.error.Contains ("couldn't connect")) {
					// Retries with no attempt limit, each retry nesting a new coroutine inside
					// this one.
					yield return new WaitForSeconds (ResourceManager.CHECK_INTERVAL);
					yield return StartCoroutine (VerifyCredentials (isTokenValid));
				} else {
					isTokenValid (false);
					Debug.Log (downloader.error + " " + downloader.text);
					if (InternetConnection.isInternetAvailable) {
						Debug.LogError (downloader.error + " " + downloader.text);
					} else {
						ShowGenericInternetErrorNotification ();
					}
					yield break;
				}
			} else {

				Dictionary<string, string> json = SimpleJson.DeserializeObject<Dictionary<string, string>> (downloader.text);

				// Only the key's presence matters; its value is not read.
				if (json.ContainsKey ("expires_in")) {
					isTokenValid (true);
					yield break;
				}
				isTokenValid (false);
				yield break;
			}
		}
		else
		{
			yield break;
		}
    }

    /// <summary>
    /// Exchanges the refresh token at the token endpoint with a form-encoded request carrying
    /// client id, secret, refresh token and grant_type=refresh_token. A returned access token is
    /// stored and reported valid. The refresh token itself is not replaced. With no refresh token,
    /// forceLogin is set so the next consent forces the prompt, and false is reported.
    /// </summary>
    private IEnumerator RefreshTokenRequest(Action<bool> isTokenValid)
    {
        if (!string.IsNullOrEmpty(refreshToken))
        {
            forceLogin = false;
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Host", ResourceManager.GOOGLE_HOST_API);
            header.Add("Content-Type", "application/x-www-form-urlencoded");

            WWWForm form = new WWWForm();
            form.AddField("client_id", ResourceManager.GOOGLE_APP_ID);
            form.AddField("client_secret", ResourceManager.GOOGLE_APP_SECRET);
            form.AddField("refresh_token", refreshToken);
            form.AddField("grant_type", "refresh_token");

            WWW downloader = new WWW(ResourceManager.GOOGLE_TOKEN_ENDPOINT, form.data, header);
            yield return downloader;

            if (!string.IsNullOrEmpty(downloader.error))
            {
                isTokenValid(false);
                yield break;
            }

            Dictionary<string, string> json = SimpleJson.DeserializeObject<Dictionary<string, string>>(downloader.text);

            if (json.ContainsKey("access_token"))
            {
                accessToken = json ["access_token"];
                PlayerPrefs.SetString (ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN, accessToken);
                isTokenValid(true);
                yield break;
            }

            GenericError(downloader.error);

            isTokenValid(false);
            yield break;
        }
        forceLogin = true;
        isTokenValid(false);
        yield break;
    }
    
    /// <summary>
    /// Clears the in-memory tokens after the base logout; a new login or Start must fill them
    /// again.
    /// </summary>
    public override void LogOut()
    {
        base.LogOut();
        accessToken = null;
        refreshToken = null;
    }
    
    public IEnumerator UploadVideo(string folder, string fileName, string message, Action<bool> callback, string title, string additionalInfo = null)
    {
        if(InternetConnection.isInternetAvailable)
        {
            string mediaPath = Application.dataPath + folder + fileName;
            byte[] media = File.ReadAllBytes(mediaPath);
            string media_type = "video/*";
            string media_size = media.Length.ToString();

            if (string.IsNullOrEmpty(title))
            {
                title = fileName;
            }
            createTempFileAndRequest(message, mediaPath, "Google - Youtube");
            UnityAction ShareYtEvent = () => StartCoroutine(UploadVideo(folder, fileName, message, callback, title, media_size, media_type, media));
            PreviewRequest("Google - Youtube", ShareYtEvent, "Video", additionalInfo);
        }
        else
        {
            ShowGenericInternetErrorNotification();
            yield break;
        }
    }

	#region FILE UPLOADING

	/// <summary>
	/// When the saved "Google - Youtube" request already has a URL, no upload happens: the id is
	/// taken from that URL and success is reported. Otherwise it gets a session URL, sends the
	/// bytes to it, and on a 200 or 201 status hands over to the status check.
	/// </summary>
	public IEnumerator UploadVideo(string folder, string fileName, string message, Action<bool> callback, string title, string media_size, string media_type, byte[] media)
	{
        RequestManager requestManager = RequestManager.Instance();
        Request currentRequest = requestManager.GetRequestBySocialNetwork("Google - Youtube");

        string Old_youtube_url = null;
        if (currentRequest != null)
        {
            Old_youtube_url = currentRequest.URL;
        }
        if (string.IsNullOrEmpty(Old_youtube_url))
        {
            string resumable_session_url = null;
            yield return StartCoroutine(GetResumableSession(folder, title, message, media_size, media_type, (url) => resumable_session_url = url));

            if (string.IsNullOrEmpty(resumable_session_url))
            {
                callback(false);
                yield break;
            }

            Dictionary<string, string> headers = GetHeaderWithAccessToken(media_size, media_type);
            // WWW sends a POST when given a body, so this header makes the server treat the
            // request as the PUT that the resumable protocol expects.
            headers.Add("X-HTTP-Method-Override", "PUT");

            WWW web = new WWW(resumable_session_url, media, headers);

            yield return web;

            if (!string.IsNullOrEmpty(web.error))
            {
                callback(false);
                Debug.LogError(web.error);
                yield break;
            }

            // The STATUS header holds the status line, e.g. "HTTP/1.1 201 Created". A missing
            // header counts as failure.
            if (web.responseHeaders.ContainsKey("STATUS"))
            {
                if (web.responseHeaders["STATUS"].Contains("200") || web.responseHeaders["STATUS"].Contains("201"))
                {
                    JsonObject video_info = SimpleJson.DeserializeObject<JsonObject>(web.text);
                    yield return StartCoroutine(GetVideoStatus(video_info, callback, resumable_session_url, media_size));
                }
                else
                {
                    callback(false);
                }
            }
            else
            {
                callback(false);
                yield break;
            }
        }
        else
        {
            // Removing the watch-URL prefix leaves only the id that followed "v=".
            videoID = Old_youtube_url.Replace("https://www.youtube.com/watch?v=", string.Empty);
            callback(true);
            yield break;
        }
    }
    
    /// <summary>
    /// Posts the JSON metadata; the resumable session URL returns in the Location response header.
    /// On error, result receives an empty string, which UploadVideo treats as failure.
    /// </summary>
    private IEnumerator GetResumableSession(string folder, string title, string message, string media_size, string media_type, Action<string> result)
    {
        string resumable_session_url = string.Empty;
        
        string video_info_json = JsonVideoInfo(title, message);
        // Content-Length counts UTF-8 bytes, not characters; for example, "é" adds 2 to the
        // length.
        string content_length = Encoding.UTF8.GetByteCount(video_info_json).ToString();

        Dictionary<string, string> headers = GetHeaderWithAccessTokenMedia(content_length, media_size, media_type);
        UTF8Encoding encoding = new UTF8Encoding();

        string url = string.Format(ResourceManager.YOUTUBE_UPLOAD_URL + "?uploadType={0}&part={1}",
                                   ResourceManager.YOUTUBE_UPLOAD_TYPE, ResourceManager.YOUTUBE_UPLOAD_PART);

        WWW request = new WWW(url, encoding.GetBytes(video_info_json), headers);

        yield return request;

        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogError(request.error + request.text);
            GenericError(request.error);
        }
        else
        {
            resumable_session_url = request.responseHeaders["LOCATION"].ToString();
        }
        result(resumable_session_url);
    }
    
    /* YOUTUBE INFO*/
    
    private string JsonVideoInfo(string fileName, string message)
    {
        // Adds "status" beside "snippet" in the wrapper that JsonSnippet returns, giving
        // {"snippet":{...},"status":{...}}, with the video public, embeddable and under the
        // standard YouTube licence.
        JsonObject snippet = JsonSnippet(fileName, message);
        JsonObject status = new JsonObject();
        status.Add("privacyStatus", "public");
        status.Add("embeddable", true);
        status.Add("license", "youtube");
        snippet.Add("status", status);
        return snippet.ToString();
    }
    
    /// <summary>
    /// The fileName argument becomes the video title; callers pass the chosen title here. Returns
    /// the snippet already wrapped under a "snippet" key.
    /// </summary>
    private JsonObject JsonSnippet(string fileName, string message)
    {
        JsonObject snippet = new JsonObject();
        snippet.Add("title", fileName);
        snippet.Add("description", message);
        JsonArray tags = new JsonArray();
        tags.Add("Games");
        tags.Add("EvbeRex");
        snippet.Add("tags", tags);
        snippet.Add("categoryId", "22");
        
        JsonObject json = new JsonObject();
        json.Add("snippet", snippet);
        return json;
    }

    /// <summary>
    /// Only an uploadStatus of "uploaded" leads to the follow-up query; a missing status, a missing
    /// uploadStatus or any other value reports false.
    /// </summary>
    private IEnumerator GetVideoStatus(JsonObject video_info, System.Action<bool> callback, string resumable_session_url, string media_size)
    {
        if (video_info.ContainsKey("status"))
        {
            JsonObject status = (JsonObject)video_info["status"];
            if (status.ContainsKey("uploadStatus"))
            {
                if(status["uploadStatus"].ToString() == "uploaded")
                {
                    yield return StartCoroutine(CheckVideoStatus(callback, resumable_session_url, media_size));
                }
                else
                {
                    callback(false);
                    yield break;
                }
            }
            else
            {
                callback(false);
                yield break;
            }
        }
        else
        {
            callback(false);
            yield break;
        }
    }
    
    private IEnumerator CheckVideoStatus(System.Action<bool> callback, string resumable_session_url, string content_length)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("X-HTTP-Method-Override", "PUT");
        headers.Add("Authorization", " Bearer " + accessToken);
        headers.Add("Content-Length", "0");
        headers.Add("Content-Range", "bytes */" + content_length);

        WWW web = new WWW(resumable_session_url, null, headers);
        
        yield return web;
        
        if (!string.IsNullOrEmpty(web.error))
        {
            callback(false);
            yield break;
        }
        
        if (web.responseHeaders["STATUS"].Contains("200") || web.responseHeaders["STATUS"].Contains("201"))
        {
            JsonObject json = (JsonObject)SimpleJson.DeserializeObject(web.text);

            if (json.ContainsKey("id"))
            {
                VideoID = json["id"].ToString();
            }
            callback(true);
            yield break;
        }
        else if (web.responseHeaders["STATUS"].Contains("308"))
        {
            Notification.ShowMessage("Your youtube video is still being uploaded!");
        }
        callback(false);
    }
    /// <summary>
    /// Posts a fixed test activity restricted to the domain, using the bearer token. It logs the
    /// response on success and routes errors to GenericError.
    /// </summary>
    public IEnumerator PostWall()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("Authorization", " Bearer " + accessToken);

        JsonObject json = new JsonObject();

        JsonObject content = new JsonObject();
        content.Add("originalContent", "test " + ResourceManager.TWITTER_PROFILE);
        json.Add("object", content);

        JsonArray access = new JsonArray();
        JsonObject viewerType = new JsonObject();
        viewerType.Add("type", "domain");
        access.Add(viewerType);
        json.Add("access", access);
        json.Add("domainRestricted", true);

        

        UTF8Encoding encoding = new UTF8Encoding();

        WWW request = new WWW(ResourceManager.GOOGLE_POST_URL, encoding.GetBytes(json.ToString()), headers);

        yield return request;

        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogError(request.error + request.text);
            GenericError(request.error);
        }
        else
        {
            Debug.Log(request.text);
        }
    }
    /// <summary>
    /// Upload callback target. On true, it saves the video URL built from YOUTUBE_VIDEO_URL plus
    /// videoID through SaveRequest and announces success; on false, it reports a generic failure.
    /// </summary>
    public void VideoUploadNotificationMessages(bool callback)
    {
        if(callback)
        {
            string currentYoutubeURL = ResourceManager.YOUTUBE_VIDEO_URL + videoID;
            SaveRequest(currentYoutubeURL);

            Notification.ShowMessage("Your youtube video was successful created!");
        }
        else
        {
            GenericError("Upload video failed");
        }
    }

	#endregion
}
