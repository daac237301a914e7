/*
 * Handles the pause menu's buttons: Continue toggles the menu panel through the character UI
 * manager cached in Start, Social opens the share overlay, and Quit exits the application.
 */
using UnityEngine;

public class OWMenuManager : MonoBehaviour
{
    private OWCharacterUIManager characterManager;

    // Use this for initialization
    void Start()
    {
        characterManager = OWCharacterUIManager.GetInstance();
    }

    public void ContinueButtonClick()
    {
        characterManager.ChangeMenuState();
    }
    public void SaveGameButtonClick()
    {
        
    }
    public void LoadGameButtonClick()
    {
       
    }
    public void SocialButtonClick()
    {
        ShareMenuManager sharePopUpManager = ShareMenuManager.Instance();

        sharePopUpManager.openShareOverlay();
    }
    public void QuitButtonClick()
    {
        Application.Quit();
    }
}
