/*
 * A pickup that hands its item to the player once, showing a prompt and an item-found panel.
 * Entering the trigger while not yet emptied shows the prompt and sets the Prompt state. Update
 * watches for E in that state and calls GiveItem, which checks inventory space, shows the panel,
 * disables player input and starts MakeItemAnimation. That coroutine marks the pickup empty,
 * raises the found-item event, waits two seconds, re-enables control and hides the panel.
 */
using UnityEngine;
using System.Collections;

public class OWTreasure : MonoBehaviour {
    public int itemID;
    public string itemName;
    public RM.ResourceManager.ItemType itemType; 
    public int amount;
    private bool isEmpty;

    private OWUIManager panelManager;
    private EventManager eventManager;
    private InputManager inputManager;

    private RM.ResourceManager.InteractionState currentInteractionState {
        get; set;
    }

    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.tag == "Player" && !isEmpty) {
            panelManager.SetPromptPanelState(true);
            currentInteractionState = RM.ResourceManager.InteractionState.Prompt;
        }
    }

    void OnTriggerExit(Collider collider) {
        if (collider.gameObject.tag == "Player" && !isEmpty) {
            panelManager.SetPromptPanelState(false);
            currentInteractionState = RM.ResourceManager.InteractionState.Default;
        }
    }

    void Start () {
        currentInteractionState = RM.ResourceManager.InteractionState.Default;

        // The key is this GameObject's name, and only a stored 0 counts as already looted. A
        // missing key or any other value leaves it full.
        if (PlayerPrefs.HasKey(name) && PlayerPrefs.GetInt(name, 1) == 0) {
            isEmpty = true;
        }
        else {
            isEmpty = false;
        }

        panelManager = OWUIManager.GetInstance();
        eventManager = EventManager.GetInstance();
        inputManager = InputManager.GetInstance();
    }
	
	void Update () {
        // Only OnTriggerEnter sets Prompt, and GiveItem always resets to Default, so one E press
        // acts once per entry into the trigger.
        switch (currentInteractionState) {
            case RM.ResourceManager.InteractionState.Prompt: {
                if (Input.GetKeyDown(KeyCode.E)) {
                    GiveItem();
                    panelManager.SetPromptPanelState(false);
                }
                break;
            }
            case RM.ResourceManager.InteractionState.Default: {
                break;
            }
        }
    }

    void GiveItem() {
        Inventory playerInventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();
        // An emptied pickup and a full inventory both land in the else branch. Either way the
        // state goes back to Default, so the player must leave and re-enter to be prompted again.
        if (isEmpty == false && playerInventory.HasEmptySlots()) {
            panelManager.SetItemPanelState(true);
            panelManager.SetItemFoundText(itemName, amount);
            inputManager.DisablePlayerInput();
            StartCoroutine(MakeItemAnimation());
            currentInteractionState = RM.ResourceManager.InteractionState.Default;
        }

        else {
            Debug.Log("No empty slots in inventory.");
            currentInteractionState = RM.ResourceManager.InteractionState.Default;
        }
    }

    IEnumerator MakeItemAnimation() {
        // It is flagged empty before the wait, so trigger events during the two seconds no longer
        // show the prompt.
        isEmpty = true;
        eventManager.FoundItem(itemID, amount, true);

        yield return new WaitForSeconds(2f);
        // These lookups use object names, not tags, to re-enable the player's movement, inventory
        // and camera.
        GameObject.Find("Player").GetComponent<TP_Controller>().enabled = true;
        GameObject.Find("Player").GetComponent<Inventory>().enabled = true;
        GameObject.Find("Main Camera").GetComponent<TP_Camera>().enabled = true;

        panelManager.SetItemPanelState(false);
    }
}
