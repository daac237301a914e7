/*
 * Lists the game-log stories read from the game-log file in a scroll view and lets the player
 * share one or add a new one. The ShareScrollListManager base is given the title, the item source
 * and a stored last list. PopulateList runs every frame while the component is enabled. Choosing
 * an item hides the list and opens the share dialog in story mode, whose share action posts
 * through the base and also to Google when it is selected. Adding a story goes through the input
 * dialog and appends the text to the game-log file.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RM;
using FM;
using UnityEngine.UI;
using UM;
using UTwitter;

/**
 * Manager of GameLog menu, this one menu will insert all gamelogs in json files, than you can
 * choose what gamelog you want share.
 * Note: this script refers in each scroll element you have button and take optional arguments:
 * image (for gamelog is null) and title.
 * */
public class GameLogMenuManager : ShareScrollListManager{

    private FacebookManager facebookConnector;
    private TwitterManager twitterConnector;
    private GoogleManager googleConnector;
    /// <summary>
    /// Set by Instance; Enable and Disable go through this static reference, so Instance must have
    /// found this object before either of them runs.
    /// </summary>
    private static GameLogMenuManager gameLogMenuManager;
    private List<ScrollListItem> lastListGamelog;
    public GameObject ScrollViewGamelog;
    public Button AddStoryBt;
    private InputDialogPanelManager inputDialogMg;
    public static GameLogMenuManager Instance()
    {
        if (!gameLogMenuManager)
        {
            gameLogMenuManager = FindObjectOfType(typeof(GameLogMenuManager)) as GameLogMenuManager;
        }
        return gameLogMenuManager;
    }

    public override void Enable()
    {
        AddStoryBt.gameObject.SetActive(true);
        gameLogMenuManager.enabled = true;
        ScrollViewGamelog.SetActive(true);
        base.Enable();
    }
    public override void Disable()
    {
        AddStoryBt.gameObject.SetActive(false);
        ScrollViewGamelog.SetActive(false);
        gameLogMenuManager.enabled = false;
        base.Disable();
    }

    public override void Awake()
    {
        base.Awake();
        googleConnector = GoogleManager.Instance();
        twitterConnector = TwitterManager.Instance();
        facebookConnector = FacebookManager.Instance();
        // The game-log file is written before anything reads it, and the last list starts empty,
        // not null.
        FileManager.WriteGamelogFile();
        this.lastListGamelog = new List<ScrollListItem>();
        AddStoryBt.onClick.RemoveAllListeners();
        AddStoryBt.onClick.AddListener(AddStoryClick);

        this.inputDialogMg = InputDialogPanelManager.Instance();
    }

	public void Update()
	{
		// Runs every frame while enabled; Disable turns the component off, which stops this
		// polling while the share dialog is open.
		PopulateList();
	}

    /// <summary>
    /// Get the title of menu name
    /// </summary>
    /// <returns>get the title of menu name</returns>
    protected override string getTitle()
    {
        return ResourceManager.SUBMENU_HISTORY_TITLE;
    }
    /// <summary>
    /// Load GameLog file
    /// </summary>
    /// <returns>get a list of all GameLog Items</returns>
    protected override List<ScrollListItem> getItemList()
    {
        return FileManager.LoadGamelogFromFile();
    }
    /// <summary>
    /// get the last list, normally call to create a comparation if both list are the same!
    /// </summary>
    /// <returns>Return the last list of Gamelog items</returns>
    protected override List<ScrollListItem> getLastList()
    {
        return this.lastListGamelog;
    }

    protected override void setLastList(List<ScrollListItem> LastList)
    {
        this.lastListGamelog = LastList;
    }

    protected override void Share(string message = null, string title = null)
    {
        // For game logs the title is always passed as null. After the base share, Google is posted
        // only if its button was left selected, and the list is re-enabled first.
        base.Share(message, null);
        if (this.shareModalPanel.googleButton.IsInteractable())
        {
            Enable();
            ShareGoogle();
        }
    }

    protected override void ShareDialogBox(ScrollListItem item)
    {
        DeleteAllPreviousRequests();
        // Hides and stops the list before the dialog opens; passing gameLogMenuManager as the
        // component makes Choice take the story layout.
        Disable();
        string story = item.description;
        string message = item.description;

        this.shareModalPanel.Choice("Post to wall", story, "Share", delegate { Share(message); }, Cancel, gameLogMenuManager);
    }

    public override void ShareFb(string story, string title = null)
    {

        // The post is wrapped in an action that the connector runs through
        // ExecuteActionAfterLogin; the title argument is ignored.
        Action action = () => facebookConnector.PublishStory(story);

        facebookConnector.ExecuteActionAfterLogin(action);
    }
    public override void ShareTw(string story, string title = null)
    {
        Action action = () =>
        {
            // The tweet is the story followed by the TWITTER_PROFILE constant, and it is posted by
            // a coroutine started on this component.
            string content = story + ResourceManager.TWITTER_PROFILE;
            StartCoroutine(twitterConnector.PostTweet(twitterConnector.AccessTokenResponse, twitterConnector.OnPostTweet, content));
        };
        twitterConnector.ExecuteActionAfterLogin(action);
    }
    public void ShareGoogle()
    {
        googleConnector.ExecuteActionAfterLogin(() => StartCoroutine(googleConnector.PostWall()));
    }
    private void AddStoryClick()
    {
        this.inputDialogMg.Choice("Add Story", ResourceManager.ADD_STORY_PLACE_HOLDER_TEXT, "Add", CreateStory);
    }

    private void CreateStory()
    {
        // The typed text is read from the input dialog's description Text when the player
        // confirms; the dialog closes right after, whether or not a story was added.
        String description_text = inputDialogMg.description.text;
        if (String.IsNullOrEmpty(description_text))
        {
            this.notification.ShowMessage("You cannot add a empty story!");
        }
        else
        {
            FileManager.AddNewStory(description_text);
        }

    }

}
