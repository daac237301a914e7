/*
 * Lists the MP4 clips in the video folder under Application.dataPath and shares a chosen one to
 * Facebook, to YouTube, or to Twitter through a YouTube upload. Like the screenshot menu, it
 * rescans on OnEnable and in every Update and reloads only when NeedToReload reports a change. It
 * shows a warning whenever the last build had preview errors. ShareDialogBox keeps its
 * modal-opening call in LastShareAction, so the Twitter confirmation's Cancel can reopen the
 * dialog with the typed text. Share handles YouTube itself and leaves Facebook and Twitter to the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Utils = UM.Utils;
using UTwitter;
using UnityEngine.Events;

public partial class VideoMenuManager : ShareScrollListFilesManager
{
    private FacebookManager facebookConnector;
    private GoogleManager googleConnector;
    private TwitterManager twitterConnector;
    private GenericModalPanelManager genericModalPanel;
    private static VideoMenuManager videoMenuManager;
    private List<ScrollListItem> itemListVideos;
    private List<ScrollListItem> lastListVideos;
    public GameObject ScrollViewVideos;
    private UnityAction<string> LastShareAction;

    public static VideoMenuManager Instance()
    {
        if (!videoMenuManager)
        {
            videoMenuManager =
                FindObjectOfType(typeof (VideoMenuManager)) as VideoMenuManager;
        }

        return videoMenuManager;
    }

    public override void OnEnable()
    {
        //populate the content panel during run reguarding of the persistent data path folder information
        Reloading();
        base.OnEnable();
    }

    public override void Enable()
    {
        videoMenuManager.enabled = true;
        ScrollViewVideos.SetActive(true);
        base.Enable();
    }

    private void Reloading()
    {
        if (Directory.Exists(Application.dataPath + RM.ResourceManager.VIDEO_FOLDER))
        {
            CheckIfReloadIsNeeded();
            // While errors stays true, NeedToReload keeps returning true, so each frame rebuilds
            // the list and shows this warning again.
            if (errors)
            {
                ShowErrorMessagePreviewing();
            }
        }
    }

    public override void Disable()
    {
        ScrollViewVideos.SetActive(false);
        videoMenuManager.enabled = false;
        base.Disable();
    }

    public override void Awake()
    {
        base.Awake();
        facebookConnector = FindObjectOfType(typeof (FacebookManager)) as FacebookManager;
        googleConnector = FindObjectOfType(typeof (GoogleManager)) as GoogleManager;
        twitterConnector = FindObjectOfType(typeof (TwitterManager)) as TwitterManager;
        genericModalPanel = GenericModalPanelManager.Instance();
        // The lists exist only when the video folder does. Otherwise PopulateList treats the null
        // list as empty.
        if (Directory.Exists(Application.dataPath + RM.ResourceManager.VIDEO_FOLDER))
        {
            orderedFiles = SearchFiles();
            itemListVideos = new List<ScrollListItem>();
            lastListVideos = new List<ScrollListItem>();
            LoadContents(orderedFiles);
        }
    }

    protected override string getTitle()
    {
        return RM.ResourceManager.SUBMENU_VIDEOCLIP_TITLE;
    }

    protected override List<ScrollListItem> getItemList()
    {
        return itemListVideos;
    }

    protected override List<ScrollListItem> getLastList()
    {
        return lastListVideos;
    }

    protected override void setLastList(List<ScrollListItem> LastList)
    {
        lastListVideos = LastList;
    }

    public void Update()
    {
        Reloading();
    }

    /// <summary>
    /// The same deferred, newest-first snapshot as the screenshot menu. ShareDialogBox indexes into
    /// this order.
    /// </summary>
    private IOrderedEnumerable<FileInfo> SearchFiles()
    {
        FileInfo[] Files = null;
        var dir = new DirectoryInfo(Application.dataPath + RM.ResourceManager.VIDEO_FOLDER);
        Files = dir.GetFiles("*.mp4");

        var filelist = Files.OrderByDescending(f => f.CreationTime);
        return filelist;
    }

    private void CheckIfReloadIsNeeded()
    {
        var currentOrderedFiles = SearchFiles();

        if (NeedToReload(currentOrderedFiles))
        {
            notification.loading.loading = true;
            orderedFiles = currentOrderedFiles;
            LoadContents(orderedFiles);
            PopulateList();
            notification.loading.loading = false;
        }
    }

    protected override void ShowNoContentAvailableMessage()
    {
        notification.ShowMessage("You currently don't have any videos to share.");
    }

    private void ShowErrorMessagePreviewing()
    {
        notification.ShowMessage("An error occurred while trying to show the video preview of some files. Reloading...");
    }

    protected override void ShareDialogBox(ScrollListItem item)
    {
        base.ShareDialogBox(item);
        var texVideo = item.icon;
        // The description must contain at least one '\n'. The text before it becomes the modal
        // heading and the second line becomes the date; without one, results[1] throws.
        string[] results = item.description.Split('\n');
        var descriptionVideo = results[0];
        var descriptionDate = results[1];
        var script = gameObject.GetComponent<VideoMenuManager>();
        UnityEngine.Events.UnityAction ShareAction = () => { Share(); };
        // Takes the message to prefill, so the Twitter Cancel path can reopen this same modal with
        // the text that was typed.
        LastShareAction = (message) => { shareModalPanel.Choice(
            "Post to wall",
            descriptionVideo,
            "Share",
            ShareAction,
            Cancel,
            script, message, texVideo, descriptionDate);};

        LastShareAction(null);
    }

    protected override void Share(string message=null, string title=null)
    {
        // The title always comes from the modal's title field and replaces any title argument.
        title = shareModalPanel.TitleEditField.text;
        // YouTube is uploaded here only when Twitter is not selected. With Twitter selected,
        // ShareTw uploads the video to YouTube instead, so a single upload serves both.
        if(shareModalPanel.ytButton.IsInteractable() && !shareModalPanel.twButton.IsInteractable())
        {
            Enable();
            string message_yt = AddGameInfoVideo(shareModalPanel.message.text);
            if(!string.IsNullOrEmpty(title))
            {
                ShareYt(message_yt, title);
            }
            else
            {
                ShareYt(message_yt);
            }
        }
        // Still runs afterwards, sending Facebook and Twitter the same title.
        base.Share(message, title);
    }

    //FACEBOOK
    public override void ShareFb(string message, string title = null)
    {
        var typeMedia = "/videos";
        string contentType = "video/mp4";
        System.Action UploadAction = () =>
            facebookConnector.PublishMediaObjectWall(typeMedia, RM.ResourceManager.VIDEO_FOLDER, currentFileName,
                contentType, message, title);
        facebookConnector.ExecuteActionAfterLogin(UploadAction);
    }

    //TWITTER
    public override void ShareTw(string message_tw, string title = null)
    {
        VideoMenuManager videoScript = gameObject.GetComponent<VideoMenuManager>();
        // Stops Update from rebuilding the list while the confirmation is open. PostYoutubeLinkTw
        // turns the component on again.
        videoScript.enabled = false;
        string message_youtube = AddGameInfoVideo(message_tw);
        // Asks first unless Utils.GetBool for TWITTER_PERMISSION_YOUTUBE is true. message_tw goes
        // to Twitter unchanged, and message_youtube adds the game info for the video description.
        if(!Utils.GetBool(RM.ResourceManager.TWITTER_PERMISSION_YOUTUBE))
        {
            UnityEngine.Events.UnityAction OkAction = () =>
            {
                PostYoutubeLinkTw(message_tw, message_youtube, title);
            };
            // Saved now so that Cancel can restore the typed text in the reopened modal.
            var messageTemp = shareModalPanel.message.text;
            UnityEngine.Events.UnityAction CancelAction = () =>
            {
                LastShareAction.Invoke(messageTemp);
            };
            genericModalPanel.Choice("Twitter Upload Videos", "Do you want to upload this video to your youtube account and share the link to twitter?", OkAction, CancelAction);
        }
        else
        {
            PostYoutubeLinkTw(message_tw, message_youtube, title);
        }
    }

    private void PostYoutubeLinkTw(string message, string message_youtube, string title = null)
    {
        VideoMenuManager videoScript = gameObject.GetComponent<VideoMenuManager>();
        videoScript.enabled = true;
        // The upload waits for Google login. Its bool result is passed, with the plain Twitter
        // message, to ShareTwitterYoutubeLink.
        System.Action uploadAction = () =>
            StartCoroutine(googleConnector.UploadVideo(RM.ResourceManager.VIDEO_FOLDER,
                currentFileName, message_youtube,
                (bool callback) =>
                {
                    twitterConnector.ShareTwitterYoutubeLink(message, callback);
                }, title, "Twitter video"));
        googleConnector.ExecuteActionAfterLogin(uploadAction);
    }

    /// <summary>
    /// For example, "Nice run" gives "Nice run " followed by GOOGLE_GAME_INFO, and a null or empty
    /// message gives GOOGLE_GAME_INFO alone.
    /// </summary>
    private string AddGameInfoVideo(string message)
    {
        if (!string.IsNullOrEmpty(message))
        {
            return message + " " + RM.ResourceManager.GOOGLE_GAME_INFO;
        }
        return RM.ResourceManager.GOOGLE_GAME_INFO;
    }

    //YOUTUBE
    private void ShareYt(string message, string title = null)
    {
        // The same upload as the Twitter path, except that the result goes to
        // VideoUploadNotificationMessages and null replaces the "Twitter video" argument.
        System.Action uploadAction = () =>
            StartCoroutine(googleConnector.UploadVideo(RM.ResourceManager.VIDEO_FOLDER,
                currentFileName, message, (bool callback) =>
                {
                    googleConnector.VideoUploadNotificationMessages(callback);
                }, title, null));
        googleConnector.ExecuteActionAfterLogin(uploadAction);
    }
}
