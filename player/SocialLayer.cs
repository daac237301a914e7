// The social layer every scene holds: notices, loading, internet icon, social toolbar, share
// overlay with its lists, the share, input and generic dialogs, the party panels, and the database
// and social managers.
using UnityEngine;
using UnityEngine.UI;
using UTwitter;
using static Build;

public static class SocialLayer
{
    public static void Add(string shortCutsTag)
    {
        // The social UI gets its own canvas, separate from each scene's "Canvas"; its managers sit
        // under it.
        var canvas = Go("SocialCanvas");
        var managers = Go("SocialManagers", canvas);

        var notification = Add<NotificationManager>(managers);
        notification.NotificationPanel = Go("NotificationPanel", canvas, false);
        notification.NotificationText = Label("NotificationText", notification.NotificationPanel);
        // The loading manager's panel is a hidden "Loading..." label.
        Add<LoadingManager>(managers).loadingPanel = Label("LoadingPanel", canvas, "Loading...", false).gameObject;

        var internet = Add<InternetManager>(managers);
        // The internet icon is a button; its two states use blank sprites named "internet-on" and
        // "internet-off".
        internet.internetIcon = Button("InternetIcon", canvas, "Internet");
        internet.internetOn = Blank("internet-on");
        internet.internetOff = Blank("internet-off");

        // These nine managers are added by Type, with no fields set here.
        foreach (var type in new[] { typeof(UserManager), typeof(StoryManager), typeof(ShareFileManager), typeof(ShareImageManager),
            typeof(ShareVideoManager), typeof(RequestManager), typeof(PartyMemberManager), typeof(PartyRelationshipManager), typeof(ShortCutsManager) })
            managers.AddComponent(type);

        // Social toolbar
        var toolbar = Go("SocialToolbar", canvas);
        // The toolbar object itself carries SocialOverworldManager; the record button has an extra
        // Image child.
        var social = Add<SocialOverworldManager>(toolbar);
        social.prtScButton = Button("ScreenshotButton", toolbar, "Screenshot");
        social.recButton = Button("RecordButton", toolbar, "Record");
        Image("RecImage", social.recButton.gameObject);
        social.partyButton = Button("PartyButton", toolbar, "Party");
        social.craftButton = Button("CraftButton", toolbar, "Craft");
        // RecIcon is visible and tagged "RecBt".
        Image("RecIcon", toolbar, true).gameObject.tag = "RecBt";
        // The shortcut object's tag comes from the scene: shortCutsMain, shortCutsOverworld or
        // shortCutsCombat. Its ScreenshotMovie starts disabled.
        var shortCuts = Go("ShortCuts", canvas, true, shortCutsTag);
        Add<ScreenshotMovie>(shortCuts).enabled = false;

        // Share overlay
        var shareBg = Go("ShareOverlay", canvas, false);
        var shareMenu = Add<ShareMenuManager>(Go("ShareMenuManager", managers));
        shareMenu.enabled = false;
        shareMenu.shareBgPanel = shareBg;
        shareMenu.shareMenuPanel = Go("ShareMenu", shareBg);
        shareMenu.videoClipMenuButton = Button("VideoClips", shareMenu.shareMenuPanel, "Video Clips");
        shareMenu.screenshotMenuButton = Button("Screenshots", shareMenu.shareMenuPanel, "Screenshots");
        shareMenu.broadcastMenuButton = Button("Broadcast", shareMenu.shareMenuPanel, "Broadcast");
        shareMenu.gameLogMenuButton = Button("GameLog", shareMenu.shareMenuPanel, "Game Log");
        shareMenu.backShareMenuButton = Button("Back", shareMenu.shareMenuPanel, "Back");

        // The select panel's title, back button and item template are shared by all three list
        // managers below.
        var select = Go("SelectPanel", shareBg, false);
        var title = Label("Title", select);
        var back = Button("Back", select, "Back");
        var item = Go("ShareItem");
        var shareItem = Add<ShareItem>(item);
        item.AddComponent<Image>();
        shareItem.button = item.AddComponent<Button>();
        shareItem.description = Label("Description", item);
        shareItem.icon = Image("Icon", item);
        // The return value of Engine.Prefab is discarded here, and the lists keep the item object
        // itself as sampleButton.
        Engine.Prefab(item);

        // Disables the list, wires in the shared pieces and adds a hidden scroll view named by
        // view, with a "Content" child. It returns the same instance, so the caller's cast back to
        // the subclass succeeds.
        ShareScrollListManager List(ShareScrollListManager list, string view)
        {
            list.enabled = false;
            list.title = title;
            list.back = back;
            list.selectPanel = select;
            list.sampleButton = item;
            var scroll = Go(view, select, false);
            list.contentPanel = Go("Content", scroll).transform;
            return list;
        }
        var gameLog = (GameLogMenuManager)List(Add<GameLogMenuManager>(Go("GameLogMenu", managers)), "GameLogView");
        // contentPanel's parent is the scroll view made in List, so this stores that view's
        // GameObject.
        gameLog.ScrollViewGamelog = gameLog.contentPanel.parent.gameObject;
        // The Add Story button starts hidden and has no listener here.
        gameLog.AddStoryBt = Button("AddStory", select, "Add Story", null, false);
        var screenshots = (ScreenshotMenuManager)List(Add<ScreenshotMenuManager>(Go("ScreenshotMenu", managers)), "ScreenshotView");
        screenshots.ScrollViewScreenshots = screenshots.contentPanel.parent.gameObject;
        var videos = (VideoMenuManager)List(Add<VideoMenuManager>(Go("VideoMenu", managers)), "VideoView");
        videos.ScrollViewVideos = videos.contentPanel.parent.gameObject;

        // The three login managers start disabled, each with a hidden log-out button on the
        // overlay.
        var facebook = Add<FacebookManager>(Go("FacebookManager", managers));
        facebook.LogOutBt = Button("FacebookLogOut", shareBg, "Log out of Facebook", null, false);
        facebook.enabled = false;
        var google = Add<GoogleManager>(Go("GoogleManager", managers));
        google.LogOutBt = Button("GoogleLogOut", shareBg, "Log out of Google", null, false);
        google.enabled = false;
        var twitter = Add<TwitterManager>(Go("TwitterManager", managers));
        twitter.LogOutBt = Button("TwitterLogOut", shareBg, "Log out of Twitter", null, false);
        twitter.enabled = false;

        // Share dialog
        var dialog = Go("ShareDialog", canvas, false);
        // ShareModalPanelManager is wired to a hidden dialog with title, description, edit field,
        // icon, message and answer buttons.
        var share = Add<ShareModalPanelManager>(managers);
        share.dialoglPanelObject = dialog;
        share.title = Label("Title", dialog);
        share.description = Label("Description", dialog);
        share.TitleEditField = Input("TitleEdit", dialog);
        share.editButton = Button("Edit", dialog, "Edit");
        share.iconImage = Image("Icon", dialog);
        share.message = Input("Message", dialog);
        share.yesButton = Button("Yes", dialog, "Yes");
        share.noButton = Button("No", dialog, "No");
        share.cancelButton = Button("Cancel", dialog, "Cancel");
        share.fbButton = Button("Facebook", dialog, "Facebook");
        share.twButton = Button("Twitter", dialog, "Twitter");
        share.ytButton = Button("YouTube", dialog, "YouTube");
        share.googleButton = Button("Google", dialog, "Google");
        // The YouTube and Google buttons start non-interactable.
        share.ytButton.interactable = share.googleButton.interactable = false;

        // Input dialog
        var inputPanel = Go("InputDialog", canvas, false);
        var input = Add<InputDialogPanelManager>(managers);
        input.InputPanelObject = inputPanel;
        input.title = Label("Title", inputPanel);
        var field = Input("Input", inputPanel);
        // The cast succeeds because Build.Input always sets placeholder to a Text.
        input.placeHolder = (Text)field.placeholder;
        // description is the field's typed-text child, not a separate label.
        input.description = field.textComponent;
        input.yesButton = Button("Yes", inputPanel, "Yes");
        input.noButton = Button("No", inputPanel, "No");
        input.cancelButton = Button("Cancel", inputPanel, "Cancel");

        // Generic dialog
        var genericPanel = Go("GenericDialog", canvas, false);
        var generic = Add<GenericModalPanelManager>(managers);
        generic.modalPanelObject = genericPanel;
        generic.title = Label("Title", genericPanel);
        generic.description = Label("Description", genericPanel);
        generic.iconImage = Image("Icon", genericPanel);
        generic.dontAskToogle = Toggle("DontAsk", genericPanel, "Don't ask again");
        generic.yesButton = Button("Yes", genericPanel, "Yes");
        generic.noButton = Button("No", genericPanel, "No");
        generic.cancelButton = Button("Cancel", genericPanel, "Cancel");

        // Party
        var party = Add<PartyManager>(managers);
        party.PanelParty = Go("PartyPanel", canvas, false);
        party.AllFriendsBt = Button("All", party.PanelParty, "All");
        party.FbFriendsBt = Button("Facebook", party.PanelParty, "Facebook");
        party.TwFriendsBt = Button("Twitter", party.PanelParty, "Twitter");
        party.RefreshBt = Button("Refresh", party.PanelParty, "Refresh");
        party.SettingsBt = Button("Settings", party.PanelParty, "Settings");
        party.FriendsGridView = Go("AllView", party.PanelParty, false);
        party.FbGridView = Go("FacebookView", party.PanelParty, false);
        party.TwGridView = Go("TwitterView", party.PanelParty, false);
        party.ContentPanelFriends = Go("Content", party.FriendsGridView).transform;
        party.ContentPanelFbFriends = Go("Content", party.FbGridView).transform;
        party.ContentPanelTwFriends = Go("Content", party.TwGridView).transform;
        // The party panel has its own hidden log-out buttons, separate from those on the share
        // overlay.
        party.fbLogOutBtParty = Button("FacebookLogOut", party.PanelParty, "Log out of Facebook", null, false);
        party.twLogOutBtParty = Button("TwitterLogOut", party.PanelParty, "Log out of Twitter", null, false);
        // Friend row template: name, photo, skill image, a preset "Waterspout" description, and
        // Select and Permission buttons.
        var friend = Go("FriendItem");
        var friendItem = Add<FriendSkillItem>(friend);
        friendItem.FriendName = Label("Name", friend);
        friendItem.FriendPhoto = Image("Photo", friend);
        friendItem.SkillImage = Image("Skill", friend);
        friendItem.SkillDescription = Label("SkillDescription", friend, "Waterspout");
        friendItem.SelectFriendBt = Button("Select", friend, "Select");
        friendItem.FriendPermissionBt = Button("Permission", friend, "Permission");
        party.friendSampleButton = Engine.Prefab(friend);

        var settings = Add<SettingsPartyManager>(managers);
        // The settings manager holds the same PartyManager built above.
        settings.partyManager = party;
        settings.settingsPanel = Go("PartySettings", canvas, false);
        settings.sycnFbToogle = Toggle("SyncFacebook", settings.settingsPanel, "Facebook");
        settings.sycnTwToogle = Toggle("SyncTwitter", settings.settingsPanel, "Twitter");
        settings.sycnAllBt = Button("Sync", settings.settingsPanel, "Sync");

        // The permissions panel starts hidden, with two toggles and an Accept button.
        var permissions = Add<FriendPermissionsManager>(managers);
        permissions.FriendPermissionPanel = Go("FriendPermissions", canvas, false);
        permissions.NormalToogle = Toggle("Normal", permissions.FriendPermissionPanel, "Normal");
        permissions.FreePassToogle = Toggle("FreePass", permissions.FriendPermissionPanel, "Free pass");
        permissions.AcceptBt = Button("Accept", permissions.FriendPermissionPanel, "Accept");
    }
}
