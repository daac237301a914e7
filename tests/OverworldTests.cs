/*
 * Plays through the Overworld scene after the constructor creates a Lawful Hero. The tests check
 * the HUD, the NPC dialogues, the quests, the chest, the shop, the inventory and the pause menu.
 * They move the player with walk commands, talk with the E key, and read results from the screen
 * text, the inventory slots, the player component and the engine log. Slot reads an inventory slot
 * by index, so slot 0 holds the first item received.
 */
using System.Linq;
using RM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OverworldTests : PlayerTest
{
    /// <summary>
    /// Runs the same creator steps as the main menu tests, then waits one second so the Overworld
    /// scene is loaded before any test body starts.
    /// </summary>
    public OverworldTests()
    {
        Do("click Canvas/MainMenuPanel/NewGame",
            "click Canvas/CharacterCreatorPanel/ButtonsPanel/Alignment", "click Canvas/CharacterCreatorPanel/FieldsPanel/AlignmentPanel/Lawful",
            "click Canvas/CharacterCreatorPanel/ButtonsPanel/Background", "click Canvas/CharacterCreatorPanel/FieldsPanel/BackgroundPanel/Hero",
            "click Canvas/CharacterCreatorPanel/ButtonsPanel/Base", "type Canvas/CharacterCreatorPanel/FieldsPanel/BaseInfoPanel/Name Arthur",
            "click Canvas/CharacterCreatorPanel/Done", "wait 1");
    }

    OWItem Slot(int index) { return Find<OWItem>("Canvas/CharacterPanel/InventoryPanel/Slots/Slot" + index); }

    [Fact]
    public void HudShowsTheSavedCharacterAndColoursHealth()
    {
        Assert.Contains("Canvas/HUD/Name: Arthur", Screen());
        Assert.Contains("Canvas/HUD/Health/HMHLabel: 300/300", Screen());
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>();
        // Dropping health to 30 of 300 changes the fill colour to one built from 255, 69, 0. Only
        // the red channel is compared.
        player.HealthPoints = 30;
        Do("wait 0.1");
        Assert.Equal(HC.HexConverter.RGBtoColor(255f, 69f, 0f).r, Find<Image>("Canvas/HUD/Health/Fill Area/Fill").color.r);
    }

    [Fact]
    public void TalkingGivesThePotionAndTheLetterQuest()
    {
        Do("walk Capsulove");
        Assert.Contains("Canvas/PromptPanel: Press E to interact", Screen());
        // The first two E presses step through the dialogue to the choice, Yes accepts, and the
        // last E closes it. The two gifts fill slots 0 and 1 in the order they are given.
        Do("key E", "key E", "click Canvas/ChoicesPanel/Yes", "key E");
        Assert.Equal("Potion", Slot(0).ItemName);
        Assert.Equal("Capsulove's Letter", Slot(1).ItemName);
        Do("key J");
        Assert.Contains("JournalPanel/Quests/Letter to Capsuley", Screen());
        Do("click Canvas/CharacterPanel/JournalPanel/Quests/Letter to Capsuley");
        Assert.Contains("Canvas/CharacterPanel/JournalPanel/Description: Capsulove has asked me to deliver this letter to Capsuley.", Screen());
    }

    [Fact]
    public void MentorRefusesWithoutItsTraitAndWalkingAwayResets()
    {
        // Without the trait it needs, the mentor opens no dialogue at all.
        Do("walk Merlin", "key E");
        Assert.DoesNotContain("DialoguePanel", Screen());
        // Walking off to the chest in mid-dialogue and then coming back makes the NPC start again
        // at its greeting.
        Do("walk Capsulove", "key E", "walk TreasureChest", "walk Capsulove", "key E");
        Assert.Contains("Hello, traveller!", Screen());
        Do("walk Capsuley");
        Assert.Contains("Canvas/PromptPanel: Press E to interact", Screen());
    }

    [Fact]
    public void ChestGivesGoldAndTheShopSellsForIt()
    {
        Do("walk Capsuley", "key E");
        Do("key E", "wait 0.2");
        Do("click Canvas/ShopPanel/Content/Antidote");
        // The player has no gold yet, so the purchase does not happen and slot 0 stays empty with
        // ItemID 0.
        Assert.Equal(0, Slot(0).ItemID);
        Do("walk TreasureChest", "key E");
        Assert.Contains("You found 100 Gold!!!", Screen());
        Assert.Equal(100, GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>().Gold);
        // The chest's 100 gold pays for the Antidote, which leaves 90. The Antidote then lands in
        // slot 0 and its shop object is removed from the scene.
        Do("wait 2", "walk Capsuley", "key E", "key E", "wait 0.2", "click Canvas/ShopPanel/Content/Antidote");
        Assert.Equal("Antidote", Slot(0).ItemName);
        Assert.Equal(90, GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>().Gold);
        Assert.Null(GameObject.Find("Antidote"));
        Do("click Canvas/ShopPanel/Close", "walk TreasureChest", "walk Capsuley", "key E", "key E", "wait 0.2");
        // After another chest visit and a reopened shop, the Potion must appear on exactly one
        // shop line.
        Assert.Single(Screen().Split('\n'), line => line.StartsWith("Canvas/ShopPanel/Content/Potion/ItemName"));
    }

    [Fact]
    public void TheOgreQuestEndsOnceWhicheverRouteEndsIt()
    {
        // Takes the log count before the quest, so only errors raised during this test are
        // checked.
        int logged = Engine.Log.Count;
        Do("walk Leonidas", "key E", "key E", "click Canvas/ChoicesPanel/Rational", "walk TreasureChest", "key E", "wait 2");
        // Buys each item in turn and takes it to the Ogre. Afterwards the tree collision is gone
        // and the quest list is empty, with no error logged along either route.
        foreach (string item in new[] { "Scroll of Speech", "Antidote" })
            Do("walk Capsuley", "key E", "key E", "wait 0.2", "click Canvas/ShopPanel/Content/" + item, "click Canvas/ShopPanel/Close", "walk Ogre", "key E", "wait 0.5");
        Assert.Null(GameObject.Find("TreeCollision"));
        Assert.Equal(0, Find<Transform>("Canvas/CharacterPanel/JournalPanel/Quests").childCount);
        Assert.DoesNotContain(Engine.Log.Skip(logged), line => line.StartsWith("[Error]"));
    }

    [Fact]
    public void InventoryStacksRemovesAndTheEquipmentSlotGivesItsItemBack()
    {
        var inventory = InventoryManager.GetInstance();
        inventory.AddToInventory(new Potion());
        inventory.AddToInventory(new Potion());
        inventory.AddToInventory(new Bomb());
        // Two Potions stack in slot 0 as Amount 2, and the Bomb takes the next slot.
        Assert.Contains("Amount: 2", Slot(0).amountText.GetComponent<Text>().text);
        // Two removals empty the stack, leaving slot 0 with ItemID 0. The Antidote added next
        // reuses that slot.
        inventory.RemoveFromInventory(2);
        inventory.RemoveFromInventory(2);
        Assert.Equal(0, Slot(0).ItemID);
        inventory.AddToInventory(new Antidote());
        Assert.Equal("Antidote", Slot(0).ItemName);
        // Found items are given and taken by their amount
        EventManager.GetInstance().FoundItem(2, 3, true);
        // Giving three of item 2 and taking one leaves 2 in slot 2. Taking the last two clears the
        // slot.
        EventManager.GetInstance().FoundItem(2, 1, false);
        Assert.Contains("Amount: 2", Slot(2).amountText.GetComponent<Text>().text);
        EventManager.GetInstance().FoundItem(2, 2, false);
        Assert.Equal(0, Slot(2).ItemID);
        // Clicking the equipped weapon puts it back in the first free slot, which is slot 2.
        Do("key I", "click Canvas/CharacterPanel/InventoryPanel/Equipment/Weapon");
        Assert.Equal("Dagger", Slot(2).ItemName);
        // With every slot used, a new kind of item is refused
        foreach (int item in new[] { 3, 4, 5, 6, 8, 10 }) EventManager.GetInstance().FoundItem(item, 1, true);
        // Slots 0 to 2 are in use, so items 3, 4, 5, 6 and 8 fill slots 3 to 7. Item 10 finds no
        // slot and only a warning is logged.
        Assert.Equal(8, Slot(7).ItemID);
        Assert.Contains("[Error] WARNING: No available inventory space.", Engine.Log);
    }

    [Fact]
    public void PanelsAndMenuOpenByKeys()
    {
        // C shows the character info with the saved name. Escape opens the pause menu, and
        // Continue closes it again.
        Do("key C");
        Assert.Contains("InfoPanel/Name: CharacterName: Arthur", Screen());
        Do("key Escape");
        Assert.Contains("MenuPanel/Continue", Screen());
        Do("click Canvas/MenuPanel/Continue");
        Assert.DoesNotContain("MenuPanel", Screen());
    }

    [Fact]
    public void LeonidasGivesTheOgreQuestAndTheFightLoadsCombat()
    {
        Do("walk Leonidas", "key E", "key E", "click Canvas/ChoicesPanel/Rational");
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>();
        // Choosing Rational sets that trait to 10.
        Assert.Equal(10, player.ThisPersonalityTraits[ResourceManager.PersonalityTrait.Rational]);
        Do("walk Ogre", "key E", "key E");
        // The Ogre dialogue offers exactly two choices.
        Assert.Equal(2, Screen().Split('\n').Count(line => line.StartsWith("Canvas/ChoicesPanel/")));
        Do("click Canvas/ChoicesPanel/Yes", "wait 0.5");
        Assert.Equal("TutorialCombat", Application.loadedLevelName);
        // Starting the fight saves the combat character, whose weapon and second weapon slots hold
        // item IDs 9 and 13.
        var equipment = FM.FileManager.LoadCombatCharacterInformation("Arthur").CharacterEquipment;
        Assert.Equal(9, equipment[ResourceManager.ItemType.Weapon]);
        Assert.Equal(13, equipment[ResourceManager.ItemType.SndWeapon]);
    }

    [Fact]
    public void AddingATraitRaisesItsLinkedStat()
    {
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>();
        int strength = player.ThisCharacterStats[ResourceManager.Stats.Strength];
        player.AddPersonalityTrait(ResourceManager.PersonalityTrait.Violent, 5);
        Assert.Equal(5, player.ThisPersonalityTraits[ResourceManager.PersonalityTrait.Violent]);
        // Adding 5 Violent raises Strength by the same 5 points.
        Assert.Equal(strength + 5, player.ThisCharacterStats[ResourceManager.Stats.Strength]);
    }

    [Fact]
    public void MenuSocialOpensTheOverlayAndQuitEnds()
    {
        Do("key Escape", "click Canvas/MenuPanel/Social");
        Assert.Contains("SocialCanvas/ShareOverlay/ShareMenu", Screen());
        Do("click SocialCanvas/ShareOverlay/ShareMenu/Back", "key Escape", "key Escape", "click Canvas/MenuPanel/Quit");
        // Quit from the pause menu only sets the engine's quit flag.
        Assert.True(Engine.QuitRequested);
    }
}
