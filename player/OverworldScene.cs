// The Overworld scene: the player, the camera, the NPCs, the treasure chests, the tunnel's trees,
// the HUD and the NPC, character, inventory, journal and menu panels with their managers.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class OverworldScene
{
    public static void Build()
    {
        // All eleven overworld managers share one "Managers" object. Only those wired below are
        // kept in locals.
        var managers = Go("Managers");
        var ui = Add<OWUIManager>(managers);
        var character = Add<OWCharacterUIManager>(managers);
        Add<InventoryManager>(managers);
        Add<ItemManager>(managers);
        Add<StatsManager>(managers);
        Add<EventManager>(managers);
        var dialogue = Add<DialogueManager>(managers);
        var journal = Add<JournalManager>(managers);
        var quests = Add<QuestManager>(managers);
        var input = Add<InputManager>(managers);
        var menu = Add<OWMenuManager>(managers);
        // InputManager is given the managers object itself, and later the camera and the player.
        input.managers = managers;

        var camera = Go("Main Camera", null, true, "MainCamera");
        camera.AddComponent<Camera>();
        // The camera object carries both Camera and TP_Camera and starts at (0, 5, -10).
        camera.AddComponent<TP_Camera>();
        camera.transform.position = new Vector3(0, 5, -10);
        input.mainCamera = camera;

        // The chained assignment stores the player on InputManager and keeps a local handle.
        var player = input.player = Go("Player", null, true, "Player");
        player.AddComponent<OWPlayer>();
        player.AddComponent<Inventory>();
        player.AddComponent<TP_Controller>();
        // Like the combat player, the overworld player has a 0.5 trigger sphere.
        Sphere(player, 0.5f, true);

        // Every NPC is a root object whose NPC script carries its name and which has a solid 1.5
        // sphere.
        GameObject Npc(string name, Vector3 at)
        {
            var npc = Go(name);
            npc.transform.position = at;
            var script = npc.AddComponent<NPC>();
            script.npcName = name;
            Sphere(npc, 1.5f);
            return npc;
        }
        Npc("Capsulove", new Vector3(10, 0, 0));
        var capsuley = Npc("Capsuley", new Vector3(20, 0, 0));
        // Capsuley is flagged as a shop and also gets a Shop component, whose item template is set
        // further down.
        capsuley.GetComponent<NPC>().isShop = true;
        var shop = capsuley.AddComponent<Shop>();
        Npc("Leonidas", new Vector3(30, 0, 0));
        // The four NPCs at x = 40 stand at z = 0, 10, 20 and 30; each has one trait set to 10
        // (rational, violent, courageous, diplomatic).
        Npc("Merlin", new Vector3(40, 0, 0)).GetComponent<NPC>().rational = 10;
        Npc("Sherlin", new Vector3(40, 0, 10)).GetComponent<NPC>().violent = 10;
        Npc("Derlin", new Vector3(40, 0, 20)).GetComponent<NPC>().courageous = 10;
        Npc("Berlin", new Vector3(40, 0, 30)).GetComponent<NPC>().diplomatic = 10;
        Npc("Ogre", new Vector3(60, 0, 0));
        // A plain box collider at x = 70, with no script.
        var trees = Go("TreeCollision");
        trees.transform.position = new Vector3(70, 0, 0);
        trees.AddComponent<BoxCollider>();

        // Each chest carries one item: its ID, name, type and amount are copied onto the
        // OWTreasure script, with a solid 1.5 sphere.
        GameObject Chest(string name, Vector3 at, int itemID, string itemName, RM.ResourceManager.ItemType type, int amount)
        {
            var chest = Go(name);
            chest.transform.position = at;
            var treasure = chest.AddComponent<OWTreasure>();
            treasure.itemID = itemID;
            treasure.itemName = itemName;
            treasure.itemType = type;
            treasure.amount = amount;
            Sphere(chest, 1.5f);
            return chest;
        }
        // The gold chest holds item 1, "Gold", with an amount of 100.
        Chest("TreasureChest", new Vector3(0, 0, 20), 1, "Gold", RM.ResourceManager.ItemType.Gold, 100);
        // QuestManager keeps this chest as quest004TreasureChest. Its script and its collider both
        // start disabled, so it neither runs nor collides until something enables them.
        var neutralizerChest = quests.quest004TreasureChest = Chest("NeutralizerChest", new Vector3(50, 0, 20), 11, "Neutralizer", RM.ResourceManager.ItemType.KeyItem, 1);
        neutralizerChest.GetComponent<OWTreasure>().enabled = false;
        neutralizerChest.GetComponent<SphereCollider>().enabled = false;

        // NPC panels
        var canvas = Go("Canvas");
        // The interaction prompt starts hidden, with its text preset.
        ui.promptPanel = Label("PromptPanel", canvas, "Press E to interact", false).gameObject;
        ui.dialoguePanel = Go("DialoguePanel", canvas, false);
        dialogue.dialogueNameText = Label("Name", ui.dialoguePanel).gameObject;
        dialogue.dialogueMessageText = Label("Message", ui.dialoguePanel).gameObject;
        ui.choicesPanel = Go("ChoicesPanel", canvas, false);
        // The choice template is built at the scene root, not under the canvas, and tagged
        // "DialoguePrefab". DialogueManager stores what Engine.Prefab returns for it.
        var choice = Button("Choice", null, "");
        choice.gameObject.tag = "DialoguePrefab";
        dialogue.dialoguePrefabButton = Engine.Prefab(choice.gameObject);
        ui.itemPanel = Go("ItemPanel", canvas, false);
        Label("Text", ui.itemPanel);
        ui.shopPanel = Go("ShopPanel", canvas, false);
        ui.shopContentPanel = Go("Content", ui.shopPanel);
        // Close first destroys every object tagged "ShopItem", then hides the shop panel.
        Button("Close", ui.shopPanel, "Close", () => { Helper.DestroyGameObjectsByTag("ShopItem"); ui.SetShopPanelState(false); });
        // Shop row template: ShopItemStruct is given its own Button plus name, icon, type, amount
        // and price children. The Shop stores what Engine.Prefab returns.
        var shopItem = Go("ShopItem", null, true, "ShopItem");
        var shopStruct = Add<ShopItemStruct>(shopItem);
        shopItem.AddComponent<Image>();
        shopStruct.thisButton = shopItem.AddComponent<Button>();
        shopStruct.btName = Label("ItemName", shopItem);
        shopStruct.btIcon = Image("Icon", shopItem);
        shopStruct.btType = Label("ItemType", shopItem);
        shopStruct.btAmount = Label("ItemAmount", shopItem);
        shopStruct.btPrice = Label("ItemPrice", shopItem);
        shop.defaultButton = Engine.Prefab(shopItem);

        // HUD
        ui.hudPanel = Go("HUD", canvas);
        // HUD name, level and class are plain labels; health and mana are sliders, each with an
        // extra label child.
        ui.hudCharacterName = Label("Name", ui.hudPanel).gameObject;
        ui.hudCharacterLevel = Label("Level", ui.hudPanel).gameObject;
        ui.hudCharacterClass = Label("Class", ui.hudPanel).gameObject;
        ui.hudCharacterHealth = Slider("Health", ui.hudPanel).gameObject;
        Label("HMHLabel", ui.hudCharacterHealth);
        ui.hudCharacterMana = Slider("Mana", ui.hudPanel).gameObject;
        Label("MMMLabel", ui.hudCharacterMana);
        // The HUD buttons pass the panel name as a string to the character UI manager.
        Button("CharacterButton", ui.hudPanel, "Character", () => character.OnHUDButtonClick("Character"));
        Button("InventoryButton", ui.hudPanel, "Inventory", () => character.OnHUDButtonClick("Inventory"));
        Button("JournalButton", ui.hudPanel, "Journal", () => character.OnHUDButtonClick("Journal"));

        // Character, inventory and journal panels
        var basePanel = character.baseCharacterPanel = Go("CharacterPanel", canvas, false);
        // The tab buttons inside the character panel use a second handler with the same three
        // names.
        character.characterPanelCharacterButton = Button("Character", basePanel, "Character", () => character.OnBaseCharacterPanelButtonClick("Character")).gameObject;
        character.characterPanelInventoryButton = Button("Inventory", basePanel, "Inventory", () => character.OnBaseCharacterPanelButtonClick("Inventory")).gameObject;
        character.characterPanelJournalButton = Button("Journal", basePanel, "Journal", () => character.OnBaseCharacterPanelButtonClick("Journal")).gameObject;
        var info = character.baseCharacterInfoPanel = Go("InfoPanel", basePanel, false);
        character.characterNameText = Label("Name", info).gameObject;
        character.characterLevelText = Label("Level", info).gameObject;
        character.characterClassText = Label("Class", info).gameObject;
        character.characterAlignmentText = Label("Alignment", info).gameObject;
        character.characterBackgroundText = Label("Background", info).gameObject;
        character.characterGoldText = Label("Gold", info).gameObject;
        character.characterStrengthText = Label("Strength", info).gameObject;
        character.characterVitalityText = Label("Vitality", info).gameObject;
        character.characterAgilityText = Label("Agility", info).gameObject;
        character.characterReflexText = Label("Reflex", info).gameObject;
        character.characterIntellectText = Label("Intellect", info).gameObject;
        character.characterKnowledgeText = Label("Knowledge", info).gameObject;
        // Eight personality sliders, each labelled with its trait name.
        character.characterRationalSlider = Slider("Rational", info, "Rational").gameObject;
        character.characterCaringSlider = Slider("Caring", info, "Caring").gameObject;
        character.characterViolentSlider = Slider("Violent", info, "Violent").gameObject;
        character.characterPacifistSlider = Slider("Pacifist", info, "Pacifist").gameObject;
        character.characterCourageousSlider = Slider("Courageous", info, "Courageous").gameObject;
        character.characterReluctantSlider = Slider("Reluctant", info, "Reluctant").gameObject;
        character.characterDiplomaticSlider = Slider("Diplomatic", info, "Diplomatic").gameObject;
        character.characterCunningSlider = Slider("Cunning", info, "Cunning").gameObject;

        character.baseInventoryPanel = Go("InventoryPanel", basePanel, false);
        character.inventoryPanel = Go("Slots", character.baseInventoryPanel);
        // Builds eight inventory slots, Slot0 to Slot7, each an OWItem with name and amount
        // labels.
        for (int i = 0; i < 8; i++)
        {
            var slot = Go("Slot" + i, character.inventoryPanel);
            var item = slot.AddComponent<OWItem>();
            item.itemNameText = Label("ItemName", slot).gameObject;
            item.amountText = Label("ItemAmount", slot).gameObject;
        }
        ui.equipmentPanel = Go("Equipment", character.baseInventoryPanel);
        // The character starts with the dagger pair equipped
        foreach (var held in new Item[] { new Dagger(), new DaggerOffHand() })
        {
            // Each equipment slot is a button named after the item's ItemType, with the caption
            // "Type:". OWEquipment and its OWItem sit on that same object, and the item's ID and
            // name are copied from a fresh item instance.
            var type = held.ItemType;
            var slot = Button(type.ToString(), ui.equipmentPanel, type + ":");
            var equipment = slot.gameObject.AddComponent<OWEquipment>();
            equipment.equipmentItemType = type;
            equipment.equippedItem = slot.gameObject.AddComponent<OWItem>();
            equipment.equippedItem.itemNameText = Label("ItemName", slot.gameObject).gameObject;
            equipment.equippedItem.amountText = Label("ItemAmount", slot.gameObject).gameObject;
            equipment.equippedItem.ItemID = held.ItemID;
            equipment.equippedItem.ChangeItemName(held.Name);
            // A foreach variable is fresh in each iteration, so each listener captures its own
            // slot.
            slot.onClick.AddListener(() => InventoryManager.GetInstance().OnEquipmentSlotClick(slot.gameObject));
        }

        character.baseJournalPanel = Go("JournalPanel", basePanel, false);
        ui.journalContentPanel = Go("Quests", character.baseJournalPanel);
        journal.questDescription = Label("Description", character.baseJournalPanel).gameObject;
        journal.questObjectiveDetails = Label("Objective", character.baseJournalPanel).gameObject;
        // Quest list template: QuestButtonStruct gets its own Button and a "Text" label.
        // JournalManager stores what Engine.Prefab returns for it.
        var questButton = Go("QuestButton");
        var questStruct = Add<QuestButtonStruct>(questButton);
        questButton.AddComponent<Image>();
        questStruct.thisButton = questButton.AddComponent<Button>();
        questStruct.btQuestName = Label("Text", questButton);
        journal.defaultButton = Engine.Prefab(questButton);

        // The pause menu hangs off the canvas but is held by the character UI manager; its buttons
        // call OWMenuManager.
        character.menuPanel = Go("MenuPanel", canvas, false);
        Button("Continue", character.menuPanel, "Continue", menu.ContinueButtonClick);
        Button("Social", character.menuPanel, "Social", menu.SocialButtonClick);
        Button("Quit", character.menuPanel, "Quit", menu.QuitButtonClick);

        // Adds the shared social layer, tagging its shortcut object "shortCutsOverworld".
        SocialLayer.Add("shortCutsOverworld");
    }
}
