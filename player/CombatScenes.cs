// The battle scenes: TutorialCombat (the player against the ogre) and TestCombat (the older
// WorldState battle of TestCharacters).
using System.Collections.Generic;
using RM;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class CombatScenes
{
    /// <summary>
    /// Each fighter is a root object with the given tag and position and a "Body" child holding a
    /// MeshRenderer.
    /// </summary>
    static GameObject Fighter(string name, string tag, Vector3 at)
    {
        var go = Go(name, null, true, tag);
        Go("Body", go).AddComponent<MeshRenderer>();
        go.transform.position = at;
        return go;
    }

    static void Camera()
    {
        // The "MainCamera" tag lets Camera.main find it; it sits at (0, 5, -10), 5 up and 10 back
        // from the player's spot at the origin.
        var camera = Go("Main Camera", null, true, "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 5, -10);
    }

    public static void Tutorial()
    {
        Camera();
        // The fighters come first, so they have loaded their stats before CombatState sorts the turns
        var player = Fighter("Player", "Player", new Vector3(0, 0, 0));
        // The player gets its combat script and a 0.5 trigger sphere, so it reports overlaps but
        // does not block.
        player.AddComponent<CMBTPlayer>();
        Sphere(player, 0.5f, true);
        var ogre = Fighter("Ogre", "Enemy", new Vector3(0, 0, 8));
        var enemy = ogre.AddComponent<Enemy>();
        // The Slash entry in EnemyResistances is set through the dictionary indexer, which adds
        // the key or replaces an existing value.
        ogre.AddComponent<OgreScript>().EnemyResistances[ResourceManager.WeaponAttacks.Slash] = 0.25f;
        Sphere(ogre, 1f);
        enemy.CharacterName = "Ogre";
        // The chained assignment gives both fields 300, so the ogre starts at full health.
        enemy.MaxHealth = enemy.Health = 300;
        // The whole stats dictionary is replaced with six entries rather than edited entry by
        // entry.
        enemy.CharacterStats = new Dictionary<ResourceManager.Stats, int> {
            { ResourceManager.Stats.Strength, 40 }, { ResourceManager.Stats.Vitality, 20 }, { ResourceManager.Stats.Agility, 15 },
            { ResourceManager.Stats.Reflex, 5 }, { ResourceManager.Stats.Intellect, 10 }, { ResourceManager.Stats.Knowledge, 5 } };

        var managers = Go("Managers");
        // All combat managers share one "Managers" object; only CombatManager and
        // PartyCombatManager are kept, because they are the ones wired with fields below.
        var combat = Add<CombatManager>(managers);
        Add<CombatState>(managers);
        Add<StatsManager>(managers);
        Add<ItemManager>(managers);
        var party = Add<PartyCombatManager>(managers);
        combat.player = player;

        var canvas = Go("Canvas");
        combat.actionsPanel = Go("Actions", canvas);
        // The four action buttons start non-interactable.
        Button("Attack", combat.actionsPanel, "Attack", combat.OnAttackButtonClick).interactable = false;
        Button("Skill", combat.actionsPanel, "Skill", combat.OnSkillButtonClick).interactable = false;
        Button("Spell", combat.actionsPanel, "Spell", combat.OnSpellButtonClick).interactable = false;
        Button("Item", combat.actionsPanel, "Item", combat.OnItemButtonClick).interactable = false;
        combat.baseSkillPanel = Go("SkillPanel", canvas, false);
        // The number is passed to the handler as given: 3 for Heal, 1 for Fireball.
        Button("Heal", combat.baseSkillPanel, "Heal", () => combat.OnSkillChosenButtonClick(3));
        Button("Return", combat.baseSkillPanel, "Return", combat.OnReturnSkillButtonClick);
        combat.baseSpellPanel = Go("SpellPanel", canvas, false);
        Button("Fireball", combat.baseSpellPanel, "Fireball", () => combat.OnSpellChosenButtonClick(1));
        Button("Return", combat.baseSpellPanel, "Return", combat.OnReturnSpellButtonClick);
        combat.baseItemPanel = Go("ItemPanel", canvas, false);
        // The Neutralizer button starts disabled, and its GameObject is handed to CombatManager as
        // neutralizerButton.
        var neutralizer = Button("Neutralizer", combat.baseItemPanel, "Neutralizer", combat.OnItemChosenButtonClick);
        neutralizer.interactable = false;
        combat.neutralizerButton = neutralizer.gameObject;
        Button("Return", combat.baseItemPanel, "Return", combat.OnReturnItemButtonClick);

        combat.queueOrderPanel = Go("TurnQueue", canvas);
        // Builds five turn slots, Turn0 to Turn4, each with a child "Text" label, under the turn
        // queue panel.
        for (int i = 0; i < 5; i++) Label("Text", Go("Turn" + i, combat.queueOrderPanel));
        combat.playerStatusBarPanel = Go("Status", canvas);
        // The "" label gives each bar an empty "Text" child; both bars are wrapped in their own
        // panels.
        Slider("HealthSlider", Go("HealthPanel", combat.playerStatusBarPanel), "");
        Slider("ManaSlider", Go("ManaPanel", combat.playerStatusBarPanel), "");
        combat.enemyNamePanel = Go("EnemyName", canvas);
        Label("Text", combat.enemyNamePanel);
        // Unlike the player's bars, the enemy health panel is the slider's own GameObject, with no
        // wrapping panel.
        combat.enemyHealthPanel = Slider("EnemyHealth", canvas, "").gameObject;
        combat.enemyEffectsPanel = Go("EnemyEffects", canvas);
        Label("Text", combat.enemyEffectsPanel);
        combat.popupPanel = Go("Popup", canvas, false);
        Label("Text", combat.popupPanel);
        combat.deathPanel = Go("DeathPanel", canvas, false);
        Label("Text", combat.deathPanel, "You have fallen.");

        // The friend skill button starts inactive and has no listener here; its photo is an Image
        // child of the button.
        party.friendSkillButton = Button("FriendSkill", canvas, "Friend's skill", null, false);
        party.friendPhoto = Image("Photo", party.friendSkillButton.gameObject);
        party.popupPanel = Go("FriendPopup", canvas, false);
        Label("Text", party.popupPanel);

        // Adds the shared social layer, tagging its shortcut object "shortCutsCombat".
        SocialLayer.Add("shortCutsCombat");
    }

    public static void Test()
    {
        Camera();
        // WorldState goes on its own root object, created before any character.
        Go("WorldState").AddComponent<WorldState>();
        // Every character starts full, with 120 health and 40 mana; only name, tag, position,
        // speed and the AI flag differ.
        TestCharacter Character(string name, string tag, Vector3 at, int speed, bool ai)
        {
            var go = Fighter(name, tag, at);
            go.AddComponent<Animation>();
            var character = go.AddComponent<TestCharacter>();
            character.characterName = name;
            character.speed = speed;
            character.isAI = ai;
            character.maxHealthPoints = character.healthPoints = 120;
            character.maxManaPoints = character.manaPoints = 40;
            return character;
        }
        // Only the player has isAI false and gets CombatInput. Speeds are 15 for the player, 12
        // for the Skeleton and 5 for the Goblin.
        Character("Player", "Player", new Vector3(0, 0, 0), 15, false).gameObject.AddComponent<CombatInput>();
        Character("Skeleton", "Enemy", new Vector3(-3, 0, 8), 12, true);
        Character("Goblin", "Enemy", new Vector3(3, 0, 8), 5, true);
        SocialLayer.Add("shortCutsCombat");
    }
}
