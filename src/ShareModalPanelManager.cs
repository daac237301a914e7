/*
 * Runs the share dialog used for screenshots, videos and game-log stories. The caller passes
 * texts, callbacks and its own component. Choice resets the common controls, then branches on the
 * component's type to lay out a video, image or story preview. The network buttons act as on/off
 * selectors: Awake adds a click trigger to each that flips its interactable flag, and the share
 * callback reads those flags to decide where to post. Closing through the share button is refused
 * while no network is selected, but cancel always closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using UM;
using RM;

/**
 * Create a Modal Panel that a screen can call it passing as parameter a title, description, success function and cancel Function!
 **/
public class ShareModalPanelManager : MonoBehaviour
{

    public Text title;                         // Title of Panel
    public Text description;                   // Description text
    public InputField TitleEditField;
    public Button editButton;
    public Image iconImage;
    public InputField message;                 // Input text to write a message
    public Button yesButton;                   // Button of panel
    public Button noButton;                    // Button of panel
    public Button cancelButton;                // Button of panel
    public Button fbButton;
    public Button twButton;
    public Button ytButton;
    public Button googleButton;
    public GameObject dialoglPanelObject;     // Modal panel

    /// <summary>
    /// Cached instance found on the first Instance call; closePanel reads the network buttons and
    /// the panel object through it.
    /// </summary>
    private static ShareModalPanelManager shareModalPanelManager;
    private NotificationManager notification;

    /// <summary>
    /// This function makes this object the only instance.
    /// </summary>
    /// <returns>Return a reference to this object</returns>
    public static ShareModalPanelManager Instance()
    {
        //If Manager doesn't reference this instance
        if (!shareModalPanelManager)
        {
            shareModalPanelManager = FindObjectOfType(typeof(ShareModalPanelManager)) as ShareModalPanelManager;
            if (!shareModalPanelManager)
            {
                Debug.LogError("There needs to be one active SocialModalPanelManager on a GameObject in your scene.");
            }
        }
        return shareModalPanelManager;
    }
    /// <summary>
    /// Event when you click choose the button will change the state: interactable = true or faults
    /// </summary>
    public void Awake()
    {
        // The trigger flips the flag on every click, selected or not, so clicking a greyed network
        // button selects it again.
        UnityAction EventTw = delegate { DisableOrEnableButton(twButton); };
        UM.Utils.AddEventTrigger(EventTw, EventTriggerType.PointerClick, twButton);
        UnityAction EventFb = delegate { DisableOrEnableButton(fbButton); };
        UM.Utils.AddEventTrigger(EventFb, EventTriggerType.PointerClick, fbButton);
        UnityAction EventYT = delegate { DisableOrEnableButton(ytButton); };
        UM.Utils.AddEventTrigger(EventYT, EventTriggerType.PointerClick, ytButton);
        UnityAction EventGoogle = delegate { DisableOrEnableButton(googleButton); };
        UM.Utils.AddEventTrigger(EventGoogle, EventTriggerType.PointerClick, googleButton);
        this.notification = NotificationManager.Instance();

    }
    /// <summary>
    /// Create a choice panel to check what social network you want to share your screenshot/gesture/gamelog
    /// </summary>
    /// <param name="title">Screenshot Title/Gesture Title=file.description/GameLog Title=selectedGameLog.description</param>
    /// <param name="description_text">Screnshot: filename+filedate</param>
    /// <param name="YesBtText">Text for Yes Button (default = share)</param>
    /// <param name="yesEvent">pass the function you want execut when finish the click</param>
    /// <param name="cancelEvent">Normally call the function closePanel (each definition)</param>
    /// <param name="component">Each definition in this case if is VideoMenuManager, ScreenshotMenuManager, GameLogMenuManager</param>
    /// <param name="messageText">default is null because it only necessary in facebook</param>
    /// <param name="imageTex">Texture2D image with the image we will show</param>
    /// <param name="description_filedate">Description with filename and filedate </param>
    public void Choice(string title, string description_text, string YesBtText, UnityAction yesEvent, UnityAction cancelEvent, MonoBehaviour component,
        string messageText = null, Texture2D imageTex = null, string description_filedate = null)
    {
        ShareMenuManager shareManager = ShareMenuManager.Instance();
        shareManager.DisableBackBt();
        dialoglPanelObject.SetActive(true);
        //Print google like an disable becaulse gamelog not support this one.
        googleButton.interactable = false;
        fbButton.interactable = false;
        twButton.interactable = false;
        ytButton.interactable = false;
        yesButton.onClick.RemoveAllListeners();
        UnityAction shareCloseAction = delegate { closePanel(true); };
        // This close handler is added before yesEvent, so the selection is checked before the
        // caller's share action runs.
        yesButton.onClick.AddListener(shareCloseAction);
        yesButton.onClick.AddListener(yesEvent);
        // The first Text under the yes button receives the caller's label, for example "Share"
        // from the game-log dialog.
        yesButton.GetComponentInChildren<Text>().text = YesBtText;
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(cancelEvent);
        UnityAction cancelCloseAction = delegate { closePanel(false); };
        cancelButton.onClick.AddListener(cancelCloseAction);
        this.title.text = title;
        editButton.onClick.RemoveAllListeners();
        // Listeners are cleared first so repeated Choice calls do not stack several edit toggles
        // on one click.
        editButton.onClick.AddListener(DisableOrEnableEditVideoInputField);

        description.gameObject.SetActive(true);
        // Both a null and an empty messageText give an empty message field instead of keeping the
        // previous dialog's text.
        if (string.IsNullOrEmpty(messageText))
        {
            message.text = string.Empty;
        }
        else
        {
            message.text = messageText;
        }
        message.gameObject.SetActive(true);
        message.interactable = true;
        fbButton.gameObject.SetActive(true);
        twButton.gameObject.SetActive(true);
        yesButton.gameObject.SetActive(true);
        noButton.gameObject.SetActive(false);
        // Google is always hidden here, and no branch below shows it again.
        googleButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(true);

        // Exactly one layout branch runs. A component of any other type gets only the common setup
        // above, and the title field and the YouTube and edit buttons keep whatever visibility
        // they had before.
        if (component is VideoMenuManager)
        {
            ChoiceVideo(description_text, description_filedate, imageTex);
        }
        else if (component is ScreenshotMenuManager)
        {
            ChoiceImage(description_text, description_filedate, imageTex);
        }
        else if (component is GameLogMenuManager)
        {
            ChoiceStory(description_text);
        }

    }
    private void ChoiceStory(string description_text)
    {
        // Stories replace the message placeholder with the optional-story hint and show no preview
        // image.
        this.message.placeholder.GetComponent<Text>().text = ResourceManager.OPTIONAL_STORY_PLACE_HOLDER_TEXT;
        this.iconImage.gameObject.SetActive(false);
        this.description.alignment = TextAnchor.MiddleLeft;
        this.description.text = description_text;
        // Hides the video-only title field and the YouTube and edit buttons, so a story shows text
        // only.
        EnableVideoObjects();
    }
    private void ChoiceImage(string description_text, string description_filedate, Texture2D imageTex)
    {
        this.message.placeholder.GetComponent<Text>().text = ResourceManager.OPTIONAL_STORY_PLACE_HOLDER_TEXT;
        this.description.alignment = TextAnchor.MiddleLeft;
        // The filename and date are joined with a newline into one left-aligned description under
        // the image preview.
        this.description.text = description_text + "\n" + description_filedate;
        InitImageTextures(imageTex);
        EnableVideoObjects();
    }
    private void ChoiceVideo(string description_filename, string description_filedate, Texture2D videoTex)
    {
        this.description.alignment = TextAnchor.UpperCenter;
        // YouTube is shown deselected for videos and, like the other networks, is selected by
        // clicking it.
        ytButton.interactable = false;
        InitImageTextures(videoTex);
        this.TitleEditField.text = description_filename;
        this.description.text = description_filedate;
        this.message.placeholder.GetComponent<Text>().text = ResourceManager.OPTIONAL_VIDEO_PLACE_HOLDER_TEXT;
        // The video title is shown read-only until the edit button toggles it.
        this.TitleEditField.interactable = false;
        TitleEditField.gameObject.SetActive(true);
        ytButton.gameObject.SetActive(true);
        editButton.gameObject.SetActive(true);
    }

    private void closePanel(bool isShareBt)
    {
        // This is true only when the share button was pressed and all four network buttons are
        // deselected; in that case the panel stays open and shows an error notice.
        if (!shareModalPanelManager.fbButton.IsInteractable() && !shareModalPanelManager.twButton.IsInteractable()
            && !shareModalPanelManager.ytButton.IsInteractable() && !shareModalPanelManager.googleButton.IsInteractable() && isShareBt)
        {
            // Because the panel stays open, the player can select a network and press share again.
            this.notification.ShowMessage(" An error has occurred. Please choose one or more social networks");
        }
        else
        {
            shareModalPanelManager.dialoglPanelObject.SetActive(false);

        }
    }
    private void DisableOrEnableEditVideoInputField()
    {

        // Each edit click flips the title field between read-only and editable.
        if (this.TitleEditField.IsInteractable())
        {
            TitleEditField.interactable = false;
        }
        else
        {
            TitleEditField.interactable = true;
        }

    }

    private void EnableVideoObjects()
    {
        ///Object only show when it is a video
        TitleEditField.gameObject.SetActive(false);
        ytButton.gameObject.SetActive(false);
        editButton.gameObject.SetActive(false);

    }
    
    /// <summary>
    /// Init Image Texture
    /// </summary>
    /// <param name="imageTex">is Texture from Screnshot or Thumbnails of video created at Utils/CaptureScreenManager</param>
    private void InitImageTextures(Texture2D imageTex)
    {
        // The whole texture becomes the sprite at one pixel per unit, pivoted at bottom centre.
        // imageTex must not be null, because its width and height are read.
        this.iconImage.sprite = Sprite.Create(imageTex, new Rect(0, 0, imageTex.width, imageTex.height), new Vector2(0.5f, 0f), 1.0f); //Pivot 0 start bottom 1 top
        this.iconImage.gameObject.SetActive(true);
    }
    /// <summary>
    /// This method is important because when you click in one time will disable and other time will enable!
    /// </summary>
    /// <param name="bt">Button for example FbButton you want verify and change State</param>
    private void DisableOrEnableButton(Button bt)
    {
        if (bt.IsInteractable())
        {
            bt.interactable = false;
        }
        else
        {
            bt.interactable = true;
        }
    }

}
