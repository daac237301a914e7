/*
 * Checks the party panel against the test server: syncing Facebook and Twitter friends, picking a
 * friend whose skill appears in combat, changing a friend's permission, and saving the sync
 * toggles. OpenAndSync waits two seconds for the social toolbar, opens the party settings, ticks
 * the chosen networks and presses Sync. Later steps poll the screen, because the friend lists
 * arrive from the server over several frames.
 */
using System.Linq;
using RM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartyTests : PlayerTest
{
    const string Party = "SocialCanvas/PartyPanel/";

    void OpenAndSync(bool facebook, bool twitter)
    {
        Do("wait 2", "click SocialCanvas/SocialToolbar/PartyButton");
        Assert.Contains("SocialCanvas/PartySettings/Sync/Text: Sync", Screen());
        if (facebook) Do("click SocialCanvas/PartySettings/SyncFacebook");
        if (twitter) Do("click SocialCanvas/PartySettings/SyncTwitter");
        Do("click SocialCanvas/PartySettings/Sync");
    }

    [Fact]
    public void FriendsWhoPlayArePickedOnceAndGivenAPermission()
    {
        OpenAndSync(true, true);
        // Polls up to 60 times at 0.2 seconds each, about 12 seconds, until all three expected
        // names are on screen.
        for (int i = 0; i < 60 && !new[] { "Name: ana_lee", "Name: Ana Lee", "Name: Bo Chen" }.All(Screen().Contains); i++) Do("wait 0.2");
        string screen = Screen();
        Assert.Contains(Party + "AllView/Content/FriendItem(Clone)/Name: Ana Lee", screen);
        Assert.Contains(Party + "AllView/Content/FriendItem(Clone)/Name: Bo Chen", screen);
        // The third friend is left out of the list.
        Assert.DoesNotContain("Cy Moor", screen);
        Assert.True(UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB) && UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW));
        Do("wait 1", "click " + Party + "AllView/Content/Ana Lee/Select", "wait 1");
        // Selecting a friend saves them as the party skill friend and sends a relationship status
        // change of disable to the server.
        Assert.Equal("Ana Lee", FM.FileManager.GetDummySkillParty()["friendName"]);
        Assert.Contains(server.Calls, c => c.Path == "party/relationship/status/change" && c.Form["status"] == "disable");

        Do("click SocialCanvas/SocialToolbar/PartyButton");
        WaitFor("AllView/Content/FriendItem(Clone)/Name: Bo Chen", 12);
        Do("wait 1", "click " + Party + "AllView/Content/Bo Chen/Permission", "wait 1");
        Assert.True(Find<Toggle>("SocialCanvas/FriendPermissions/Normal").isOn);
        Do("click SocialCanvas/FriendPermissions/FreePass", "click SocialCanvas/FriendPermissions/Accept", "wait 1");
        // Accepting FreePass changes the permission from Normal and sends it to the server as 1.
        Assert.Contains(server.Calls, c => c.Path == "party/relationship/permission/change" && c.Form["permission"] == "1");
        Do("click " + Party + "AllView/Content/Bo Chen/Select", "wait 1");
        // Selecting the second friend does not replace the friend saved first.
        Assert.Equal("Ana Lee", FM.FileManager.GetDummySkillParty()["friendName"]);

        Do("load TutorialCombat", "wait 1");
        // With a party friend saved, the combat scene shows the friend's skill.
        Assert.Contains("Canvas/FriendSkill/Text: Friend's skill", Screen());
    }

    [Fact]
    public void ADisabledNetworkTabSaysSo()
    {
        OpenAndSync(true, false);
        Do("wait 2", "click " + Party + "Twitter");
        Assert.False(UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW));
        Assert.Contains("NotificationText", Screen());
        Assert.DoesNotContain("TwitterView", Screen());
    }

    [Theory]
    [InlineData(true, true, true, true)]
    [InlineData(true, false, true, false)]
    [InlineData(false, true, false, true)]
    [InlineData(false, false, false, false)]
    public void SyncSettingsAreSaved(bool facebook, bool twitter, bool savedFacebook, bool savedTwitter)
    {
        UM.Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_FB, true);
        UM.Utils.SetBool(ResourceManager.PLAYER_PREFS_PARTY_TW, true);
        var settings = SettingsPartyManager.Instance();
        // Both prefs start true and are then set from the toggles. Across the four rows, the saved
        // values always match the toggle states.
        settings.sycnFbToogle.isOn = facebook;
        settings.sycnTwToogle.isOn = twitter;
        settings.SycnFriends();
        Assert.Equal(savedFacebook, UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_FB));
        Assert.Equal(savedTwitter, UM.Utils.GetBool(ResourceManager.PLAYER_PREFS_PARTY_TW));
    }
}
