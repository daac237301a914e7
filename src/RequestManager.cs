/*
 * Keeps in-memory share requests keyed by social network name and sends them to the server.
 * CreateTempRequest first creates or updates the user through UserManager, keeps the user ID in
 * PlayerPrefs and only then adds the request to currentRequests, so the list fills asynchronously.
 * SaveRequest and PreviewRequest later find the request by network name, a lookup that also
 * attaches the current video URL if one exists, and then post it. DeleteRequestSocialNetwork
 * removes a request whose story or file ID matches.
 */
using Facebook;
using RM;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RequestManager : BaseDbManager
{
    /// <summary>
    /// Cached by Instance(). Unity's null check also treats a destroyed instance as missing, which
    /// starts a new scene search, and Instance() returns null when none is found.
    /// </summary>
    private static RequestManager Manager;
    public List<Request> currentRequests { get; set; }
    public RequestManager() { }
    public static RequestManager Instance()
    {
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(RequestManager)) as RequestManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active RequestManager script on a GameObject in your scene.");
            }
        }

        return Manager;
    }

    public override void Awake()
    {
        base.Awake();
        // The list is created only here, so requests cannot be added or looked up before Awake has
        // run.
        currentRequests = new List<Request>();
    }

    /// <summary>
    /// Returns at once. The request joins currentRequests only when the user coroutine calls back,
    /// so SaveRequest or PreviewRequest cannot find it until then.
    /// </summary>
    public void CreateTempRequest(string SocialNetwork, string description = null)
    {
        Request currentRequest = new Request();
        UserManager userManager = UserManager.Instance();

        StartCoroutine(userManager.CreateOrUpdateUser(
            delegate (int idUserRet)
            {
                // -1 means the user could not be created or found. A user ID stored earlier stays
                // in PlayerPrefs and is still used below.
                if (idUserRet != -1)
                {
                    PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_USER_ID, idUserRet.ToString());
                    Debug.Log("User saved in the database with id: " + idUserRet);
                }
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_USER_ID)))
                {
                    int idUser = Convert.ToInt32(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_USER_ID));

                    currentRequest.UserID = idUser;
                    
                    currentRequest.DeviceUI = SystemInfo.deviceUniqueIdentifier;
                    currentRequest.SocialNetwork = SocialNetwork;

                    // A null or empty description leaves the field null rather than storing an
                    // empty string.
                    if (!string.IsNullOrEmpty(description))
                    {
                        currentRequest.Description = description;
                    }

                    currentRequests.Add(currentRequest);
                }
                else
                {
                    Debug.LogError("Failed to create request - empty user id");
                }
            }
        ));

    }

    /// <summary>
    /// Passes the new request ID to the id callback. It passes -1 when offline, when no request
    /// exists for the network, when no user ID is known, or when both StoryID and FileID are 0.
    /// Zero in either parameter means absent.
    /// </summary>
    public IEnumerator SaveRequest(String socialNetwork, Action<int> id, int StoryID = 0, int FileID = 0, String linkPost = null)
    {
        if (internetConnection.isInternetAvailable)
        {
            String UserIDPlayerPrefs = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_USER_ID);
            Request currentRequest = GetRequestBySocialNetwork(socialNetwork);

            if (currentRequest != null && (!string.IsNullOrEmpty(UserIDPlayerPrefs) || currentRequest.UserID != 0))
            {
                if (StoryID == 0 && FileID == 0)
                {
                    Debug.LogError("Could not save request. Empty StoryID or FileID");
                    id(-1);
                    yield break;
                }
                
                // The story takes precedence. For example, StoryID 5 with FileID 9 sets only
                // StoryID to 5 and leaves FileID as it was.
                if (StoryID != 0)
                {
                    currentRequest.StoryID = StoryID;
                }
                else if(FileID != 0)
                {
                    currentRequest.FileID = FileID;
                }
                Debug.Log(currentRequest.toJson());
                yield return StartCoroutine(SaveObjectAndFindIDInt("request", currentRequest.toJson(), ResourceManager.REQUEST_CREATE_URL, id));
            }
            else
            {
                Debug.LogError("Could not save request. Empty UserID");
                id(-1);
                yield break;
            }
        }
        else
        {
            Debug.LogError("No internet");
            id(-1);
            yield break;
        }
    }
    
    /// <summary>
    /// Returns the first request whose network name contains the given text, so a partial name
    /// matches. For example, "Net" finds a request stored as "SocialNet". A match also runs
    /// SetURLPost on that request.
    /// </summary>
    public Request GetRequestBySocialNetwork(string socialNetwork)
    {
        foreach (Request req in currentRequests)
        {
            if (req.SocialNetwork.Contains(socialNetwork))
            {
                SetURLPost(req);
                return req;
            }
        }
        return null;
    }

    /// <summary>
    /// Overwrites request.URL only when GoogleManager holds a video ID. Otherwise any URL set
    /// earlier, such as one from PreviewRequest, is kept.
    /// </summary>
    private Request SetURLPost(Request request)
    {
        GoogleManager googleManager = GoogleManager.Instance();
        string videoID = googleManager.VideoID;
        if (!string.IsNullOrEmpty(videoID))
        {
            request.URL = ResourceManager.YOUTUBE_VIDEO_URL + videoID;
        }
        return request;
    }

    /// <summary>
    /// Delete the request from the currentRequests list
    /// </summary>
    /// <param name="socialNetwork">The name of the social network of the post</param>
    /// <param name="storyID">The id of the gamelog</param>
    /// <param name="fileID">The id of the file, if it is an image or video</param>
    public void DeleteRequestSocialNetwork(string socialNetwork, int? storyID, int? fileID)
    {
        GoogleManager googleManager = GoogleManager.Instance();

        // Unlike the lookup, this compares network names exactly. Removing inside the foreach
        // works only because each removal is followed by break, which leaves the loop before the
        // enumerator advances.
        foreach (Request req in currentRequests)
        {
            if(req.SocialNetwork == socialNetwork)
            {
                if (storyID != null && req.StoryID == storyID)
                {
                    currentRequests.Remove(req);
                    break;
                }
                else if (fileID != null && req.FileID == fileID)
                {
                    Debug.Log("Aqui");
                    currentRequests.Remove(req);
                    // Clearing the video ID stops SetURLPost from attaching this video's URL to
                    // later requests.
                    googleManager.VideoID = null;
                    break;
                }
                else if (storyID == null && fileID == null)
                {
                    Debug.LogError("StoryID and FileID are both empty");
                    break;
                }
            }
        }
    }


    #region PreviewIframe
    /// <summary>
    /// Posts the request together with a story or file to a duplicate-request endpoint and reports
    /// the server's true or false result. It reports null when no user ID is stored, when offline,
    /// when no request exists for the network, when the download fails, or when the server returns
    /// an error. On success with a non-empty url, that URL is stored on the request.
    /// </summary>
    public IEnumerator PreviewRequest(String socialNetwork, String objToSend, String typeRequest, Action<bool?> ret)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_USER_ID)))
        {
            Request previewRequest = GetRequestBySocialNetwork(socialNetwork);
            string request = previewRequest != null ? previewRequest.toJson() : null;
            if (internetConnection.isInternetAvailable && request != null)
            {
                WWWForm form = new WWWForm();
                form.AddField("request", request);

                string requestURL = string.Empty;

                // Adds the story or file fields and chooses the endpoint. requestURL starts empty
                // and is always replaced, since the switch has a default case.
                AddFormDataAndRequestURLByRequestType(ref form, ref requestURL, typeRequest, objToSend);

                WWW downloader = new WWW(requestURL, form.data);
                yield return downloader;

                if (!string.IsNullOrEmpty(downloader.error))
                {
                    Debug.Log(downloader.error + downloader.text);
                    ret(null);
                    yield break;
                }

                Dictionary<string, object> jsonUpdateResult = SimpleJson.DeserializeObject<Dictionary<string, object>>(downloader.text);

                if (jsonUpdateResult.ContainsKey("result"))
                {
                    bool result = Convert.ToBoolean(jsonUpdateResult["result"]);

                    if (result && jsonUpdateResult.ContainsKey("url") && !string.IsNullOrEmpty(jsonUpdateResult["url"].ToString()))
                    {
                        string requestURLJson = jsonUpdateResult["url"].ToString();
                        // The lookup runs again, so SetURLPost may first set the video URL, which
                        // the server's URL then replaces.
                        Request currentRequest = GetRequestBySocialNetwork(socialNetwork);
                        currentRequest.URL = requestURLJson;
                    }

                    ret(result);
                    yield break;
                }
                else if (jsonUpdateResult.ContainsKey("error"))
                {
                    Debug.Log(jsonUpdateResult["error"]);
                    ret(null);
                    yield break;
                }
            }
            else
            {
                Debug.LogError("No internet");
                ret(null);
                yield break;
            }
        }
        else
        {
            ret(null);
            yield break;
        }

    }

    /// <summary>
    /// "Video" and "Image" send objToSend as the file field to the file endpoint. Every other type,
    /// including null, sends it as the story field to the story endpoint.
    /// </summary>
    private void AddFormDataAndRequestURLByRequestType(ref WWWForm form, ref string requestURL, string typeRequest, string objToSend)
    {
        switch (typeRequest)
        {
            case "Video":
            case "Image":
                form.AddField("file", objToSend);
                form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

                requestURL = ResourceManager.DUPLICATE_REQUEST_FILE_URL;
                break;

            default:
                form.AddField("story", objToSend);
                form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

                requestURL = ResourceManager.DUPLICATE_REQUEST_STORY_URL;
                break;

        }
    }
    #endregion
}
