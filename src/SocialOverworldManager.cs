/*
 * Drives the in-game social toolbar of four buttons for screenshot, video recording, party and
 * crafting. Start binds each button to a private handler that forwards to another manager or shows
 * a notice. Awake caches the notification, Facebook and internet managers and the record button's
 * images. Update refreshes the shortcut object every frame, so RecordVideo passes the one that
 * belongs to the screen currently shown. The record button also turns grey on pointer down through
 * an event trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UM;
using FM;
/**
 * This class is the manager of Social Share: take that as reference
 **/
public class SocialOverworldManager : MonoBehaviour {

    public Button prtScButton;
    public Button recButton;
    public Button partyButton;
    public Button craftButton;

    private Image backgroundRecBt;
    private Image imageRec;



    private NotificationManager notification;
    private FacebookManager facebookManager;
    private InternetManager internetManager;
    private GameObject shortCuts;


    /// <summary>
    /// Cached single instance; unlike the other managers, Instance returns null without logging
    /// when no such component is in the scene.
    /// </summary>
    private static SocialOverworldManager Manager;

    //  This function makes this object the only instance.
    public static SocialOverworldManager Instance()
    {
        // If Manager doesn't reference this instance,...
        if (!Manager)
        {
            // ...set Manager to reference this object.
            Manager = FindObjectOfType(typeof(SocialOverworldManager)) as SocialOverworldManager;
        }
        // Return a reference to the Manager
        return Manager;
    }

    public void Awake()
    {
        notification = NotificationManager.Instance();
        facebookManager = FacebookManager.Instance();
        internetManager = InternetManager.Instance();
        backgroundRecBt = recButton.GetComponent<Image>();
        // The button needs at least one child Image besides its own, or reading index 1 throws an
        // out-of-range exception.
        imageRec = recButton.GetComponentsInChildren<Image>()[1]; //[1] because [0] is the default background of Button
    }
 
    /// <summary>
    /// Start Method
    /// </summary>
    public void Start()
    {
        prtScButton.onClick.RemoveAllListeners();
        prtScButton.onClick.AddListener(TakeScreenShot);

        recButton.onClick.RemoveAllListeners();
        recButton.onClick.AddListener(RecordVideo);


        // The grey pressed color stays until ChangeRecBgColorDefault is called.
        UM.Utils.AddEventTrigger(ChangeRecBgColorPressed, EventTriggerType.PointerDown, recButton);

        partyButton.onClick.RemoveAllListeners();
        partyButton.onClick.AddListener(SocialParty);

        craftButton.onClick.RemoveAllListeners();
        craftButton.onClick.AddListener(SocialCraft);
    }

    public void Update()
    {
        //We need a shortCut to take RECORD Video
        shortCuts = GameObject.FindGameObjectWithTag("shortCutsMain");
        // Tags are tried in the order main, overworld, combat; the first match wins, and shortCuts
        // is null if none of them is present.
        if (shortCuts == null)
        {
            shortCuts = GameObject.FindGameObjectWithTag("shortCutsOverworld");
            if (shortCuts == null)
                shortCuts = GameObject.FindGameObjectWithTag("shortCutsCombat");
        }
    }
    /// <summary>
    /// /TakeScreenshot when you click the button
    /// </summary>
    private void TakeScreenShot()
    {
        CaptureScreenManager media = CaptureScreenManager.Instance();
        media.TakeScreenShot();
    }

    private void SocialCraft()
    {
        notification.ShowMessage("Craft is currrently not supported");
    }



    private void SocialParty()
    {
        PartyManager manager = PartyManager.Instance();
        manager.openPartyMenu();
    }

    private void RecordVideo()
    {
        try
        {
            CaptureScreenManager capManager = CaptureScreenManager.Instance();
            // shortCuts can be null here when no tagged shortcut object was found on the last
            // frame.
            capManager.Record(this.shortCuts);            
        }
        catch (System.IO.IOException)
        {
            // Only IOException becomes a generic error notification; any other exception from
            // recording propagates to the caller.
            notification.ShowGenericErrorNotification();
        }
    }

    private void ActivateInternetAndFacebookComponents()
    {
        this.internetManager.Enable();
        this.facebookManager.Enable();
    }
    private void DisableInternetAndFacebookComponents()
    {
        this.internetManager.Disable();
        this.facebookManager.Disable();
    }

    public void ChangeRecBgColorDefault()
    {
        // Opaque white restores the button's default tint, while ChangeRecBgColorPressed uses a
        // 200 grey for the pressed look.
        this.backgroundRecBt.color = new Color32(255, 255, 255, 255);
    }

    public void ChangeRecBgColorPressed()
    {
        this.backgroundRecBt.color = new Color32(200, 200, 200, 255);
    }

    public Image ImageRec
    {
        get
        {
            return imageRec;
        }

        set
        {
            imageRec = value;
        }
    }

}
