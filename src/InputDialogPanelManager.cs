/*
 * Shows a shared text-input panel with a title, a placeholder and one confirm button whose label
 * and callback the caller supplies. Choice returns nothing, so the callback reads the typed text
 * from the description field itself. Both confirm and cancel hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/**
 * Create a Modal Panel that a screen can call it passing as parameter a title, description, success function and cancel Function!
 **/
public class InputDialogPanelManager : MonoBehaviour {

	public Text title;                         // Title of Panel
	public Text placeHolder;                   // Description text
	public Text description;                   // Description text
	public Button yesButton;					// Button of panel
	public Button noButton;					// Button of panel
	public Button cancelButton;					// Button of panel
	public GameObject InputPanelObject;     // Modal panel

	// There should only ever be one instance of PersistentManagers.
	private static InputDialogPanelManager modalPanel;
	// This function makes this object the only instance.
	public static InputDialogPanelManager Instance()
	{
		//If Manager doesn't reference this instance
		if(!modalPanel)
		{
			modalPanel = FindObjectOfType(typeof(InputDialogPanelManager)) as InputDialogPanelManager;
			if (!modalPanel)
			{
				Debug.LogError("There needs to be one active inputDialogPanel script on a GameObject in your scene.");
			}
		}
		//Return a reference to this object
		return modalPanel;
	}

	/// <summary>
	/// Create choice dialog box.
	/// </summary>
	/// <param name="title">set dialog box title.</param>
	/// <param name="placeHolder">set the input placeholder.</param>
	/// <param name="YesBtText">set yes button text.</param>
	/// <param name="yesEvent">set yes button call back function.</param>
	public void Choice(string title,string placeHolder, string YesBtText, UnityAction yesEvent)
    {
		InputPanelObject.SetActive(true);

		this.title.text = title;
		this.placeHolder.text = placeHolder;

		// The confirm label goes to the first Text found under the yes button, so the button must
		// contain one.
		yesButton.GetComponentInChildren<Text>().text = YesBtText;
		yesButton.onClick.RemoveAllListeners();
		yesButton.onClick.AddListener(yesEvent);
		// closePanel is added after yesEvent, so the callback can still read the description text
		// before the panel is hidden.
		yesButton.onClick.AddListener(closePanel);
		cancelButton.onClick.RemoveAllListeners();
		cancelButton.onClick.AddListener(closePanel);

		this.yesButton.gameObject.SetActive(true);
		// The no button is hidden and cancel is shown, giving a confirm/cancel pair in which
		// cancel only closes.
		this.noButton.gameObject.SetActive(false);
		this.cancelButton.gameObject.SetActive(true);
	}
		

	private void closePanel(){
		modalPanel.InputPanelObject.SetActive(false);
		
	}

}
