/*
 * Logs in to Twitter through the share overlay, tweets a story, tweets it again after the server
 * restarts, and logs out. A second test checks that a stored token with a wrong secret is refused.
 * Tweet opens a game log story, ticks Twitter and presses Yes. The restarted server's records show
 * what the second round sent.
 */
using System.Linq;
using RM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TwitterTests : PlayerTest
{
    const string List = "SocialCanvas/ShareOverlay/SelectPanel/";

    void Tweet(string story)
    {
        Do("click " + List + "GameLogView/Content/" + story, "click SocialCanvas/ShareDialog/Twitter", "click SocialCanvas/ShareDialog/Yes");
    }

    [Fact]
    public void LogInTweetAStoryTwiceAndLogOut()
    {
        Do("wait 1.2", "click Canvas/MainMenuPanel/Share", "click SocialCanvas/ShareOverlay/ShareMenu/GameLog",
            "click " + List + "AddStory", "type SocialCanvas/InputDialog/Input Left the village", "click SocialCanvas/InputDialog/Yes");
        Tweet("Left the village");
        Assert.Contains("Your Tweet has been shared!", WaitFor("Your Tweet has been shared!"));
        Assert.Equal("2001", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_ID));
        // The server restarts: the login kept in PlayerPrefs still tweets
        var restarted = StartServer();
        try
        {
            // The 3.2 second wait clears the first tweet's notice. The new story holds the
            // character name, a hyphen, and a hyphenated word.
            Do("wait 3.2", "click " + List + "AddStory", "type SocialCanvas/InputDialog/Input Arthur - Crossed the half-built bridge", "click SocialCanvas/InputDialog/Yes");
            Tweet("Arthur - Crossed the half-built bridge");
            Assert.Contains("Your Tweet has been shared!", WaitFor("Your Tweet has been shared!"));
            // The tweet sent to the new server starts with the story and ends with the game's
            // Twitter profile text.
            Assert.Contains(restarted.Posts, p => p.StartsWith("twitter Arthur - Crossed the half-built bridge") && p.EndsWith(ResourceManager.TWITTER_PROFILE));
            Do("wait 3.2");
            Tweet("Arthur - Crossed the half-built bridge");
            // Tweeting the same story again brings up the duplicate dialog. Its Yes then leads to
            // Twitter's refusal of a repeated message.
            Assert.Contains("This story was already shared in Twitter", WaitFor("GenericDialog/Title"));
            Assert.Contains(restarted.Records("request"), r => (string)r["SocialNetwork"] == "Twitter" && r["StoryID"] != null);
            // The request keeps the text after the name, hyphen and all
            Assert.Contains(restarted.Records("request"), r => ((string)r["Description"] ?? "").StartsWith("Crossed the half-built bridge\n"));
            Do("click SocialCanvas/GenericDialog/Yes");
            Assert.Contains("You can not share the same twitter message twice", WaitFor("You can not share"));
            Assert.Contains("SocialCanvas/ShareOverlay/TwitterLogOut/Text", Screen());
            Do("click SocialCanvas/ShareOverlay/TwitterLogOut");
            Assert.Equal("", PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            System.Environment.SetEnvironmentVariable("SOCIAL_API_URL", server.Url);
        }
    }

    [Fact]
    public void AWrongSecretIsRefusedAndTheLogOutButtonStaysHidden()
    {
        PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN, "2001-access-unknown");
        PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN_SECRET, "wrong");
        var button = Find<Button>("SocialCanvas/PartyPanel/TwitterLogOut");
        // The button is forced visible so that hiding it can only come from the credential check.
        button.gameObject.SetActive(true);
        UTwitter.TwitterManager.Instance().VerifyCredencials(button);
        Do("wait 1");
        // The check refuses the wrong secret and hides the log out button.
        Assert.False(button.gameObject.activeSelf);
    }
}
