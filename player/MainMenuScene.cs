// The MainMenu scene: the menu, the character creator and the loading bar.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class MainMenuScene
{
    public static void Build()
    {
        // Every menu panel below hangs off this canvas.
        var canvas = Go("Canvas");
        var managers = Go("MenuManager");
        // The menu, alignment and background managers share one "MenuManager" object; StatsManager
        // and ItemManager sit beside them unwired.
        var menu = Add<MenuManager>(managers);
        var alignment = Add<AlignmentManager>(managers);
        var background = Add<BackgroundManager>(managers);
        Add<StatsManager>(managers);
        Add<ItemManager>(managers);

        menu.mainMenuPanel = Go("MainMenuPanel", canvas);
        // The four main-menu buttons call MenuManager handlers directly.
        Button("NewGame", menu.mainMenuPanel, "New Game", menu.NewGameButtonClick);
        Button("LoadGame", menu.mainMenuPanel, "Load Game", menu.LoadGameButtonClick);
        Button("Share", menu.mainMenuPanel, "Share", menu.ShareButtonClick);
        Button("Exit", menu.mainMenuPanel, "Exit", menu.ExitButtonClick);

        // The chained assignment stores the creator panel on the menu and keeps a local handle. It
        // starts hidden, so only the main menu shows at first.
        var creator = menu.characterCreatorPanel = Go("CharacterCreatorPanel", canvas, false);
        var tabs = Go("ButtonsPanel", creator);
        // Each tab passes its own name as a string, and the handler receives exactly that string;
        // the tab's GameObject, not its Button, is stored on the menu.
        menu.baseInfoButton = Button("Base", tabs, "Base", () => menu.OnCharacterCreatorPanelChangeButtonClick("Base")).gameObject;
        menu.alignmentButton = Button("Alignment", tabs, "Alignment", () => menu.OnCharacterCreatorPanelChangeButtonClick("Alignment")).gameObject;
        menu.backgroundButton = Button("Background", tabs, "Background", () => menu.OnCharacterCreatorPanelChangeButtonClick("Background")).gameObject;
        menu.personalityButton = Button("Personality", tabs, "Personality", () => menu.OnCharacterCreatorPanelChangeButtonClick("Personality")).gameObject;
        // The Base tab starts non-interactable, matching the Base panel being the only fields
        // panel built active.
        menu.baseInfoButton.GetComponent<Button>().interactable = false;

        var fields = Go("FieldsPanel", creator);
        menu.baseInfoPanel = Go("BaseInfoPanel", fields);
        Label("NameLabel", menu.baseInfoPanel, "Name");
        var name = Input("Name", menu.baseInfoPanel, "Enter a name");
        // The listener ignores the typed string and passes the Text child's GameObject, so the
        // handler gets the object rather than the text.
        name.onEndEdit.AddListener(text => menu.OnCharacterNameEndEdit(name.textComponent.gameObject));

        menu.alignmentPanel = Go("AlignmentPanel", fields, false);
        // The three alignment buttons pass their names as strings; their description labels below
        // start hidden.
        alignment.lawfulButton = Button("Lawful", menu.alignmentPanel, "Lawful", () => alignment.OnAlignmentButtonClick("Lawful")).gameObject;
        alignment.neutralButton = Button("Neutral", menu.alignmentPanel, "Neutral", () => alignment.OnAlignmentButtonClick("Neutral")).gameObject;
        alignment.chaoticButton = Button("Chaotic", menu.alignmentPanel, "Chaotic", () => alignment.OnAlignmentButtonClick("Chaotic")).gameObject;
        alignment.lawfulText = Label("LawfulText", menu.alignmentPanel, "Lawful: order and honour above all.", false).gameObject;
        alignment.neutralText = Label("NeutralText", menu.alignmentPanel, "Neutral: neither law nor chaos.", false).gameObject;
        alignment.chaoticText = Label("ChaoticText", menu.alignmentPanel, "Chaotic: freedom above all.", false).gameObject;

        var bg = menu.backgroundPanel = Go("BackgroundPanel", fields, false);
        // The five background buttons follow the same pattern: the name as a string, with a hidden
        // description label for each.
        background.wandererButton = Button("Wanderer", bg, "Wanderer", () => background.OnBackgroundButtonClick("Wanderer")).gameObject;
        background.heroButton = Button("Hero", bg, "Hero", () => background.OnBackgroundButtonClick("Hero")).gameObject;
        background.rebelButton = Button("Rebel", bg, "Rebel", () => background.OnBackgroundButtonClick("Rebel")).gameObject;
        background.scholarButton = Button("Scholar", bg, "Scholar", () => background.OnBackgroundButtonClick("Scholar")).gameObject;
        background.avatarButton = Button("Avatar", bg, "Avatar", () => background.OnBackgroundButtonClick("Avatar")).gameObject;
        background.wandererText = Label("WandererText", bg, "Wanderer: a traveller of many roads.", false).gameObject;
        background.heroText = Label("HeroText", bg, "Hero: a champion of the people.", false).gameObject;
        background.rebelText = Label("RebelText", bg, "Rebel: one who defies the crown.", false).gameObject;
        background.scholarText = Label("ScholarText", bg, "Scholar: a seeker of knowledge.", false).gameObject;
        background.avatarText = Label("AvatarText", bg, "Avatar: the chosen one.", false).gameObject;
        var stats = Go("StatsPanel", bg);
        // Each stat becomes a row named after the stat, with a "Name" label and a "Value" label
        // starting at "0". The Value GameObject is returned so the background manager can write
        // the number into it.
        GameObject Stat(string statName)
        {
            var row = Go(statName, stats);
            Label("Name", row, statName);
            return Label("Value", row, "0").gameObject;
        }
        background.strengthTextValue = Stat("Strength");
        background.vitalityTextValue = Stat("Vitality");
        background.agilityTextValue = Stat("Agility");
        background.reflexTextValue = Stat("Reflex");
        background.intellectTextValue = Stat("Intellect");
        background.knowledgeTextValue = Stat("Knowledge");
        menu.personalityPanel = Go("PersonalityPanel", fields, false);
        Label("Text", menu.personalityPanel, "Your personality grows from your alignment and your deeds.");

        // Done starts non-interactable; its GameObject, not the Button, is stored on the menu.
        var done = Button("Done", creator, "Done", menu.OnCharacterCreatorDoneButtonClick);
        done.interactable = false;
        menu.characterCreatorDone = done.gameObject;

        menu.loadingPanel = Go("LoadingPanel", canvas, false);
        // Built with no label, so the bar has only Background and Fill Area/Fill as children.
        var bar = Slider("LoadingBar", menu.loadingPanel);
        menu.loadingProgressBar = bar.gameObject;
        // Transform.Find returns null when a path is missing, so a renamed child would make
        // .gameObject throw here during scene build.
        menu.loadingProgressBarBackground = bar.transform.Find("Background").gameObject;
        menu.loadingProgressBarFill = bar.transform.Find("Fill Area/Fill").gameObject;
        // The "Loading complete" text is preset but hidden.
        menu.loadingText = Label("LoadingText", menu.loadingPanel, "Loading complete", false).gameObject;

        SocialLayer.Add("shortCutsMain");
    }
}
