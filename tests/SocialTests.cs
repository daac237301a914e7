/*
 * Works the share overlay's game log: adding stories, posting them to Facebook and Google,
 * answering the duplicate-story question, and logging in and out. AddStory and Share chain the
 * overlay's dialogs in the order the UI needs: open the list item, tick the networks, then press
 * Yes. Notices share one timer, so Notice reads the screen frame by frame, and tests wait 3.2
 * seconds before expecting a new one.
 */
using System.Linq;
using RM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : PlayerTest
{
    const string List = "SocialCanvas/ShareOverlay/SelectPanel/";
    const string Dialog = "SocialCanvas/ShareDialog/";

    void AddStory(string story)
    {
        // Opens the input dialog, types the story and confirms, so the story appears in the game
        // log under its own name.
        Do("click " + List + "AddStory", "type SocialCanvas/InputDialog/Input " + story, "click SocialCanvas/InputDialog/Yes");
    }

    void Share(string story, params string[] networks)
    {
        // The story is found by its text, so a story must be added before it can be shared.
        Do("click " + List + "GameLogView/Content/" + story);
        foreach (string network in networks) Do("click " + Dialog + network);
        Do("click " + Dialog + "Yes");
    }

    /// <summary>Clicks and reads the screen frame by frame until the notice shows (the notice timer is shared by every notice).</summary>
    string Notice(string path, string notice)
    {
        // Reads the screen after each single frame instead of using longer waits, so a short-lived
        // notice is caught. It gives up after 10 frames.
        Engine.Click(Engine.FindPath(path));
        for (int frame = 0; frame < 10 && !Screen().Contains(notice); frame++) Engine.Frame();
        return Screen();
    }

    void OpenGameLog() { Do("wait 1.2", "click Canvas/MainMenuPanel/Share", "click SocialCanvas/ShareOverlay/ShareMenu/GameLog"); }

    [Fact]
    public void NoticesInternetIconAndOverlayMenu()
    {
        // The two-second wait lets the internet check finish before the icon is clicked.
        Do("wait 2");
        Assert.Contains("NotificationText:  Internet is available!", Notice("SocialCanvas/InternetIcon", "Internet is available!"));
        Assert.Contains("Craft is currrently not supported", Notice("SocialCanvas/SocialToolbar/CraftButton", "Craft is"));
        // 3.2 seconds is enough for the notice to hide.
        Do("wait 3.2");
        Assert.DoesNotContain("NotificationText", Screen());
        Do("click Canvas/MainMenuPanel/Share");
        Assert.Contains("Broadcast is currrently not supported", Notice("SocialCanvas/ShareOverlay/ShareMenu/Broadcast", "Broadcast is"));
        Do("click SocialCanvas/ShareOverlay/ShareMenu/Back");
        Assert.DoesNotContain("ShareOverlay", Screen());
    }

    [Fact]
    public void GameLogAddsStoriesAndRefusesAnEmptyOne()
    {
        OpenGameLog();
        AddStory("Met a dragon");
        Assert.Contains("GameLogView/Content/ShareItem(Clone)/Description: Met a dragon", Screen());
        // The type command with no text leaves the input empty, which is refused with a notice.
        Do("click " + List + "AddStory", "type SocialCanvas/InputDialog/Input", "click SocialCanvas/InputDialog/Yes");
        Assert.Contains("You cannot add a empty story!", Screen());
        // Yes with no network ticked is refused, and the dialog keeps its Post to wall title.
        Do("click " + List + "GameLogView/Content/Met a dragon", "click " + Dialog + "Yes");
        Assert.Contains("Please choose one or more social networks", Screen());
        Assert.Contains(Dialog + "Title: Post to wall", Screen());
    }

    [Fact]
    public void FacebookLogInShareDuplicateQuestionAndLogOut()
    {
        OpenGameLog();
        AddStory("First steps");
        Do("click " + List + "GameLogView/Content/First steps", "click " + Dialog + "Facebook");
        Assert.Contains("SocialCanvas/LoadingPanel: Loading...", Notice(Dialog + "Yes", "Loading..."));
        WaitFor("Your Facebook post has been shared!");
        // The Facebook id, first name and age range are those the test server returns, stored in
        // PlayerPrefs at login.
        Assert.Equal("1001", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FACEBOOK_ID));
        Assert.Equal("Arthur", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FIRST_NAME));
        Assert.Equal("min21", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_AGE_RANGE));
        // The new user's id comes back once, so the share has one request
        Assert.Single(RequestManager.Instance().currentRequests);
        AddStory("Beat the ogre");
        // Waits out the first share's notice before the next share.
        Do("wait 3.2");
        Share("Beat the ogre", "Facebook");
        Assert.Contains("Your Facebook post has been shared!", WaitFor("Your Facebook post has been shared!"));
        Do("wait 1");
        Assert.Contains("POST /user/update", string.Join("\n", server.Calls));
        // Polls for up to 5 seconds until the server holds the story record. The loop on the next
        // line then waits for a request linked to it by StoryID.
        for (int i = 0; i < 25 && !server.Records("story").Any(s => ((string)s["Description"]).StartsWith("Beat the ogre")); i++) Do("wait 0.2");
        var story = server.Records("story").Last(s => ((string)s["Description"]).StartsWith("Beat the ogre"));
        for (int i = 0; i < 25 && !server.Records("request").Any(r => (int?)r["StoryID"] == (int)story["id"]); i++) Do("wait 0.2");
        Assert.Contains(server.Records("request"), r => (int?)r["StoryID"] == (int)story["id"] && (string)r["SocialNetwork"] == "Facebook");
        // Sharing the same story again asks first. DontAsk stores the answer in
        // DUPLICATE_REQUEST_PERMISSION, and Yes sends the post, which Facebook refuses as a
        // repeat.
        Share("Beat the ogre", "Facebook");
        Assert.Contains("GenericDialog/Title: Duplicate story", WaitFor("GenericDialog/Title"));
        Do("click SocialCanvas/GenericDialog/DontAsk", "click SocialCanvas/GenericDialog/Yes", "wait 1");
        Assert.Contains("You can not share the same facebook message twice", WaitFor("You can not share"));
        Assert.True(UM.Utils.GetBool(ResourceManager.DUPLICATE_REQUEST_PERMISSION));
        Do("click SocialCanvas/ShareOverlay/FacebookLogOut");
        Assert.Equal("", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_ACCESS_TOKEN));
    }

    [Fact]
    public void GoogleLogInRefreshesAnInvalidTokenAndPosts()
    {
        OpenGameLog();
        Do("wait 1");
        // Calls the Google share directly, which logs in against the test server and stores a
        // refresh token.
        GameLogMenuManager.Instance().ShareGoogle();
        Do("wait 2");
        Assert.NotEqual("", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_REFRESH_TOKEN));
        Do("wait 1");
        Assert.Equal("3001", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_GOOGLE_ID));
        Assert.Contains(server.Posts, p => p.StartsWith("google "));
        // The token's hour runs out in the same session: it is refreshed and the new one kept
        string first = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN);
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        var issued = (System.Collections.Generic.Dictionary<string, System.DateTime>)typeof(StandInServer).GetField("issued", flags).GetValue(server);
        // Moves the token's issue time back one hour inside the server, under the lock on its
        // codes field. The next request then finds the token expired, and the game fetches and
        // keeps a new one.
        lock (typeof(StandInServer).GetField("codes", flags).GetValue(server)) issued[first] = System.DateTime.UtcNow.AddHours(-1);
        Do("wait 1");
        Assert.NotEqual(first, PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN));
        // With an unusable stored token, returning to the share overlay must call the token
        // endpoint again. The count taken on the next line shows whether that happens.
        PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_GOOGLE_ACCESS_TOKEN, "expired");
        int refreshes = server.Calls.Count(c => c.Path.EndsWith("oauth2/v4/token"));
        Do("load MainMenu", "wait 1.2", "click Canvas/MainMenuPanel/Share", "wait 1");
        Assert.True(server.Calls.Count(c => c.Path.EndsWith("oauth2/v4/token")) > refreshes);
        Assert.Contains("GoogleLogOut/Text: Log out of Google", Screen());
    }

    [Fact]
    public void RequestsAreRemovedByStoryAndByFileId()
    {
        var requests = RequestManager.Instance();
        requests.currentRequests.Add(new Request { SocialNetwork = "Facebook", StoryID = 5 });
        requests.currentRequests.Add(new Request { SocialNetwork = "Twitter", FileID = 7 });
        // No request has story 6, so nothing is removed. A request is removed only when both the
        // network and the given story ID or file ID match.
        requests.DeleteRequestSocialNetwork("Facebook", 6, null);
        Assert.Equal(2, requests.currentRequests.Count);
        requests.DeleteRequestSocialNetwork("Facebook", 5, null);
        requests.DeleteRequestSocialNetwork("Twitter", null, 7);
        Assert.Empty(requests.currentRequests);
    }
}
