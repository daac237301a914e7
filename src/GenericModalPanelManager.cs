/*
 * Shows a shared yes/no confirmation panel whose text and button callbacks are supplied on each
 * call, with a "don't ask" toggle whose state is saved to PlayerPrefs when the panel closes. Both
 * Choice overloads clear and rebind the button listeners, so only the latest caller's callbacks
 * fire. Each then adds a close handler after the caller's action. The four-argument form saves the
 * toggle under the Twitter/YouTube permission key. The three-argument form saves it under the
 * duplicate-request key and defers itself while the panel is already open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UM;
using RM;

/**
 * Create a Generic Modal Panel that a screen can call it passing as parameter a title, description, success function and cancel Function!
 **/
public class GenericModalPanelManager : MonoBehaviour {

    public Text title;                         // Title of Panel
    public Text description;                   // Description text
    public Image iconImage;                    // Icon Image
    public Toggle dontAskToogle;
    public Button yesButton;					// Button of panel
    public Button noButton;					// Button of panel
    public Button cancelButton;					// Button of panel
    public GameObject modalPanelObject;     // Modal panel

    // There should only ever be one instance of PersistentManagers.
    private static GenericModalPanelManager modalPanel;

    // This function makes this object the only instance.
    public static GenericModalPanelManager Instance()
    {
        //If Manager doesn't reference this instance
        if (!modalPanel)
        {
            // The scene is searched once and the result cached; later calls reuse it until that
            // object is destroyed, which makes the cached reference test false again.
            modalPanel = FindObjectOfType(typeof(GenericModalPanelManager)) as GenericModalPanelManager;
            if (!modalPanel)
            {
                Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
            }
        }
        //Return a reference to this object
        return modalPanel;
    }

    /// <summary>
    /// Create choice dialog box.
    /// </summary>
    /// <param name="title">set dialog box title.</param>
    /// <param name="description_text">set the description.</param>
    /// <param name="yesEvent">set yes button call back function.</param>
    /// <param name="cancelEvent">set canecl button call back function.</param>
    public void Choice(string title, string description_text, UnityAction yesEvent, UnityAction cancelEvent)
    {
        modalPanelObject.SetActive(true);

        this.title.text = title;
        this.description.gameObject.SetActive(true);
        this.iconImage.gameObject.SetActive(false);
        this.description.text = description_text;

        this.dontAskToogle.gameObject.SetActive(true);
        this.dontAskToogle.isOn = false;

        yesButton.onClick.RemoveAllListeners();
        // Listeners run in the order they were added, so the caller's yes action runs before
        // closePanelTw reads the toggle and hides the panel.
        yesButton.onClick.AddListener(yesEvent);
        yesButton.onClick.AddListener(closePanelTw);
        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener(cancelEvent);
        noButton.onClick.AddListener(closePanelTw);

        this.yesButton.gameObject.SetActive(true);
        this.noButton.gameObject.SetActive(true);
        // Only yes and no are shown; the third button stays hidden in both overloads.
        this.cancelButton.gameObject.SetActive(false);

    }
    public void Choice(string title, string description_text, UnityAction yesEvent)
    {
        // If another dialog is still open, this request is not shown now. The same call and 5f are
        // handed to Utils.DoSomethingInAWhile as a coroutine, so it is attempted again later, and
        // it defers once more if the panel is still open then.
        if (modalPanelObject.activeSelf == true)
        {
            Action action = () => Choice(title, description_text, yesEvent);
            StartCoroutine(Utils.DoSomethingInAWhile(action, 5f));
        }
        else
        {
            modalPanelObject.SetActive(true);

            this.title.text = title;
            this.description.gameObject.SetActive(true);
            this.iconImage.gameObject.SetActive(false);
            this.description.text = description_text;

            this.dontAskToogle.gameObject.SetActive(true);
            // The toggle starts off every time, so the duplicate-request flag is saved as true
            // only if the player ticks it during this dialog.
            this.dontAskToogle.isOn = false;

            yesButton.onClick.RemoveAllListeners();
            yesButton.onClick.AddListener(yesEvent);
            yesButton.onClick.AddListener(closePanelDuplicate);

            noButton.onClick.RemoveAllListeners();
            // No has no caller action in this overload; it only saves the toggle and closes the
            // panel.
            noButton.onClick.AddListener(closePanelDuplicate);

            this.yesButton.gameObject.SetActive(true);
            this.noButton.gameObject.SetActive(true);
            this.cancelButton.gameObject.SetActive(false);
        }
    }


    private void closePanelTw()
    {
        if (dontAskToogle.isOn)
            Utils.SetBool(ResourceManager.TWITTER_PERMISSION_YOUTUBE, true);
        else
            Utils.SetBool(ResourceManager.TWITTER_PERMISSION_YOUTUBE, false);
        modalPanel.modalPanelObject.SetActive(false);
    }
    private void closePanelDuplicate()
    {
        if (dontAskToogle.isOn)
            Utils.SetBool(ResourceManager.DUPLICATE_REQUEST_PERMISSION, true);
        else
            Utils.SetBool(ResourceManager.DUPLICATE_REQUEST_PERMISSION, false);
        modalPanel.modalPanelObject.SetActive(false);
    }

}
