/*
 * Exercises FileManager's persistence directly: game-log stories, character save files, the
 * party-friend file and NPC dialogue. Each test writes through FileManager, reads the data back
 * and compares it. The files sit under Application.streamingAssetsPath, so the game-log test
 * deletes its file first, so that earlier runs cannot change its counts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FM;
using RM;
using UnityEngine;
using Xunit;

public class CoreTests : PlayerTest
{
    [Fact]
    public void GameLogKeepsStoriesNewestFirstWithoutDuplicates()
    {
        FileManager.DeleteGameLogFile();
        // After the delete, WriteGamelogFile seeds one story of its own. That story plus the three
        // distinct stories added below gives the count of 4, and the repeated "Met Capsulove" is
        // stored only once.
        FileManager.WriteGamelogFile();
        FileManager.AddNewStory("Met Capsulove");
        FileManager.AddNewStory("Met Capsulove");
        FileManager.AddNewStory("Beat the ogre");
        FileManager.AddNewStory("Beat the");
        // Only the first line of each description is compared.
        var stories = FileManager.LoadGamelogFromFile().Select(s => s.description.Split('\n')[0]).ToList();
        Assert.Equal(4, stories.Count);
        // "Beat the" is added last, so it comes first. It is stored separately even though it is a
        // prefix of "Beat the ogre".
        Assert.Equal(new[] { "Beat the", "Beat the ogre", "Met Capsulove" }, stories.Take(3));
        // The text "Beat the ogre - shared" still finds a story, so this lookup accepts more than
        // an exact match of the description.
        Assert.NotNull(FileManager.GetStoryByDescription("Beat the ogre - shared"));
        FileManager.DeleteGameLogFile();
        // Once the file is deleted, loading gives an empty collection, not null.
        Assert.Empty(FileManager.LoadGamelogFromFile());
    }

    [Fact]
    public void CharacterFileIsSavedThenLoadedAndAMissingKeyIsRefused()
    {
        var record = new StoredCharacterInformation { CharacterName = "Mira", CharacterAlignment = ResourceManager.Alignment.Chaotic,
            CharacterBackground = ResourceManager.Background.Rebel, CharacterGold = 7 };
        record.CharacterStats[ResourceManager.Stats.Agility] = 30;
        FileManager.SaveStoredCharacterInformation(record);
        var loaded = FileManager.LoadStoredCharacterInformation("Mira");
        Assert.Equal(ResourceManager.Alignment.Chaotic, loaded.CharacterAlignment);
        Assert.Equal(7, loaded.CharacterGold);
        Assert.Equal(30, loaded.CharacterStats[ResourceManager.Stats.Agility]);
        string path = Application.streamingAssetsPath + "/Characters/mira.json";
        // Renaming the character_gold key to gold makes loading return null, so one missing key
        // rejects the whole record. The file name is the lowercased character name.
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"character_gold\"", "\"gold\""));
        Assert.Null(FileManager.LoadStoredCharacterInformation("Mira"));
    }

    [Fact]
    public void PartyFileHoldsOneFriendUntilDeleted()
    {
        FileManager.WritePartySkillFile("http://pic", "Ana", 10);
        FileManager.WritePartySkillFile("http://other", "Bo", 3);
        // The second write does not replace the first, so the party file keeps Ana.
        Assert.Equal("Ana", FileManager.GetDummySkillParty()["friendName"]);
        FileManager.DeletePartyFile();
        Assert.Null(FileManager.GetDummySkillParty());
    }

    [Fact]
    public void DialogueIsLoadedWithChoicesAndEvents()
    {
        var npc = new GameObject("Capsulove").AddComponent<NPC>();
        npc.npcName = "Capsulove";
        // The dialogue is selected by npcName on the NPC component.
        List<DialogueTree> trees = FileManager.LoadDialogueFromFile(npc);
        var lines = trees[0].ListOfDialogueLines;
        Assert.Equal(1, lines[0].DialogueEventID);
        var yes = lines[1].Choices.Single(c => c.ChoiceText == "Yes");
        Assert.Equal(2, yes.IndexToMove);
        Assert.Equal(2, yes.ChoiceEventID);
        Assert.Equal(0, lines[1].Choices.Single(c => c.ChoiceText == "No").ChoiceEventID);
        // Saved and loaded again, every line keeps its event and every choice its index and event
        string Events(List<DialogueTree> saved) { return string.Join(",", saved.SelectMany(t => t.ListOfDialogueLines)
            .Select(l => l.DialogueEventID + ":" + string.Join("/", l.Choices.Select(c => c.ChoiceText + c.IndexToMove + "=" + c.ChoiceEventID)))); }
        foreach (string name in new[] { "Capsulove", "Leonidas" })
        {
            npc.npcName = name;
            trees = FileManager.LoadDialogueFromFile(npc);
            // Each NPC's dialogue is saved and then loaded again, and the round trip must keep
            // every event and choice unchanged.
            FileManager.SaveNpcDialogue(name, trees, 0);
            Assert.Equal(Events(trees), Events(FileManager.LoadDialogueFromFile(npc)));
        }
    }
}
