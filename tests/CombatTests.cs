/*
 * Drives the combat scenes through the PlayerTest harness, which plays scripted commands such as
 * load, wait, click and key. Each test then checks the recorded screen text, Engine.Log or
 * component state. Record writes the player's name preference and character file before it loads
 * TutorialCombat, so the scene starts from that data. OlderBattleAttacksAnEnemyChosenByKeys loads
 * TestCombat directly and steers it by keys.
 */
using System.IO;
using System.Linq;
using RM;
using UnityEngine;
using Xunit;

public class CombatTests : PlayerTest
{
    /// <summary>
    /// The JSON is built by concatenation with health left unquoted, so health must be a plain
    /// integer. Maximum health is 300, so Record(5) starts Arthur almost dead.
    /// </summary>
    void Record(int health, bool neutralizer = false)
    {
        PlayerPrefs.SetString("character_name", "Arthur");
        File.WriteAllText(Application.streamingAssetsPath + "/Characters/arthur_combat.json",
            "{\"character_name\":\"Arthur\",\"character_max_health\":300,\"character_health\":" + health + ",\"character_max_mana\":50,\"character_mana\":50," +
            "\"character_stats\":{\"Strength\":30,\"Vitality\":10,\"Agility\":10,\"Reflex\":0,\"Intellect\":10,\"Knowledge\":0}," +
            "\"character_equipment\":{\"Weapon\":9,\"SndWeapon\":13},\"has_neutralizer\":" + (neutralizer ? "true" : "false") + "}");
        Do("load TutorialCombat");
    }

    /// <summary>
    /// The Ogre is looked up again on every use, so each assertion sees the current scene object
    /// rather than a cached one.
    /// </summary>
    Enemy Ogre { get { return GameObject.Find("Ogre").GetComponent<Enemy>(); } }

    [Fact]
    public void TurnsFollowAgilityAndAnAttackIsAnsweredByTheOgre()
    {
        Record(300);
        Assert.Contains("Canvas/TurnQueue/Turn0/Text: Ogre", Screen());
        Assert.Contains("Canvas/TurnQueue/Turn1/Text: Arthur", Screen());
        // The 2.5 second wait comes before the click so that the player's turn has started when
        // the Attack button is clicked.
        Do("wait 2.5", "click Canvas/Actions/Attack", "wait 6");
        Assert.True(Ogre.Health <= 210);
        Assert.Contains("Canvas/EnemyEffects/Text: Poison", Screen());
        Assert.Equal(5, Ogre.OgreScript.EnemyPersonalityTraits[ResourceManager.PersonalityTrait.Violent]);
        Assert.True(GameObject.FindGameObjectWithTag("Player").GetComponent<Character>().Health < 300);
        Assert.Contains("Canvas/Actions/Attack/Text: Attack\n", Screen());
    }

    [Fact]
    public void AHighReflexMakesOnlySomeAttacksCritical()
    {
        Record(300);
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
        player.CharacterStats[ResourceManager.Stats.Reflex] = 50;
        // Twenty damage rolls with Reflex 50 must give exactly two distinct values, normal and
        // critical. The test fails if no critical hit, or only critical hits, appear in those
        // twenty rolls.
        var damages = Enumerable.Range(0, 20).Select(i => StatsManager.GetInstance().CalculateDamage(player, Ogre)).Distinct();
        Assert.Equal(2, damages.Count());
    }

    [Fact]
    public void TheNeutralizerEndsTheBattle()
    {
        Record(300, true);
        // This path works only because Record(300, true) wrote has_neutralizer as true; using the
        // item loads Overworld within half a second.
        Do("wait 2.5", "click Canvas/Actions/Item", "click Canvas/ItemPanel/Neutralizer", "wait 0.5");
        Assert.Equal("Overworld", Application.loadedLevelName);
    }

    [Fact]
    public void SpellsWinAndTheDeathPanelShowsWhenThePlayerFalls()
    {
        // Starting at 5 of 300 health, Arthur falls in the Ogre's reply after the fireball, so the
        // death panel is on screen after 3 seconds.
        Record(5);
        Do("wait 2.5", "click Canvas/Actions/Spell", "click Canvas/SpellPanel/Fireball", "wait 3");
        Assert.True(Ogre.Health < 300);
        Assert.Contains("Canvas/DeathPanel/Text: You have fallen.", Screen());
    }

    [Fact]
    public void OgreUsesTheSkillOfItsHighestTrait()
    {
        Record(300);
        var ai = new OgreAI();
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
        int before = player.Health;
        // With the traits as loaded, this first decision leaves the player's health unchanged.
        // Raising Rational and Violent by 5 each then makes the next decision show Mind Blast.
        ai.Decide(Ogre.gameObject);
        Assert.Equal(before, player.Health);
        Ogre.IncreaseTrait(ResourceManager.PersonalityTrait.Rational, 5);
        Ogre.IncreaseTrait(ResourceManager.PersonalityTrait.Violent, 5);
        ai.Decide(Ogre.gameObject);
        Assert.Equal("Mind Blast", Find<UnityEngine.UI.Text>("Canvas/Popup/Text").text);
        // Assert.Equal uses Vector3.Equals, which allows a distance below 1e-5, so the popup must
        // sit on the Ogre's projected screen point.
        Assert.Equal(Camera.main.WorldToScreenPoint(Ogre.transform.position), Find<Transform>("Canvas/Popup").position);
    }

    [Fact]
    public void FriendSkillShowsTheFriendAndIsUsedOnce()
    {
        // The party file holds one use of the friend Ana, so after the FriendSkill click
        // GetDummySkillParty must return null.
        FM.FileManager.WritePartySkillFile("http://127.0.0.1:9/none.png", "Ana", 1);
        Record(300);
        Do("wait 2.5", "click Canvas/FriendSkill");
        Assert.Contains("Canvas/FriendPopup/Text: Ana |  Skill: Smash", Screen());
        Assert.True(Ogre.Health < 300);
        Assert.Null(FM.FileManager.GetDummySkillParty());
    }

    [Fact]
    public void OlderBattleAttacksAnEnemyChosenByKeys()
    {
        Do("load TestCombat", "wait 0.5");
        Assert.Contains("GUI Box (10,10) Player", Screen());
        // Lists each enemy as "name health", joined by commas in the order FindGameObjectsWithTag
        // returns them.
        string Enemies() { return string.Join(",", GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<OldCharacter>()).Select(e => e.characterName + " " + e.healthPoints)); }
        // The first choice is the first enemy
        Do("key Z", "key Z", "wait 4");
        Assert.Equal("Skeleton 70,Goblin 120", Enemies());
        Do("wait 5");
        Assert.Contains("[Log] It is my (Goblin) turn!", Engine.Log);
        // WaitFor waits up to 4 for the player's GUI box to reappear, which marks the player's
        // turn again.
        Assert.Contains("GUI Box (10,10) Player", WaitFor("GUI Box (10,10) Player", 4));
        // Down picks the Goblin, and three attacks kill it; the next choice falls back to the Skeleton, the one left
        foreach (string pick in new[] { "key DownArrow", "wait 0", "wait 0" }) {
            // In each round the first Z opens the choice and the second Z confirms it. Only the
            // first round presses DownArrow; the later rounds wait instead, so the selection moves
            // only once.
            Do("key Z", pick, "key Z", "wait 1");
            // The Attack button shows as focused when the player may act again; the wait is capped
            // at 12.
            WaitFor("GUI Button (100,620) [focused] Attack", 12);
        }
        // Records the current log length so the later checks read only the lines written after
        // this point.
        int logged = Engine.Log.Count;
        Do("key Z", "key Z", "wait 9");
        Assert.Equal("Skeleton 20", Enemies());
        Assert.Contains("[Log] It is my (Skeleton) turn!", Engine.Log.Skip(logged));
        Assert.DoesNotContain(Engine.Log.Skip(logged), line => line.StartsWith("[Error]"));
    }
}
