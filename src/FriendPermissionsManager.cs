/*
 * Shows a panel for viewing and changing one friend's permission. openPermissionPanel resolves the
 * friend's game ID from the social network, fetches the stored permission as a coroutine, sets the
 * two toggles from it, then shows the panel and stores the friend and network. The accept button
 * sends the toggled choice through SetFriendPermissions, which resolves the ID again from those
 * stored fields, and closes the panel.
 */
using UnityEngine.UI;
using UnityEngine;

public class FriendPermissionsManager : MonoBehaviour
{
    public GameObject FriendPermissionPanel;

    public Button AcceptBt;

    public Toggle NormalToogle;
    public Toggle FreePassToogle;

    private PartyRelationshipManager partyRelationshipManager;
    private NotificationManager notificationManager;

    /// <summary>
    /// Filled by Instance() with the first FriendPermissionsManager found in the scene; stays null
    /// if none is active.
    /// </summary>
    private static FriendPermissionsManager Manager;

    private string currentFriendID;
    private string currentSocialNetwork;

    public static FriendPermissionsManager Instance()
    {
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(FriendPermissionsManager)) as FriendPermissionsManager;

            if (!Manager)
            {
                Debug.LogError("There needs to be one active SettingsPartyManager on a GameObject in your scene.");
            }
        }

        return Manager;
    }

    public void Awake()
    {
        partyRelationshipManager = PartyRelationshipManager.Instance();
        notificationManager = NotificationManager.Instance();

        // Clearing runtime listeners first keeps the accept handler registered only once on this
        // button.
        AcceptBt.onClick.RemoveAllListeners();
        AcceptBt.onClick.AddListener(onAcceptPermissionsClick);
    }

    public void openPermissionPanel(string friendID, string socialNetwork)
    {

        // Works as a toggle: calling while the panel is visible closes it instead of reloading the
        // permission.
        if (!FriendPermissionPanel.activeInHierarchy)
        {
      
            string userID;
            string userNetwork;
            UM.Utils.getSocialNetworkUserIDs(socialNetwork, out userID, out userNetwork);

            UserManager userManager = UserManager.Instance();
            int friendGameId = userManager.GetUserIDBySocialNetworkID(friendID, userNetwork);

            StartCoroutine(partyRelationshipManager.GetFriendPermission(
                (permission) => {
                    // Permission 1 selects free pass and 0 selects normal; any other value leaves
                    // both toggles as they were.
                    if(permission == 1)
                    {
                        FreePassToogle.isOn = true;
                        NormalToogle.isOn = false;
                    }else if(permission == 0)
                    {
                        FreePassToogle.isOn = false;
                        NormalToogle.isOn = true;
                    }
                    
                    FriendPermissionPanel.SetActive(true);
                    // The friend and network are stored only when the permission arrives, in the
                    // same step that shows the panel, so accept acts on the friend whose data is
                    // on screen.
                    currentFriendID = friendID;
                    currentSocialNetwork = socialNetwork;
                }
                ,friendGameId.ToString(),userID));

        }
        else
        {
            closePermissionPanel();
        }
    }
     
    public void closePermissionPanel()
    {
        FriendPermissionPanel.SetActive(false);
    }

    public void onAcceptPermissionsClick()
    {
        // Free pass is checked first, so it wins if both toggles are on; with neither on, nothing
        // is sent but the panel still closes.
        if (FreePassToogle.isOn)
        {
            SetFriendPermissions((int)friendPermission.FREE_PASS);
        }else if (NormalToogle.isOn)
        {
            SetFriendPermissions((int)friendPermission.DEFAULT);
        }

        closePermissionPanel();
    }

    private void SetFriendPermissions(int permission)
    {
        string userID;
        string userNetwork;
        UM.Utils.getSocialNetworkUserIDs(currentSocialNetwork, out userID, out userNetwork);

        UserManager userManager = UserManager.Instance();
        int friendGameId = userManager.GetUserIDBySocialNetworkID(currentFriendID, userNetwork);
   
        StartCoroutine(partyRelationshipManager.ChangePartyRelationshipFriendPermission(
               (ret) =>
               {
                   // A null result shows no message and is not logged.
                   if (ret != null)
                   {

                       if (permission == (int)friendPermission.DEFAULT){
                           notificationManager.ShowMessage("Friend permission changed to default!");
                       }
                       else if (permission == (int)friendPermission.FREE_PASS)
                       {
                            notificationManager.ShowMessage("Friend permission changed to free pass!");
                       }
                              

                       Debug.Log(ret);
                   }
               },
        friendGameId.ToString(),userID,permission
        ));
    }
}
