/*
 * Turns the player's controller, inventory and third-person camera components on and off, along
 * with the OWCharacterUIManager on the managers object, all reached through fields set in the
 * inspector.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    public GameObject player;
    public GameObject mainCamera;
    public GameObject managers;

    private static InputManager instance;

    /// <summary>
    /// Falls back to a scene search if called before Awake.
    /// </summary>
    public static InputManager GetInstance() {
        if (instance != null) {
            return instance;
        }

        instance = FindObjectOfType(typeof(InputManager)) as InputManager;

        return instance;
    }

    void Awake() {
        instance = this;
    }

    void Start () {
	
	}

    public void DisablePlayerInput() {
        player.GetComponent<TP_Controller>().enabled = false;
        player.GetComponent<Inventory>().enabled = false;
        mainCamera.GetComponent<TP_Camera>().enabled = false;
    }

    public void DisableOWCharacterUIManager() {
        managers.GetComponent<OWCharacterUIManager>().enabled = false;
    }

    /// <summary>
    /// Unlike DisablePlayerInput, this also turns OWCharacterUIManager back on, so it undoes
    /// DisableOWCharacterUIManager as well.
    /// </summary>
    public void EnablePlayerInput() {
        player.GetComponent<TP_Controller>().enabled = true;
        player.GetComponent<Inventory>().enabled = true;
        mainCamera.GetComponent<TP_Camera>().enabled = true;
        managers.GetComponent<OWCharacterUIManager>().enabled = true;
    }

    public void EnableOWCharacterUIManager() {
        managers.GetComponent<OWCharacterUIManager>().enabled = true;
    }
}
