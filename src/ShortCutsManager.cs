using UnityEngine;

// Keyboard shortcuts of the social layer: P opens the party, unless the share overlay turned it off
public class ShortCutsManager : MonoBehaviour
{
    private static ShortCutsManager shortCutsManager;
    public KeyCode partyShortCut = KeyCode.P;

    public bool DisablePartyShortCut { get; set; }

    public static ShortCutsManager Instance()
    {
        if (!shortCutsManager)
        {
            shortCutsManager = FindObjectOfType(typeof(ShortCutsManager)) as ShortCutsManager;
        }
        return shortCutsManager;
    }

    public void Update()
    {
        if (!DisablePartyShortCut && Input.GetKeyDown(partyShortCut))
        {
            PartyManager.Instance().openPartyMenu();
        }
    }
}
