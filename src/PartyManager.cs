/*
 * Runs the party panel, which lists the player's Facebook and Twitter friends who also play and
 * lets the player pick one friend's skill. The three tab buttons also hold state: the tab whose
 * button is not interactable is the open one, and the refresh_* flags mark which list must be
 * rebuilt. While the panel is visible, Update polls every InitOrRefresh* method each frame, so a
 * flag set by openMenus or the refresh button is used on the next frame. A rebuild clears the
 * content panel, enables the network components, waits for the social login, fetches friends,
 * builds one button per friend through coroutines and saves party members and relationships to the
 * backend. Picking a friend checks the relationship status, writes a local party file and changes
 * statuses on both sides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Facebook;
using RM;
using UM;
using FM;
using UTwitter;



public class PartyManager : MonoBehaviour
{
    /// <summary>
    /// Root of the party UI. Update does no work unless this object is active in the hierarchy, and
    /// a full close deactivates it.
    /// </summary>
    public GameObject PanelParty;
    /// <summary>
    /// Tab buttons. InitComponents sets the chosen tab's button to non-interactable and the other
    /// two to interactable. initRefreshButtons, ChangeLogOutBtStatus and the InitOrRefresh* methods
    /// read that flag to tell which tab is open.
    /// </summary>
    public Button AllFriendsBt;
    public Button FbFriendsBt;
    public Button TwFriendsBt;
    public Button RefreshBt;


    /// <summary>
    /// After InitComponents runs, exactly one of these three grid views is active.
    /// </summary>
    public GameObject FriendsGridView;
    public GameObject FbGridView;
    public GameObject TwGridView;

    /// <summary>
    /// Parents for the friend buttons that are created at runtime. Each one is cleared before its
    /// list is rebuilt, so buttons from an earlier fetch are not kept.
    /// </summary>
    public Transform ContentPanelFriends;
    public Transform ContentPanelFbFriends;
    public Transform ContentPanelTwFriends;

    /// <summary>
    /// Template that is cloned once per friend. The populate methods read its FriendSkillItem
    /// component for the name label, photo and the two buttons.
    /// </summary>
    public GameObject friendSampleButton;

    /// <summary>
    /// Logout buttons shown inside the party panel. Start wires them, and ChangeFbLogOutBtStatus
    /// and ChangeTwLogOutBtStatus show or hide them.
    /// </summary>
    public Button fbLogOutBtParty;
    public Button twLogOutBtParty;

    /// <summary>
    /// Cached instance, filled the first time Instance is called.
    /// </summary>
    private static PartyManager Manager;
    //get base managers
    private FacebookManager facebookManager;
    /// <summary>
    /// Shared managers, looked up once in Awake and used by every flow below.
    /// </summary>
    private TwitterManager twitterManager;
    private NotificationManager notificationManager;
    private InternetManager internetManager;
    private ShortCutsManager shortCutsManager;

    //get party managers
    private UserManager userManager;
    /// <summary>
    /// Party-specific managers for the settings and permission sub-panels and for saving users,
    /// members and relationships to the backend.
    /// </summary>
    private SettingsPartyManager settingsManager;
    private FriendPermissionsManager permissionManager;
    private PartyMemberManager partyMemberManager;
    private PartyRelationshipManager partyRelationshipManager;


    //variables
    private JsonArray Fbfriends;
    /// <summary>
    /// One-shot rebuild requests. Each InitOrRefresh* method clears its flag only when the internet
    /// is available. While offline the flag stays set, so every frame repeats the clear and starts
    /// another delayed network check.
    /// </summary>
    private bool refresh_Tw;
    private bool refresh_Fb;
    private bool refresh_All;
    /// <summary>
    /// Set to true when any Activate*Components method enables the network components, and reset by
    /// a full close. ChangeLogOutBtStatus does nothing until it is true.
    /// </summary>
    private bool internetActive;
    /// <summary>
    /// Opens or closes the settings sub-panel through onClickSettings.
    /// </summary>
    public Button SettingsBt;

    /// <summary>
    /// Returns the cached instance, or finds the first active PartyManager in the scene. If none
    /// exists it logs an error and returns null.
    /// </summary>
    public static PartyManager Instance()
    {
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(PartyManager)) as PartyManager;

            if (!Manager)
            {
                Debug.LogError("There needs to be one active PartyManager on a GameObject in your scene.");
            }
        }

        return Manager;
    }

    //Init Party Manager and its Components
    public void Awake()
    {
        // The managers are resolved here so that Start, which binds the logout delegates, already
        // has facebookManager and twitterManager.
        notificationManager = NotificationManager.Instance();
        facebookManager = FacebookManager.Instance();
        twitterManager = TwitterManager.Instance();
        internetManager = InternetManager.Instance();
        shortCutsManager = ShortCutsManager.Instance();
        userManager = UserManager.Instance();
        settingsManager = SettingsPartyManager.Instance();
        permissionManager = FriendPermissionsManager.Instance();
        partyMemberManager = PartyMemberManager.Instance();
        partyRelationshipManager = PartyRelationshipManager.Instance();

        // Removes runtime listeners before adding one, so each click calls a single handler.
        AllFriendsBt.onClick.RemoveAllListeners();
        AllFriendsBt.onClick.AddListener(openAllFriendGridView);


        FbFriendsBt.onClick.RemoveAllListeners();
        FbFriendsBt.onClick.AddListener(openFbGridView);

        TwFriendsBt.onClick.RemoveAllListeners();
        TwFriendsBt.onClick.AddListener(openTwGridView);

        RefreshBt.onClick.RemoveAllListeners();
        RefreshBt.onClick.AddListener(onClickRefresh);

        SettingsBt.onClick.RemoveAllListeners();
        SettingsBt.onClick.AddListener(onClickSettings);

        // Starts as an empty array. populateFbFriendList replaces it on every Facebook fetch.
        Fbfriends = new JsonArray();

        internetActive = false;

    }

    /// <summary>
    /// Runs after Awake, so the logout handlers bind to the manager instances Awake stored.
    /// </summary>
    public void Start()
    {
        //AddListeners
        fbLogOutBtParty.onClick.RemoveAllListeners();
        fbLogOutBtParty.onClick.AddListener(facebookManager.LogOut);

        twLogOutBtParty.onClick.RemoveAllListeners();
        twLogOutBtParty.onClick.AddListener(twitterManager.LogOut);


    }

    public void Update()
    {
        // Nothing below runs while the party panel is hidden.
        if (PanelParty.activeInHierarchy)
        {
            // Facebook, Twitter and then All are checked. Each returns at once unless its own tab
            // is the open one. The Facebook and Twitter checks also turn off the other network on
            // every frame while their tab is open.
            InitOrRefreshFacebookFriends();
            InitOrRefreshTwitterFriends();

            InitOrRefreshAllSocialNetworkFriends();

            ChangeLogOutBtStatus();
            // While Facebook is not authenticated and its tab button is shown, the Facebook list
            // is emptied on every frame, so no friend buttons stay after a logout.
            if (!facebookManager.isUserAuthenticated() && FbFriendsBt.isActiveAndEnabled)
                UM.Utils.ClearContentPanel(ContentPanelFbFriends);
            // The Twitter list is emptied while Twitter is not authenticated and the party's
            // Twitter logout button is not shown.
            if (!twitterManager.isUserAuthenticated() && !twLogOutBtParty.isActiveAndEnabled)
                UM.Utils.ClearContentPanel(ContentPanelTwFriends);
            
        }
    }

    /// <summary>
    /// Re-arms the rebuild flag for whichever tab is open. Update then does the actual rebuild on
    /// the next frame.
    /// </summary>
    void onClickRefresh()
    {
        initRefreshButtons();
    }

    /// <summary>
    /// Toggles the settings sub-panel based on whether it is currently active in the hierarchy.
    /// </summary>
    void onClickSettings()
    {
        if (!settingsManager.settingsPanel.activeInHierarchy)
        {
            settingsManager.openSettingsPanel();
        }
        else
        {
            settingsManager.closeSettingsPanel();
        }
    }
    /// <summary>
    /// Picks the flag by checking the open tab in a fixed order: All, then Twitter, then Facebook
    /// as the fallback. For example, with the Twitter tab open, AllFriendsBt is interactable and
    /// TwFriendsBt is not, so only refresh_Tw ends up true. If no tab is open, refresh_Fb is set.
    /// </summary>
    void initRefreshButtons()
    {
        if (!AllFriendsBt.interactable)
         {
             refresh_All = true;
             refresh_Tw = false;
             refresh_Fb = false;
         }
        
         else if (!TwFriendsBt.interactable)
         {
             refresh_Tw = true;
             refresh_Fb = false;
         refresh_All = false;
         }
         else
         {
             refresh_Fb = true;
             refresh_Tw = false;
             refresh_All = false;
            
        }
         
    }

    void openTwGridView()
    {
        // The tab opens only when Twitter sync is enabled in the player prefs. Otherwise a message
        // is shown and the loading indicator is hidden. The call below rebuilds the list only if
        // refresh_Tw is already set, so switching back to this tab shows the list built earlier.
        if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW)==true)
        {
            InitComponents(TwFriendsBt, FbFriendsBt, AllFriendsBt, TwGridView, FbGridView, FriendsGridView);
            InitOrRefreshTwitterFriends();
        }
        else
        {
            TwSyncDisableError();
        }
    }

    void openFbGridView()
    {
        // Same as openTwGridView, but gated by the Facebook sync pref and driven by refresh_Fb.
        if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB)==true)
        {
           
            InitComponents(FbFriendsBt, TwFriendsBt, AllFriendsBt, FbGridView, TwGridView, FriendsGridView);
            InitOrRefreshFacebookFriends();
        }
        else
        {
            FbSyncDisableError();
        }
    }

    /// <summary>
    /// The All tab has no sync check of its own. InitOrRefreshAllSocialNetworkFriends checks each
    /// network's pref separately.
    /// </summary>
    public void openAllFriendGridView()
    {
        
        InitComponents(AllFriendsBt, FbFriendsBt, TwFriendsBt, FriendsGridView, TwGridView, FbGridView);
        InitOrRefreshAllSocialNetworkFriends();
        
    }

    /// <summary>
    /// Runs only when the All tab is open and refresh_All is set. Both networks fill the same
    /// ContentPanelFriends, each after its own login callback, so friends from the two networks can
    /// arrive in either order.
    /// </summary>
    void InitOrRefreshAllSocialNetworkFriends()
    {
        if (!AllFriendsBt.interactable && refresh_All)
            {
            UM.Utils.ClearContentPanel(ContentPanelFriends);
                ActivateAllInternetComponents();
                if (internetManager.isInternetAvailable)
                {
                notificationManager.loading.loading = true;
                // The flag is cleared before the login callbacks fire, so later frames do not
                // start a second login while the first is still pending.
                refresh_All = false;
                if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB) == true)
                {
                    facebookManager.ExecuteActionAfterLogin(() => { populateFbFriendList(ContentPanelFriends); });
                }
                if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW) == true)
                {
                    twitterManager.ExecuteActionAfterLogin(() => { populateTwFriendList(ContentPanelFriends); });
                }

            }
            else
            { 
                // When offline, the loading indicator stays on. ShowNetworkError checks again
                // after 30 seconds and closes the panel if there is still no connection.
                notificationManager.loading.loading = true;
                StartCoroutine(ShowNetworkError(30));
            }
            }
    }

    /// <summary>
    /// The button for the chosen tab becomes non-interactable. That flag is the selection state the
    /// rest of the class reads. The other two grid views are hidden before the chosen one is shown.
    /// </summary>
    void InitComponents(Button currentBt,Button bt1, Button bt2, GameObject gridView, GameObject gridViewDisable1, GameObject gridViewDisable2)
    {
        currentBt.interactable = false;
        bt1.interactable = true;
        bt2.interactable = true;
        gridViewDisable1.SetActive(false);
        gridViewDisable2.SetActive(false);
        gridView.SetActive(true);

        shortCutsManager.DisablePartyShortCut = false;
    }

    /// <summary>
    /// Updates the logout buttons only after the network components have been enabled and the panel
    /// is visible. The Facebook button is updated on the Facebook or All tab, and the Twitter
    /// button on the Twitter or All tab.
    /// </summary>
    void ChangeLogOutBtStatus()
    {
        if (internetActive == true && PanelParty.activeInHierarchy)
        {
            if (!FbFriendsBt.IsInteractable() || !AllFriendsBt.IsInteractable())
            {
                ChangeFbLogOutBtStatus();
            }

            if (!TwFriendsBt.IsInteractable() || !AllFriendsBt.IsInteractable())
            {
                ChangeTwLogOutBtStatus();
            }
        }
    }

    #region Facebook Methods

    /// <summary>
    /// The Facebook logout button shows only when the user is authenticated and Facebook sync is
    /// on.
    /// </summary>
    void ChangeFbLogOutBtStatus()
    {
        if (facebookManager.isUserAuthenticated() == true && UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB) == true)
        {
            fbLogOutBtParty.gameObject.SetActive(true);
        }
        else
        {
            fbLogOutBtParty.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When the user is authenticated and Twitter sync is on, showing the button is left to
    /// VerifyCredencials. That call happens on every frame while these conditions hold. Otherwise
    /// the button is hidden at once.
    /// </summary>
    void ChangeTwLogOutBtStatus()
    {
        if (twitterManager.isUserAuthenticated() == true && UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW) == true)
        {
            twitterManager.VerifyCredencials(twLogOutBtParty);
        }
        else
        {
            twLogOutBtParty.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses what to show before the panel becomes visible, so Update picks up any refresh flags
    /// that openMenus set on the first visible frame.
    /// </summary>
    public void openPartyMenu()
    {
        openSettingMenu();
        PanelParty.SetActive(true);

    }

    void openSettingMenu()
    {
        // When this pref is set, the settings panel opens instead of a friend list, and the pref
        // is cleared so later opens go to openMenus.
        if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_SETTINGS_PARTY_ON))
        {
            settingsManager.openSettingsPanel();
            UM.Utils.SetBool(ResourceManager.PLAYER_PREFS_SETTINGS_PARTY_ON, false);
        }

        else
        {
            openMenus();
        }
    }

    /// <summary>
    /// Picks the first tab from the sync prefs. With both on it opens All, with only Facebook it
    /// opens the Facebook tab, and with only Twitter it opens the Twitter tab. With neither on, no
    /// tab opens and no flag is set. refresh_All is set in every branch that opens a tab.
    /// </summary>
    public void openMenus()
    {
        if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB) == true && UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW) == true)
        {
            refresh_All = true;
            refresh_Fb = true;
            refresh_Tw = true;
            UM.Utils.ClearContentPanel(ContentPanelFriends);
            openAllFriendGridView();
        }
        else if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB) == true)
        {
            refresh_All = true;
            refresh_Tw = false;
            refresh_Fb = true;
            UM.Utils.ClearContentPanel(ContentPanelFbFriends);
            openFbGridView();
        }
        else if (UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW) == true)
        {
            refresh_All = true;
            refresh_Fb = false;
            refresh_Tw = true;
            UM.Utils.ClearContentPanel(ContentPanelTwFriends);
            openTwGridView();
        }
    }

    public void closePartyMenu()
    {
        // Closes the innermost open layer first: settings, then permissions, and only then the
        // panel itself. Closing everything can therefore take up to three calls.
        if(settingsManager.settingsPanel.activeInHierarchy)
        {
          settingsManager.closeSettingsPanel();
        }
        else if (permissionManager.FriendPermissionPanel.activeInHierarchy)
        {
            permissionManager.closePermissionPanel();
        }
        else
        {
        // A full close resets every rebuild flag and internetActive, so reopening the panel starts
        // from openMenus again.
        internetActive = false;
        refresh_All = false;
        refresh_Fb = false;
        refresh_Tw = false;      
        PanelParty.SetActive(false);
        DisableInternetAndSocialNetworkComponents();
        
        }
        
    }

    public bool checkIfSubMenusPartyAreOpen()
    {
        // True while the settings or permission sub-panel is active in the hierarchy.
        if (settingsManager.settingsPanel.activeInHierarchy|| permissionManager.FriendPermissionPanel.activeInHierarchy)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns off the network that does not belong to the open tab and hides its party logout
    /// button. The caller runs this on every frame while a single-network tab is open.
    /// </summary>
    void DisableOtherSocialNetworkLayerComponents(SocialNetwork socialNetwork, Button LogOutBt)
    {
        socialNetwork.Disable();
        LogOutBt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Enables the internet component and both networks, and hides each manager's own logout button
    /// and the internet icon. Setting internetActive lets ChangeLogOutBtStatus run afterwards.
    /// </summary>
    void ActivateAllInternetComponents()
    {
        internetManager.Enable();
        internetManager.internetIcon.gameObject.SetActive(false);

        facebookManager.Enable();
        facebookManager.LogOutBt.gameObject.SetActive(false);
        internetActive = true;

        twitterManager.Enable();
        twitterManager.LogOutBt.gameObject.SetActive(false);
       
    }


    /// <summary>
    /// Replaces any earlier listener, so a reused button selects only its latest friend. The
    /// friend's name is read from the label when the button is clicked, while the image link and
    /// ids are captured now. The skill id passed on is the constant given here.
    /// </summary>
    void SelectFriendBtListener(FriendSkillItem button ,string linkProfileImage, string friendID, string socialNetwork)
    {
        button.SelectFriendBt.onClick.RemoveAllListeners();
        UnityEngine.Events.UnityAction action = () =>
        {
            onClickSelectFriendBt(linkProfileImage, button.FriendName.text,10, friendID, socialNetwork);
        };
        button.SelectFriendBt.onClick.AddListener(action);


    }

    /// <summary>
    /// Opens the permission panel for this friend and network. The ids are captured when the button
    /// is built.
    /// </summary>
    void FriendPermissionsBtListener(FriendSkillItem button, string friendID, string socialNetwork)
    {
        button.FriendPermissionBt.onClick.RemoveAllListeners();
        UnityEngine.Events.UnityAction action = () =>
        {
            permissionManager.openPermissionPanel(friendID, socialNetwork);
        };
        button.FriendPermissionBt.onClick.AddListener(action);


    }
    void onClickSelectFriendBt(string FriendImageLink, string friendName, int skillID, string friendID, string socialNetworkFriend)
    {
        // The player's backend user id, which SaveOrUpdateUserInfo stored. It is empty if no save
        // has succeeded yet.
        string userID = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_USER_ID);

        Action<string> action = ((string status) => {

            // Any status other than "disable" allows a selection. "disable" is the value
            // ChangeFriendPartyMemberStatus writes after a friend has been used.
            if (status != "disable")
            {
                // An existing party file means a friend skill is already in use, which limits the
                // player to one at a time.
                if (!System.IO.File.Exists(ResourceManager.PARTY_FOLDER + ResourceManager.PARTY_FILE))
                {
                    // Marks this friend as used from the player's side, makes the player available
                    // on the friend's side, and then stores the friend's image, name and skill
                    // locally.
                    ChangeFriendPartyMemberStatus(userID, friendID);
                    ChangePlayerPartyMemberStatus(friendID, socialNetworkFriend);
                    FileManager.WritePartySkillFile(FriendImageLink, friendName, skillID);
                    notificationManager.ShowMessage("New friend skill added!");
                }
                else
                {
                    notificationManager.ShowMessage("You can only use one friend skill each time");
                }


            }

            else
            {
                notificationManager.ShowMessage("To use this friend again, your friend needs to use your skills back or give you a free pass.");

            }
            // Runs for every outcome. It closes only the innermost open layer, as closePartyMenu
            // does.
            closePartyMenu();

        });

        // The status lookup is asynchronous. Everything above runs in the callback after the
        // coroutine finishes.
        StartCoroutine(partyRelationshipManager.GetFriendStatus(action, userID, friendID));
    }

    #endregion

    #region FB
    /// <summary>
    /// Like ActivateAllInternetComponents, but leaves Twitter untouched.
    /// </summary>
    void ActivateInternetAndFacebookComponents()
    {
        internetManager.Enable();
        internetManager.internetIcon.gameObject.SetActive(false);

        facebookManager.Enable();
        facebookManager.LogOutBt.gameObject.SetActive(false);
        internetActive = true;
    }

    /// <summary>
    /// Called on a full close to turn off the internet component and both networks.
    /// </summary>
    void DisableInternetAndSocialNetworkComponents()
    {
        internetManager.Disable();
        facebookManager.Disable();
        twitterManager.Disable();
    }
    /// <summary>
    /// While the Facebook tab is open this runs on every frame. Twitter is turned off each time,
    /// but the list is rebuilt only when refresh_Fb is set.
    /// </summary>
    void InitOrRefreshFacebookFriends()
    {
        if (!FbFriendsBt.interactable)
        {
            DisableOtherSocialNetworkLayerComponents(twitterManager, twLogOutBtParty);
            if (refresh_Fb)
            {
                UM.Utils.ClearContentPanel(ContentPanelFbFriends);
                ActivateInternetAndFacebookComponents();

                if (internetManager.isInternetAvailable)
                {
                notificationManager.loading.loading = true;
                
                // Cleared before the login callback, so later frames do not queue another login
                // and fetch.
                refresh_Fb = false;
                
                   facebookManager.ExecuteActionAfterLogin(() => { populateFbFriendList(ContentPanelFbFriends); });
                }
                    else
                {
                    notificationManager.loading.loading = true;
                    StartCoroutine(ShowNetworkError(30));
                   
                }

            }

        }
    }

    /// <summary>
    /// A null result and an empty friend list both lead to the same message, which also hides the
    /// loading indicator.
    /// </summary>
    void populateFbFriendList(Transform panel)
    {
        
        Fbfriends = facebookManager.getAppFriends();
        if (Fbfriends == null)
            ShowNoFbFriendsError();
        else if (Fbfriends.Count == 0)
         ShowNoFbFriendsError();
        else
        {

            foreach (JsonObject friend in Fbfriends)
            {

                // For each friend, a button is built (its image arrives later), the friend is
                // saved as the player's party member, and the player is saved as that friend's
                // party member.
                GetFbFriendSkillBt(friend, panel);

                //insert every friend to database
                InsertPartyMemberDb(friend, "id", "name", "Waterspout", "Facebook");

                //Double check FriendID exists just in case
                if (friend.ContainsKey("id"))
                {
                    // Convert.ToDecimal parses the id value. An id that is not numeric throws
                    // here.
                    decimal friendID = Convert.ToDecimal(friend["id"]);
                    InsertPlayerAsPartyMemberDb("Waterspout", "Facebook", friendID);
                }

            }
            // Called once after the loop, not once per friend. It is asynchronous, so on a first
            // run with no stored user id the InsertPartyMemberDb calls in the loop have already
            // returned without saving.
            SaveOrUpdateUserInfo();

            
        }
    }

    /// <summary>
    /// Saves only when online and when at least one social id is stored. A returned id of -1 leaves
    /// the stored user id unchanged. Any other id is stored, and later InsertPartyMemberDb and
    /// onClickSelectFriendBt calls read it.
    /// </summary>
    void SaveOrUpdateUserInfo()
    {
        //save user in the database
        if (internetManager.isInternetAvailable)
        {
            if (!String.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FACEBOOK_ID)) || !String.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_ID)))
            {

                Action<int> action = ((int idUserRet) => {

                    if (idUserRet != -1)
                    {
                        //save user session_id 
                        PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_USER_ID, idUserRet.ToString());
                        Debug.Log("User saved in the database with id: " + idUserRet);


                    }

                });

                StartCoroutine(userManager.CreateOrUpdateUser(action));
            }
        }
    }
    void GetFbFriendSkillBt(JsonObject friend, Transform panel)
    {
        // The clone is not parented to the panel until its image has loaded, so the list fills in
        // as each download finishes.
        GameObject newButton = GameObject.Instantiate(friendSampleButton);
        FriendSkillItem button = newButton.GetComponent<FriendSkillItem>();

        if (friend.ContainsKey("name"))
        {
            button.FriendName.text = friend["name"].ToString();
            // Turned on for each friend and turned off when that friend's image is placed. The
            // indicator therefore reflects the most recent image to arrive.
            notificationManager.loading.loading = true;

            if (friend.ContainsKey("id"))
            {
                string friendID = friend["id"].ToString();
                
                Action<WWW> GetFbProfileImageByFbIDAction = ((WWW link) => { 
                // A null result means the backend has no stored image for this friend. The image
                // is then fetched from Facebook and its URL is written back to the backend.
                if (link == null)
                {
                        Action<WWW> GetProfileImageAction = ((WWW imageLink) => {

                            Texture2D texture = imageLink.texture;
                            // The pivot (0.5, 0) anchors the sprite at its bottom centre. The same
                            // pivot is used in AddImageToTwitterFriendBt.
                            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0));


                             button.FriendPhoto.sprite = sprite;
                             newButton.transform.SetParent(panel);
                             notificationManager.loading.loading = false;
                            SelectFriendBtListener(button, imageLink.url, friendID, "Facebook");
                            FriendPermissionsBtListener(button, friendID, "Facebook");
                            //Update Database
                            Action<string> updateFbUserProfilePicAction = ((string ret) => {

                                Debug.Log(ret);

                            });
                            // Stores the fetched URL, so the next build can use the backend path
                            // in the else branch.
                            StartCoroutine(userManager.UpdateFbUserProfilePic(friendID, imageLink.url, updateFbUserProfilePicAction));                   
                        });

                        StartCoroutine(facebookManager.GetProfileImage(friendID, GetProfileImageAction));                      
                   
                }
                else
                {
                    // The backend already had an image, so it is used directly and nothing is
                    // written back.
                    Texture2D texture = link.texture;

                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0));
                    button.FriendPhoto.sprite = sprite;

                    newButton.transform.SetParent(panel);
                        notificationManager.loading.loading = false;
                        SelectFriendBtListener(button, link.url, friendID, "Facebook");
                        FriendPermissionsBtListener(button, friendID, "Facebook");
                    }
            });
                StartCoroutine(userManager.GetFbProfileImageByFbID(friendID, GetFbProfileImageByFbIDAction));
            }
            else
            {
                // Without an id, no image is requested, so this clone is never parented and stays
                // out of the list.
                Debug.LogError("Facebook friend does not have id");
                notificationManager.loading.loading = false;
            }


        }
        else
        {
            Debug.LogError("Facebook friend does not have name");
            notificationManager.loading.loading = false;
        }

    }
    #endregion
    #region TW
    /// <summary>
    /// Like ActivateAllInternetComponents, but leaves Facebook untouched.
    /// </summary>
    void ActivateInternetAndTwitterComponents()
    {
        internetManager.Enable();
        internetManager.internetIcon.gameObject.SetActive(false);

        twitterManager.Enable();
        twitterManager.LogOutBt.gameObject.SetActive(false);
        internetActive = true;
    }

    /// <summary>
    /// Mirrors InitOrRefreshFacebookFriends: Facebook is turned off on every frame while the
    /// Twitter tab is open, and the list is rebuilt only when refresh_Tw is set.
    /// </summary>
    public void InitOrRefreshTwitterFriends()
    {
        if (!TwFriendsBt.interactable)
        {
            DisableOtherSocialNetworkLayerComponents(facebookManager, fbLogOutBtParty);
            if (refresh_Tw)
            {
                UM.Utils.ClearContentPanel(ContentPanelTwFriends);
                ActivateInternetAndTwitterComponents();

                if (internetManager.isInternetAvailable)
                {
                notificationManager.loading.loading = true;
                
                // Cleared before the login callback, so later frames do not queue another login
                // and fetch.
                refresh_Tw = false;
                
                   twitterManager.ExecuteActionAfterLogin(() => { populateTwFriendList(ContentPanelTwFriends); });
                }
                else
                {
                    notificationManager.loading.loading = true;
                    StartCoroutine(ShowNetworkError(30));
                    
                }
            }

        }
    }

    /// <summary>
    /// Works in two asynchronous steps. First it fetches the ids the player follows on Twitter,
    /// using the stored access token response. Then it fetches every Twitter id the backend knows.
    /// GetTwFriendsWhoPlay intersects the two lists. If the first result is null, nothing further
    /// happens.
    /// </summary>
    void populateTwFriendList(Transform panel)
    {

        Action<JsonObject> action = ((JsonObject friendsIDS) =>
        {
            if (friendsIDS != null)
            {

                // The response's "ids" entry is cast directly to a JsonArray.
                JsonArray friendIDs = (JsonArray)friendsIDS["ids"];

                //Get the ids of user friends 
                List<string> allTwFriendsList = UM.Utils.JsonArrayToStringList(friendIDs);

                Action<JsonObject> getAllTwIDsAction = ((JsonObject twIDs) => {

                    // The user info is saved after the friend panel has been started, and it runs
                    // in the same callback.
                    GetTwFriendsWhoPlay(twIDs, allTwFriendsList, panel);

                    //Update Database
                    SaveOrUpdateUserInfo();

                });

                StartCoroutine(userManager.getAllTwIDs(getAllTwIDsAction));

            }
        });

        StartCoroutine(twitterManager.GetUserFriendsIDs(twitterManager.AccessTokenResponse, action));

    }

    /// <summary>
    /// The error shows only when both lists are empty. If just one is empty, the intersection is
    /// empty and PopulateTwFriendPanel shows the same message.
    /// </summary>
    void GetTwFriendsWhoPlay(JsonObject twUsersDatabase, List<string> allTwFriendsList, Transform panel)
    {

        if (twUsersDatabase != null)
        {

            List<string> twUsersDatabaseStringList = UM.Utils.JsonArrayToStringList((JsonArray)twUsersDatabase["ids"]);

            //Avoid empty searches
            if (twUsersDatabaseStringList.Count == 0 && allTwFriendsList.Count == 0)
            {
                ShowNoTwFriendsError();
            }

            else
            {

                List<string> twUserIntersect = twitterManager.IntersectAllTwFriendsWithDbTwUsers(allTwFriendsList, twUsersDatabaseStringList);
                PopulateTwFriendPanel(twUserIntersect, panel, twUsersDatabase);
                
            }

        }
    }

    /// <summary>
    /// Walks the backend's user records and handles only those whose TwitterID is in the
    /// intersection. The counter stops the loop once as many matches as intersected ids have been
    /// handled. For example, with 2 intersected ids and 50 records where the matches are at
    /// positions 3 and 7, the loop ends after the seventh record.
    /// </summary>
    void PopulateTwFriendPanel(List<string> twUserIntersect, Transform panel, JsonObject twUsersDatabase)
    {
        if (twUserIntersect.Count == 0)
        {
            ShowNoTwFriendsError();
        }
        else
        {
            JsonArray jsonTwUsersDatabase = (JsonArray)twUsersDatabase["users"];
            int twUserIntersectCount = twUserIntersect.Count;
            int i = 0;

            foreach (JsonObject friend in jsonTwUsersDatabase)
            {

                if (friend.ContainsKey("TwitterID") && twUserIntersect.Contains(friend["TwitterID"].ToString()))
                {
                    // Same member and relationship saving as the Facebook path, using the
                    // backend's key names for the id and the username.
                    InsertPartyMemberDb(friend, "TwitterID", "TwitterUsername", "Waterspout", "Twitter");

                    //Double check TwitterID exists just in case
                    if (friend.ContainsKey("TwitterID"))
                    {
                        decimal friendID = Convert.ToDecimal(friend["TwitterID"]);
                        InsertPlayerAsPartyMemberDb("Waterspout", "Twitter", friendID);
                    }

                    // Each friend's button is built in its own coroutine, so images load in
                    // parallel and the buttons appear in whatever order their downloads finish.
                    StartCoroutine(GetTwFriendSkillBt(friend, panel));
                    i++;
                }

                if (i == twUserIntersectCount) break;

            }
        }
    }

    /// <summary>
    /// Builds one Twitter friend button. When the backend's stored image date is today, the stored
    /// image URL is downloaded directly. Otherwise the current image is requested from Twitter and
    /// its URL is written back. If any of the Day, Month or Year keys is missing, no image is
    /// requested and the clone is never parented.
    /// </summary>
    IEnumerator GetTwFriendSkillBt(JsonObject friend, Transform panel)
    {
        GameObject newButton = GameObject.Instantiate(friendSampleButton);
        FriendSkillItem button = newButton.GetComponent<FriendSkillItem>();


        button.FriendName.text = friend["TwitterUsername"].ToString();
        string twitterID = friend["TwitterID"].ToString();

        if (friend.ContainsKey("Day") && friend.ContainsKey("Month") && friend.ContainsKey("Year"))
        {
            // The three fields are joined as Year-Month-Day and parsed with the current culture.
            // The comparison uses short date strings, so only the calendar day matters, not the
            // time.
            var getSavedDate = Convert.ToDateTime(friend["Year"] + "-" + friend["Month"] + "-" + friend["Day"]);

            if (getSavedDate.ToShortDateString() == DateTime.Now.ToShortDateString())
            {
               

                WWW link = new WWW(friend["TwitterProfilePic"].ToString());
                Debug.Log("Retrieving Twitter Texture");
                //wait for www request to load Twitter Profile Image
                yield return link;

                // AddImageToTwitterFriendBt reads the texture and URL before the request is
                // disposed on the next line.
                AddImageToTwitterFriendBt(link, panel, newButton, button, twitterID);
                link.Dispose();
            }
            else
            {                   
                  // Waits until GetTwImage has finished. A null result leaves the button unbuilt,
                  // and no database update is made.
                  yield return StartCoroutine(twitterManager.GetTwImage(twitterManager.AccessTokenResponse, twitterID, 
                 new Action<WWW>((WWW url) => { 
                    if (url != null) {

                        AddImageToTwitterFriendBt(url, panel, newButton, button, twitterID);

                        //update date in twitter profile pic in the database
                            Action<string> updateTwUserProfilePicAction = ((string ret) => {

                            Debug.Log(ret);

                        });
                        StartCoroutine(userManager.UpdateTwUserProfilePic(twitterID, url.url, updateTwUserProfilePicAction));

                    }
        })));
               
            }

        }

    }

    /// <summary>
    /// Turns the downloaded texture into the button's photo, adds the button to the panel, hides
    /// the loading indicator and wires both buttons. The image URL becomes the link stored if this
    /// friend is later selected.
    /// </summary>
    void AddImageToTwitterFriendBt(WWW link, Transform panel, GameObject newButton, FriendSkillItem button, string friendID)
    {
        Texture2D texture = link.texture;
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0));
        button.FriendPhoto.sprite = sprite;

        newButton.transform.SetParent(panel);
        notificationManager.loading.loading = false;

        SelectFriendBtListener(button, link.url, friendID, "Twitter");
        FriendPermissionsBtListener(button, friendID, "Twitter");
    }

    #endregion

    #region Database Methods

    /// <summary>
    /// getSocialNetworkUserIDs splits the given network into the current and the other network
    /// name. The lookup of the friend's user id takes the other one and returns its result
    /// directly. The relationship is then set to "available" for that user id.
    /// </summary>
    void ChangePlayerPartyMemberStatus(string friendID, string socialNetwork)
    {

        string currentSocialNetwork = null;
        string otherSocialNetwork = null;
        UM.Utils.getSocialNetworkUserIDs(socialNetwork, out currentSocialNetwork, out otherSocialNetwork);
        int userID = userManager.GetUserIDBySocialNetworkID(friendID, otherSocialNetwork);


        Action<string> action = ((string ret) => {

        if (ret != null)
            {
                Debug.Log(ret);
                Debug.Log(friendID);
                Debug.Log(userID);
            }

        });

        StartCoroutine(partyRelationshipManager.ChangePartyRelationshipFriendStatus(action, currentSocialNetwork, "available", userID.ToString()));
    }

    /// <summary>
    /// Sets the relationship for this friend and the player to "disable". onClickSelectFriendBt
    /// refuses a friend whose status is "disable". Nothing is sent when the player has no stored
    /// user id.
    /// </summary>
    void ChangeFriendPartyMemberStatus(string userID, string friendID)
    {
        if (!String.IsNullOrEmpty(userID))
        {

            Action<string> action = ((string ret) => {

            if (ret != null)
                {
                    Debug.Log(ret);
                }

            });

            StartCoroutine(partyRelationshipManager.ChangePartyRelationshipFriendStatus(action,friendID, "disable", userID));
        }
    }

    /// <summary>
    /// The key names let both networks share this method: "id" and "name" for Facebook friends,
    /// "TwitterID" and "TwitterUsername" for backend Twitter users. A missing key leaves that
    /// member field at its default. Nothing is saved unless a player user id is stored.
    /// </summary>
    void InsertPartyMemberDb(Facebook.JsonObject friend, string keyID, string keyName, string skillName, string socialNetwork)
    {

        //create party member object
        PartyMember partyMember = new PartyMember();

        //insert every friend to database
        string userID = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_USER_ID);

        if (!string.IsNullOrEmpty(userID))
        {
            // The stored user id is parsed here, and the relationship created in the callback
            // links it to the new member id.
            int idUser = Convert.ToInt32(userID);

            if (friend.ContainsKey(keyID))
            {
                //PartyMember object
                partyMember.FriendID = Convert.ToDecimal(friend[keyID]);
            }

            if (friend.ContainsKey(keyName))
            {
                //PartyMember object
                partyMember.FriendUserName = friend[keyName].ToString();
            }

            partyMember.FriendSkill = skillName;
            partyMember.SocialNetwork = socialNetwork;

            Action<decimal> action = ((decimal id) => {

                // -1 from SavePartyMember means no member id came back, so no relationship is
                // created.
                if (id != -1.0m)
                {
                    Debug.Log(id);
                    createPartyRelationship(idUser, id);
                }

            });

            StartCoroutine(partyMemberManager.SavePartyMember(action, partyMember));


        }

    }

    /// <summary>
    /// Saves the player as a party member from the friend's side. UserID starts at -1 and is
    /// replaced by the friend's backend user id, which the set* helper looks up. The relationship
    /// then links that friend to the new member id.
    /// </summary>
    void InsertPlayerAsPartyMemberDb(string skillName, string socialNetwork, decimal friendID)
    {
        //create party member object
        PartyMember partyMember = new PartyMember();

        //insert every friend to database
        int UserID = -1;

        // The helpers check for an empty stored id themselves. If neither network branch fills the
        // member, it is saved with only the skill and network set.
        if (socialNetwork == "Facebook" && PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FACEBOOK_ID) != null)
        {
            setUserFbAsPartyMember(ref partyMember, ref UserID, friendID.ToString());
        }

        else if (socialNetwork == "Twitter" && PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_ID) != null)
        {
            setUserTwitterAsPartyMember(ref partyMember, ref UserID, friendID.ToString());
        }

        partyMember.FriendSkill = skillName;
        partyMember.SocialNetwork = socialNetwork;

        Action<decimal> action = ((decimal id) => {

            if (id != -1.0m)
            {
                Debug.Log(id);

                //Create party relationship between 2 party members
                createPartyRelationship(UserID, id);

            }
        });

        StartCoroutine(partyMemberManager.SavePartyMember(action, partyMember));

    }

    /// <summary>
    /// Fills the member with the player's Facebook id, and with "first last" as the name when both
    /// parts are stored. UserID is set by looking up the friend's user id with the Facebook
    /// existence URL. With no stored Facebook id, both ref arguments are left unchanged.
    /// </summary>
    void setUserFbAsPartyMember(ref PartyMember partyMember, ref int UserID, string fbFriendID)
    {
        string partyFriendID = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FACEBOOK_ID);

        if (!string.IsNullOrEmpty(partyFriendID))
        {
            //PartyMember object
            partyMember.FriendID = Convert.ToDecimal(partyFriendID);

            //Insert UserName in the database if avaiable
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FIRST_NAME)) && !string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_LAST_NAME)))


            {
                string username = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FIRST_NAME) + " " + PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_LAST_NAME);
                partyMember.FriendUserName = username;
            }

            UserID = userManager.GetUserIDBySocialNetworkID(fbFriendID, ResourceManager.FB_USER_EXISTS_URL);
        }

    }

    /// <summary>
    /// Twitter counterpart of setUserFbAsPartyMember. It uses the stored Twitter id and username,
    /// and looks up the friend's user id with the Twitter existence URL.
    /// </summary>
    void setUserTwitterAsPartyMember(ref PartyMember partyMember, ref int FriendUserID, string twitterFriendID)
    {
        string partyFriendUserName = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_ID);

        if (!String.IsNullOrEmpty(partyFriendUserName))
        {
            //PartyMember object
            partyMember.FriendID = Convert.ToDecimal(partyFriendUserName);

            //Insert UserName in the database if avaiable
            if (!String.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_USERNAME)))
            {
                string username = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_USERNAME);
                partyMember.FriendUserName = username;
            }

            FriendUserID = userManager.GetUserIDBySocialNetworkID(twitterFriendID, ResourceManager.TWITTER_USER_EXISTS_URL);
        }
    }

    /// <summary>
    /// Every relationship starts with permission type 0 and status "available".
    /// ChangeFriendPartyMemberStatus later sets the status to "disable" once the friend's skill is
    /// used.
    /// </summary>
    void createPartyRelationship(int userID, decimal friendID)
    {
        //create Party Relationship Database
        PartyRelationship pr = new PartyRelationship();
        pr.UserID = userID;
        pr.FriendID = friendID;
        pr.TypePermission = 0;
        pr.FriendStatus = "available";

        Action<Dictionary<decimal, int>> action = ((Dictionary<decimal,int> CompoundKey) => {

            if (CompoundKey != null)
                Debug.Log(CompoundKey.ToString());

        });

        StartCoroutine(partyRelationshipManager.SavePartyRelationship(action, pr));
    }

#endregion

    #region Error Methods

    /// <summary>
    /// Each error method also hides the loading indicator, so a failed fetch does not leave it
    /// spinning.
    /// </summary>
    void ShowNoFbFriendsError()
    {
        notificationManager.ShowMessage("You don't have any facebook friends that play this game. Try to sycn/refresh again later.");
        notificationManager.loading.loading = false;
        
    }

    void ShowNoTwFriendsError()
    {
        notificationManager.ShowMessage("You don't have any twitter friends that play this game. Try to sycn/refresh again later.");
        notificationManager.loading.loading = false;
        
    }

    void TwSyncDisableError()
    {
        notificationManager.ShowMessage("Twitter sync is disabled!");
        notificationManager.loading.loading = false;
        
    }

    void FbSyncDisableError()
    {
        notificationManager.ShowMessage("Facebook sync is disabled!");
        notificationManager.loading.loading = false;
        
    }

    /// <summary>
    /// Waits the given number of seconds, then acts only if the connection is still down and the
    /// panel is still open. It then shows a message, hides the loading indicator and closes the
    /// innermost open layer. If the connection came back in the meantime, it does nothing.
    /// </summary>
    IEnumerator ShowNetworkError(int seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (!internetManager.isInternetAvailable && PanelParty.activeInHierarchy)
        {
            notificationManager.ShowMessage("No internet available");
            notificationManager.loading.loading = false;
            closePartyMenu();
        }
    }

    #endregion

}
