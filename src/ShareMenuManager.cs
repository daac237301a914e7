/*
 * Drives the share hub: an overlay whose buttons open the video, screenshot and game-log submenus,
 * plus a back button that closes everything. openShareOverlay blocks player input and the party
 * shortcut, enables the Internet, Facebook, Google and Twitter managers and shows the background.
 * closeShareOverlay undoes each of these steps. Submenus return here through OpenMenuPanel, and
 * the hub's enabled flag follows whether the menu itself is in front.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareMenuManager : MonoBehaviour
{
    public GameObject shareMenuPanel;
    public GameObject shareBgPanel;
    public Button videoClipMenuButton;
    public Button screenshotMenuButton;
    public Button broadcastMenuButton;
    public Button gameLogMenuButton;
    public Button backShareMenuButton;
    private InternetManager internet;
    private FacebookManager facebook;
    private GoogleManager google;
    private UTwitter.TwitterManager twitter;
    private ShortCutsManager shortCutsManager;
    private InputManager input;
    private GameLogMenuManager gamelogMenu;
    private ScreenshotMenuManager screenshotMenu;
    private VideoMenuManager videoMenu;
    private static ShareMenuManager shareMenuManager;

    /// <summary>
    /// Cached singleton lookup. Logs an error and returns null when the scene has none.
    /// </summary>
    public static ShareMenuManager Instance() 
    {
        if (!shareMenuManager)
        {
            shareMenuManager = FindObjectOfType(typeof (ShareMenuManager)) as ShareMenuManager;
            if (!shareMenuManager)
            {
                Debug.LogError("There needs to be one active ShareMenuManager on a GameObject in your scene.");
            }
        }

        return shareMenuManager;
    }

    /// <summary>
    /// Each RemoveAllListeners call comes before AddListener, so the handler set here is the only
    /// runtime listener on that button. The submenu and service singletons are resolved here, so
    /// they must already be in the scene.
    /// </summary>
    public void Awake() 
    {
        videoClipMenuButton.onClick.RemoveAllListeners();
        videoClipMenuButton.onClick.AddListener(UploadVideoMenuClick);
        videoMenu = VideoMenuManager.Instance();

        screenshotMenuButton.onClick.RemoveAllListeners();
        screenshotMenuButton.onClick.AddListener(UploadScreenshotMenuClick);
        screenshotMenu = ScreenshotMenuManager.Instance();

        broadcastMenuButton.onClick.RemoveAllListeners();
        broadcastMenuButton.onClick.AddListener(BroadcastMenuClick);

        gameLogMenuButton.onClick.RemoveAllListeners();
        gameLogMenuButton.onClick.AddListener(UploadGameLogMenuClick);
        gamelogMenu = GameLogMenuManager.Instance();

        internet = InternetManager.Instance();
        facebook = FacebookManager.Instance();
        twitter = UTwitter.TwitterManager.Instance();
        google = GoogleManager.Instance();
        shortCutsManager = ShortCutsManager.Instance();
        input = InputManager.GetInstance();
    }

    /// <summary>
    /// Back is rebound on each enable because DisableBackBt may have removed its listener.
    /// </summary>
    public void OnEnable()
    {
        backShareMenuButton.onClick.RemoveAllListeners();
        backShareMenuButton.onClick.AddListener(BackClick);
    }

    public void DisableBackBt()
    {
        backShareMenuButton.onClick.RemoveAllListeners();
    }

    #region From outside
    public void openShareOverlay()
    {
        // input is null when InputManager.GetInstance finds none; player input handling is then
        // skipped.
        if(input != null)
        {
            input.DisablePlayerInput();
            input.DisableOWCharacterUIManager();
        }

        shortCutsManager.DisablePartyShortCut = true;

        //Internet
        internet.Enable();
        facebook.Enable();
        google.Enable();
        twitter.Enable();

        shareBgPanel.SetActive(true);
        // The hub is enabled only when no submenu is active, so reopening the overlay leaves a
        // submenu that was still open in front.
        if(!gamelogMenu.isActiveAndEnabled && !videoMenu.isActiveAndEnabled && !screenshotMenu.isActiveAndEnabled)
        {
            shareMenuManager.enabled = true;
        }
    }

    public void closeShareOverlay()
    {
        if(input != null)
        {
            input.EnablePlayerInput();
            input.EnableOWCharacterUIManager();
        }

        shortCutsManager.DisablePartyShortCut = false;

        //Internet
        internet.Disable();
        facebook.Disable();
        twitter.Disable();
        google.Disable();

        shareBgPanel.SetActive(false);
        if(shareMenuManager.isActiveAndEnabled)
        {
            shareMenuManager.enabled = false;
        }
    }

    /// <summary>
    /// Called by a submenu's BackClick after that submenu has hidden itself.
    /// </summary>
    public void OpenMenuPanel()
    {
        shareMenuPanel.SetActive(true);
        shareMenuManager.enabled = true;
    }
    #endregion

    void CloseMenuPanel()
    {
        shareMenuPanel.SetActive(false);
        shareMenuManager.enabled = false;
    }

    void BackClick()
    {
        closeShareOverlay();
    }

    /// <summary>
    /// Each submenu click hides the hub panel first, then calls the submenu's Enable, which turns
    /// its component on and shows its list.
    /// </summary>
    void UploadVideoMenuClick()
    {
        CloseMenuPanel();
        videoMenu.Enable();
    }

    void UploadScreenshotMenuClick()
    {
        CloseMenuPanel();
        screenshotMenu.Enable();
    }

    /// <summary>
    /// Broadcast has no submenu and only shows a notification.
    /// </summary>
    void BroadcastMenuClick()
    {
        NotificationManager notification = NotificationManager.Instance();
        notification.ShowMessage("Broadcast is currrently not supported");
    }

    void UploadGameLogMenuClick()
    {
        CloseMenuPanel();
        gamelogMenu.Enable();
    }
}
