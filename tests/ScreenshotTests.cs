/*
 * Captures a screenshot from the social toolbar, finds it in the screenshot list, and shares it to
 * Facebook and Twitter. The test checks the requests the test server records. A second test checks
 * that recording is refused on this platform with a notice.
 */
using System.IO;
using System.Linq;
using RM;
using UnityEngine;
using Xunit;

public class ScreenshotTests : PlayerTest
{
    [Fact]
    public void ScreenshotIsCapturedListedAndSharedToFacebookAndTwitter()
    {
        Do("wait 1.2", "click SocialCanvas/SocialToolbar/ScreenshotButton");
        Assert.Contains("Screenshot Captured!", WaitFor("Screenshot Captured!", 4));
        // Single fails if the capture wrote no PNG or more than one.
        string file = Directory.GetFiles(Application.dataPath + ResourceManager.SCREEN_FOLDER, "*.png").Single();
        Do("click Canvas/MainMenuPanel/Share", "click SocialCanvas/ShareOverlay/ShareMenu/Screenshots");
        Assert.Contains("ScreenshotView/Content/ShareItem(Clone)/Description: " + Path.GetFileName(file), Screen());
        // The list icon keeps the screen's full width.
        Assert.Equal(UnityEngine.Screen.width, Find<UnityEngine.UI.Image>("SocialCanvas/ShareOverlay/SelectPanel/ScreenshotView/Content/ShareItem(Clone)/Icon").sprite.texture.width);
        Do("click SocialCanvas/ShareOverlay/SelectPanel/ScreenshotView/Content/ShareItem(Clone)",
            "click SocialCanvas/ShareDialog/Facebook", "click SocialCanvas/ShareDialog/Twitter", "type SocialCanvas/ShareDialog/Message My castle", "click SocialCanvas/ShareDialog/Yes");
        // A Facebook photo upload whose source begins with "<" and a tweet carrying media_ids mark
        // the two shares. The loop below waits up to 100 × 0.2 = 20 seconds for both.
        System.Func<StandInServer.Call, bool> photo = c => c.Path == "graph.facebook.com/me/photos" && c.Form["source"].StartsWith("<"),
            tweet = c => c.Path == "api.twitter.com/1.1/statuses/update.json" && c.Form.ContainsKey("media_ids");
        for (int i = 0; i < 100 && !(server.Calls.Any(photo) && server.Calls.Any(tweet)); i++) Do("wait 0.2");
        Assert.Contains(server.Calls, c => photo(c));
        Assert.Contains(server.Calls, c => tweet(c));
        // The same photo and message again: only a status message may not repeat
        UM.Utils.SetBool(ResourceManager.DUPLICATE_REQUEST_PERMISSION, true);
        // Waiting 3.2 seconds lets the earlier notice clear, so the next share notice can be read.
        Do("wait 3.2", "click SocialCanvas/ShareOverlay/SelectPanel/ScreenshotView/Content/ShareItem(Clone)",
            "click SocialCanvas/ShareDialog/Facebook", "type SocialCanvas/ShareDialog/Message My castle", "click SocialCanvas/ShareDialog/Yes");
        Assert.Contains("Your Facebook post has been shared!", WaitFor("Your Facebook post has been shared!", 10));
    }

    [Fact]
    public void RecordingIsNotSupportedHere()
    {
        Do("click SocialCanvas/SocialToolbar/RecordButton");
        Assert.Contains("Record is currrently not supported in MAC OSX/Linux", Screen());
    }
}
