/*
 * Drives the main menu and the character creator with the player's click and type commands, then
 * checks PlayerPrefs, the save files, the stored character record and the screen text.
 * CreateCharacter sets the alignment, background and name in the creator's tab order: each field
 * panel is opened by its tab button before its field is clicked or typed. Each test gets a fresh
 * data folder from the base class, so state it seeds stays in that folder.
 */
using System.IO;
using RM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : PlayerTest
{
    /// <summary>
    /// Every creator path in these tests starts with this panel prefix.
    /// </summary>
    const string Creator = "Canvas/CharacterCreatorPanel/";

    /// <summary>
    /// Leaves the creator open on the Base tab with the name typed and does not press Done, so each
    /// caller decides when to save.
    /// </summary>
    void CreateCharacter(string alignment, string background, string name)
    {
        Do("click Canvas/MainMenuPanel/NewGame",
            "click " + Creator + "ButtonsPanel/Alignment", "click " + Creator + "FieldsPanel/AlignmentPanel/" + alignment,
            "click " + Creator + "ButtonsPanel/Background", "click " + Creator + "FieldsPanel/BackgroundPanel/" + background,
            "click " + Creator + "ButtonsPanel/Base", "type " + Creator + "FieldsPanel/BaseInfoPanel/Name " + name);
    }

    [Fact]
    public void NewGameClearsTheSavedGameAndOpensTheCreator()
    {
        // Seeds a saved name, a game log and a party skill file so the test can show that New Game
        // removes all three before the creator opens.
        PlayerPrefs.SetString("character_name", "Old");
        FM.FileManager.WriteGamelogFile();
        FM.FileManager.WritePartySkillFile("link", "Friend", 10);
        Do("click Canvas/MainMenuPanel/NewGame");
        Assert.False(PlayerPrefs.HasKey("character_name"));
        Assert.False(File.Exists(ResourceManager.GAMELOG_FOLDER + ResourceManager.GAMELOG_FILE));
        Assert.Null(FM.FileManager.GetDummySkillParty());
        // The creator opens on the Base tab, and the main menu panel is no longer on screen.
        Assert.Contains(Creator + "ButtonsPanel/Base/Text: Base [off]", Screen());
        Assert.DoesNotContain("MainMenuPanel", Screen());
    }

    [Fact]
    public void TabsSwitchPanels()
    {
        Do("click Canvas/MainMenuPanel/NewGame", "click " + Creator + "ButtonsPanel/Personality");
        string screen = Screen();
        Assert.Contains("PersonalityPanel", screen);
        Assert.DoesNotContain("BaseInfoPanel", screen);
        Assert.Contains(Creator + "ButtonsPanel/Personality/Text: Personality [off]", screen);
    }

    /// <summary>
    /// Each row gives a background and its six expected stats in the order Strength, Vitality,
    /// Agility, Reflex, Intellect, Knowledge. For example, Hero expects 30, 10, 10, 0, 10, 0, and
    /// Avatar gives 15 and 5 to each of the three pairs.
    /// </summary>
    [Theory]
    [InlineData("Wanderer", 20, 0, 20, 0, 20, 0)]
    [InlineData("Hero", 30, 10, 10, 0, 10, 0)]
    [InlineData("Rebel", 10, 0, 30, 10, 10, 0)]
    [InlineData("Scholar", 10, 0, 10, 0, 30, 10)]
    [InlineData("Avatar", 15, 5, 15, 5, 15, 5)]
    public void BackgroundSetsAndShowsItsStats(string background, int strength, int vitality, int agility, int reflex, int intellect, int knowledge)
    {
        Do("click Canvas/MainMenuPanel/NewGame", "click " + Creator + "ButtonsPanel/Background", "click " + Creator + "FieldsPanel/BackgroundPanel/" + background);
        var record = MenuManager.GetInstance().ThisStoredCharacterInformation;
        Assert.Equal(background, record.CharacterBackground.ToString());
        int[] expected = { strength, vitality, agility, reflex, intellect, knowledge };
        string[] names = { "Strength", "Vitality", "Agility", "Reflex", "Intellect", "Knowledge" };
        for (int i = 0; i < names.Length; i++)
        {
            // Each name is parsed into the Stats enum so one loop checks both the stored record
            // and the StatsPanel text. A name missing from the enum throws instead of failing the
            // assert.
            Assert.Equal(expected[i], record.CharacterStats[(ResourceManager.Stats)System.Enum.Parse(typeof(ResourceManager.Stats), names[i])]);
            Assert.Contains("StatsPanel/" + names[i] + "/Value: " + expected[i], Screen());
        }
        Assert.Contains(background + "Text: ", Screen());
    }

    [Fact]
    public void DoneNeedsNameAlignmentAndBackground()
    {
        Do("click Canvas/MainMenuPanel/NewGame", "type " + Creator + "FieldsPanel/BaseInfoPanel/Name Arthur",
            "click " + Creator + "ButtonsPanel/Alignment", "click " + Creator + "FieldsPanel/AlignmentPanel/Neutral");
        // A name and an alignment alone leave Done disabled. It becomes clickable only once a
        // background is also chosen.
        Assert.False(Find<Button>(Creator + "Done").interactable);
        Do("click " + Creator + "ButtonsPanel/Background", "click " + Creator + "FieldsPanel/BackgroundPanel/Scholar");
        Assert.True(Find<Button>(Creator + "Done").interactable);
    }

    [Theory]
    [InlineData("Lawful", "Muscular", 5)]
    [InlineData("Neutral", "Hair", 2)]
    [InlineData("Chaotic", "Sociability", 5)]
    public void DoneSavesTheCharacterAndLoadsTheOverworld(string alignment, string trait, int value)
    {
        CreateCharacter(alignment, "Hero", "Arthur");
        Engine.Click(Engine.FindPath(Creator + "Done"));
        var loading = Find<MenuManager>("MenuManager").LoadLevelAsyncOp;
        // Holding back scene activation keeps the menu scene alive for one frame, so the finished
        // loading text can be read before the Overworld scene replaces it.
        loading.allowSceneActivation = false;
        Engine.Frame();
        Assert.Contains("Canvas/LoadingPanel/LoadingText: Loading complete", Screen());
        loading.allowSceneActivation = true;
        Player.Execute("wait 1");
        Assert.Equal("Overworld", Application.loadedLevelName);
        Assert.Equal("Arthur", PlayerPrefs.GetString("character_name"));
        var saved = FM.FileManager.LoadStoredCharacterInformation("Arthur");
        Assert.Equal(ResourceManager.Background.Hero, saved.CharacterBackground);
        Assert.Equal(300, saved.MaxHealth);
        Assert.Equal(50, saved.MaxMana);
        // The alignment is saved as a personality trait in the character's JSON file, named after
        // the lower-cased character name. Each row pairs an alignment with its trait and value,
        // for example Lawful with Muscular at 5.
        Assert.Contains("\"" + trait + "\":" + value, File.ReadAllText(Application.streamingAssetsPath + "/Characters/arthur.json"));
    }

    [Fact]
    public void ExitQuitsAndShareOpensTheOverlay()
    {
        // Share opens the social overlay. Exit only sets the engine's quit flag, which the test
        // reads while the process keeps running.
        Do("click Canvas/MainMenuPanel/Share");
        Assert.Contains("SocialCanvas/ShareOverlay/ShareMenu/GameLog/Text: Game Log", Screen());
        Do("click Canvas/MainMenuPanel/Exit");
        Assert.True(Engine.QuitRequested);
    }
}
