/*
 * Lists the PNG screenshots in the screen folder under Application.dataPath as a scrollable share
 * menu, and posts a chosen one to Facebook or Twitter. Awake takes a sorted snapshot of the files
 * and passes it to LoadContents. OnEnable and every Update rescan the folder and reload only when
 * NeedToReload reports a change. A click stores the chosen file name in currentFileName through
 * the base ShareDialogBox, then opens the share modal, whose Share action reaches ShareFb and
 * ShareTw.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UTwitter;
using Utils = UM.Utils;

public partial class ScreenshotMenuManager : ShareScrollListFilesManager
{
    private FacebookManager facebookConnector;
    private TwitterManager twitterConnector;
    private static ScreenshotMenuManager screenshotMenuManager;
    private List<ScrollListItem> itemListScreen;
    private List<ScrollListItem> lastListScreen;
    public GameObject ScrollViewScreenshots;

    /// <summary>
    /// Caches the scene's instance on first use. Unity's overloaded bool test treats a destroyed
    /// object as missing, so a destroyed instance is looked up again. Returns null when the scene
    /// has none.
    /// </summary>
    public static ScreenshotMenuManager Instance()
    {
        if (!screenshotMenuManager)
        {
            screenshotMenuManager =
                FindObjectOfType(typeof (ScreenshotMenuManager)) as ScreenshotMenuManager;
        }

        return screenshotMenuManager;
    }

    /// <summary>
    /// Turning the component on lets Update run again, and when the GameObject is active it also
    /// fires OnEnable, which rescans and fills the list.
    /// </summary>
    public override void Enable()
    {
        screenshotMenuManager.enabled = true;
        ScrollViewScreenshots.SetActive(true);
        base.Enable();
    }

    public override void Disable()
    {
        ScrollViewScreenshots.SetActive(false);
        screenshotMenuManager.enabled = false;
        base.Disable();
    }

    /// <summary>
    /// The lists are created only when the folder exists. Otherwise itemListScreen stays null, and
    /// PopulateList falls back to an empty list.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        twitterConnector = TwitterManager.Instance();
        facebookConnector = FacebookManager.Instance();
        if (Directory.Exists(Application.dataPath + RM.ResourceManager.SCREEN_FOLDER))
        {
            orderedFiles = SearchFiles();
            itemListScreen = new List<ScrollListItem>();
            lastListScreen = new List<ScrollListItem>();
            LoadContents(orderedFiles);
        }
    }

    protected override string getTitle()
    {
        return RM.ResourceManager.SUBMENU_SCREEN_TITLE;
    }

    protected override List<ScrollListItem> getItemList()
    {
        return itemListScreen;
    }

    protected override List<ScrollListItem> getLastList()
    {
        return lastListScreen;
    }

    protected override void setLastList(List<ScrollListItem> LastList)
    {
        lastListScreen = LastList;
    }

    public override void OnEnable()
    {
        //populate the content panel during run regarding of the persistent data path folder information
        Reloading();
        base.OnEnable();
    }

    /// <summary>
    /// Reads the folder every frame. The buttons are rebuilt only when ReloadContents finds a
    /// difference.
    /// </summary>
    public void Update()
    {
        Reloading();
    }

    private void Reloading()
    {
        if (Directory.Exists(Application.dataPath + RM.ResourceManager.SCREEN_FOLDER))
        {
            notification.loading.loading = true;
            ReloadContents();
            notification.loading.loading = false;
        }
    }

    /// <summary>
    /// Sorted newest first by creation time. The sort is deferred: each enumeration, Count or
    /// ElementAt re-sorts the captured array but never re-reads the directory. ShareDialogBox maps
    /// a button's index to ElementAt(i), so this order has to match the item order.
    /// </summary>
    private IOrderedEnumerable<FileInfo> SearchFiles()
    {
        FileInfo[] Files = null;
        var dir = new DirectoryInfo(Application.dataPath + RM.ResourceManager.SCREEN_FOLDER);
        Files = dir.GetFiles("*.png");

        var filelist = Files.OrderByDescending(f => f.CreationTime);

        return filelist;
    }

    private void ReloadContents()
    {
        var currentOrderedFiles = SearchFiles();

        if (NeedToReload(currentOrderedFiles))
        {
            notification.loading.loading = true;
            // Swaps in the new snapshot before LoadContents, so the files and the rebuilt buttons
            // come from the same scan.
            orderedFiles = currentOrderedFiles;
            LoadContents(orderedFiles);
            PopulateList();
            notification.loading.loading = false;
        }
    }

    protected override void ShowNoContentAvailableMessage()
    {
        notification.ShowMessage("You currently don't have any screenshots to share.");
    }

    protected override void ShareDialogBox(ScrollListItem item)
    {
        // Runs first so that currentFileName is set before the modal's Share action can reach
        // ShareFb or ShareTw.
        base.ShareDialogBox(item);
        var texScreenshot = item.icon;
        var description = item.description;
        UnityEngine.Events.UnityAction ShareAction = () => { Share(); };
        var script = gameObject.GetComponent<ScreenshotMenuManager>();
        // Cancel calls Enable, which brings back the scroll view and select panel that the base
        // dialog step hid. The icon texture is shown as the preview.
        shareModalPanel.Choice(
            "Post to wall",
            description,
            "Share",
            ShareAction,
            Cancel,
            script, null, texScreenshot);
    }

    //FACEBOOK
    public override void ShareFb(string message, string title = null)
    {
        var typeMedia = "/photos";
        string contentType = "image/png";
        // title is ignored here. The lambda reads currentFileName when it runs after login, not
        // when ShareFb is called.
        System.Action UploadAction = () =>
            facebookConnector.PublishMediaObjectWall(typeMedia, RM.ResourceManager.SCREEN_FOLDER,
                currentFileName, contentType, message);
        facebookConnector.ExecuteActionAfterLogin(UploadAction);
    }

    //TWITTER
    public override void ShareTw(string description, string title = null)
    {
        System.Action uploadAction = () =>
        {
            // The path is dataPath, SCREEN_FOLDER and the file name joined by plain concatenation.
            // TWITTER_PROFILE is appended to the tweet text.
            var file = Application.dataPath + RM.ResourceManager.SCREEN_FOLDER + currentFileName;
            StartCoroutine(twitterConnector.PostTweet(twitterConnector.AccessTokenResponse,
                twitterConnector.OnPostTweet,
                description + RM.ResourceManager.TWITTER_PROFILE,
                file));
        };
        twitterConnector.ExecuteActionAfterLogin(uploadAction);
    }
}
