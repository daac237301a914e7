/*
 * Holds the quest events that dialogue and other scripts fire, each a QuestEvent subclass with a
 * fixed EventID, and finds them by that ID. The database builds one instance of each event in its
 * constructor. Callers then start an event, start it with a personality trait, or end it, and each
 * lookup walks the list and acts on the first event whose ID matches. The events change game state
 * directly: they move NPCs to other dialogue trees through GameObject.Find, add or remove
 * inventory items and journal quests, and in one case hand the player's state to a combat scene.
 * Some reach one another through EventManager, as events 6 and 8 end event 4 and event 11 may call
 * event 7.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventDatabase {
    private InventoryManager inventoryManager;
    private JournalManager journalManager;

    private List<QuestEvent> listOfEvents;

    public EventDatabase() {
        InventoryManager = global::InventoryManager.GetInstance();
        JournalManager = global::JournalManager.GetInstance();

        // The lookups match on EventID, not on position, so order here does not matter; if two
        // events shared an ID, only the one added first could ever be found.
        ListOfEvents = new List<QuestEvent>();
        ListOfEvents.Add(new Event001());
        ListOfEvents.Add(new Event002());
        ListOfEvents.Add(new Event003());
        ListOfEvents.Add(new Event004());
        ListOfEvents.Add(new Event005());
        ListOfEvents.Add(new Event006());
        ListOfEvents.Add(new Event007());
        ListOfEvents.Add(new Event008());
        ListOfEvents.Add(new Event009());
        ListOfEvents.Add(new Event010());
        ListOfEvents.Add(new Event011());
    }

    public InventoryManager InventoryManager {
        get { return inventoryManager; }
        set { inventoryManager = value; }
    }

    public JournalManager JournalManager {
        get { return journalManager; }
        set { journalManager = value; }
    }

    public List<QuestEvent> ListOfEvents {
        get { return listOfEvents; }
        set { listOfEvents = value; }
    }

    /// <summary>
    /// A linear search; an unknown ID logs an error and returns null, so a caller must check the
    /// result before using it.
    /// </summary>
    public QuestEvent GetEventByID(int eventID) {
        foreach (QuestEvent qEvent in ListOfEvents) {
            if (qEvent.EventID == eventID) {
                return qEvent;
            }
        }

        Debug.LogError("Event not found. ID: " + eventID);

        return null;
    }

    /// <summary>
    /// Starts the first match with the no-argument StartEvent and returns at once, so no later
    /// event is touched; an unknown ID only logs.
    /// </summary>
    public void FindAndTriggerEvent(int eventID) {
        foreach (QuestEvent qEvent in ListOfEvents) {
            if (qEvent.EventID == eventID) {
                qEvent.StartEvent();
                return;
            }       
        }

        Debug.LogError("Event not found.");
    }

    /// <summary>
    /// Same search, but passes the trait on; among these events only Event004 overrides
    /// StartEvent(trait), and there the trait picks which counter and which NPC change.
    /// </summary>
    public void FindAndTriggerEvent(int eventID, RM.ResourceManager.PersonalityTrait trait) {
        foreach (QuestEvent qEvent in ListOfEvents) {
            if (qEvent.EventID == eventID) {
                qEvent.StartEvent(trait);
                return;
            }
        }

        Debug.LogError("Event not found.");
    }


    /// <summary>
    /// Of these events, only Event004, Event007 and Event011 override EndEvent; Event004 acts only
    /// while active, Event007 moves the Ogre on, and Event011 does nothing.
    /// </summary>
    public void FindAndEndEvent(int eventID) {
        foreach (QuestEvent qEvent in ListOfEvents) {
            if (qEvent.EventID == eventID) {
                qEvent.EndEvent();
                return;
            }
        }

        Debug.LogError("Event not found.");
    }
}

public class Event001 : QuestEvent {
    private InventoryManager inventoryManager;

    public Event001() {
        EventID = 1;
        TargetNPC = "Player";
        NewDialogueTreeIndexOfTargetNPC = 0;
        InventoryManager = global::InventoryManager.GetInstance();
    }

    public InventoryManager InventoryManager {
        get { return inventoryManager; }
        set { inventoryManager = value; }
    }

    /// <summary>
    /// Unlike every other override here, this one does not call base.StartEvent first; it only
    /// hands item 2 to InventoryManager.TreatItem.
    /// </summary>
    public override void StartEvent() {
        InventoryManager.TreatItem(2, 1, true);
    }
}

public class Event002 : QuestEvent {
    private InventoryManager inventoryManager;
    private JournalManager journalManager;

    public Event002() {
        EventID = 2;
        TargetNPC = "Capsuley";
        NewDialogueTreeIndexOfTargetNPC = 1;
        InventoryManager = global::InventoryManager.GetInstance();
        JournalManager = global::JournalManager.GetInstance();
    }

    public InventoryManager InventoryManager {
        get { return inventoryManager; }
        set { inventoryManager = value; }
    }

    public JournalManager JournalManager {
        get { return journalManager; }
        set { journalManager = value; }
    }

    public override void StartEvent() {
        // As in every override except Event001, the base StartEvent runs before this event changes
        // anything.
        base.StartEvent();

        // This name is the key Event003 later passes to RemoveQuest, so the two strings must match
        // exactly.
        string newQuestName = "Letter to Capsuley";
        string newQuestDescription = "Capsulove has asked me to deliver this letter to Capsuley. I assume it's a love letter!";
        string newQuestObject = "Deliver the letter to Capsuley.";
        string newTargetNPC = "Capsuley";

        // quest 002
        Quest quest002CapsuleyLetter = new Quest(newQuestName, newQuestDescription, newQuestObject, newTargetNPC);

        // send love letter to inventory
        CapsuloveLetter newLetter = new CapsuloveLetter();
        // The letter is added as a new item object; Event003 later takes item ID 4 out of the
        // inventory when it closes this quest.
        InventoryManager.AddToInventory(newLetter);

        // set dialogue index in capsuley to dialogue index 1
        GameObject.Find(TargetNPC).GetComponent<NPC>().DialogueTreeIndex = 1;

        // add quest 002 to journal
        JournalManager.AddQuest(quest002CapsuleyLetter);
    }
}

public class Event003 : QuestEvent {
    private InventoryManager inventoryManager;
    private JournalManager journalManager;

    public Event003() {
        EventID = 3;
        TargetNPC = "Capsuley";
        NewDialogueTreeIndexOfTargetNPC = 2;
        InventoryManager = global::InventoryManager.GetInstance();
        JournalManager = global::JournalManager.GetInstance();
    }

    public InventoryManager InventoryManager {
        get { return inventoryManager; }
        set { inventoryManager = value; }
    }

    public JournalManager JournalManager {
        get { return journalManager; }
        set { journalManager = value; }
    }

    /// <summary>
    /// Closes what Event002 opened: the journal entry, by the same name string, an inventory item
    /// and Capsuley's dialogue tree.
    /// </summary>
    public override void StartEvent() {
        base.StartEvent();

        // remove quest 002 from journal
        JournalManager.RemoveQuest("Letter to Capsuley");

        // remove item from inventory
        InventoryManager.RemoveFromInventory(4);

        // set dialogue index in capsuley to dialogue index 2
        GameObject.Find(TargetNPC).GetComponent<NPC>().DialogueTreeIndex = NewDialogueTreeIndexOfTargetNPC;
    }
}

public class Event004 : QuestEvent {
    /// <summary>
    /// Kept in a field, not a local, so EndEvent can remove this same quest from the journal by its
    /// name.
    /// </summary>
    private Quest ogreQuest;
    private InventoryManager inventoryManager;
    private JournalManager journalManager;
    private QuestManager questManager;

    public Event004() {
        EventID = 4;
        TargetNPC = "Ogre";
        NewDialogueTreeIndexOfTargetNPC = 6;
        InventoryManager = global::InventoryManager.GetInstance();
        JournalManager = global::JournalManager.GetInstance();
        QuestManager = global::QuestManager.GetInstance();
    }

    public InventoryManager InventoryManager {
        get { return inventoryManager; }
        set { inventoryManager = value; }
    }

    public JournalManager JournalManager {
        get { return journalManager; }
        set { journalManager = value; }
    }

    public QuestManager QuestManager {
        get { return questManager; }
        set { questManager = value; }
    }

    /// <summary>
    /// Reached through the trait overload of FindAndTriggerEvent; it runs the base StartEvent
    /// without the trait, then uses the trait itself below.
    /// </summary>
    public override void StartEvent(RM.ResourceManager.PersonalityTrait trait) {
        base.StartEvent();

        string newQuestName = "It's all Ogre now";
        string newQuestDescription = "A Ogre stands in my path. Leonidas has tasked me to defeat him.";
        string newQuestObject = "Defeat the Ogre standing in my path. Optional: Ask for help.";
        string newTargetNPC = "Leonidas";

        // quest 004
        ogreQuest = new Quest(newQuestName, newQuestDescription, newQuestObject, newTargetNPC);

        // add points to trait
        OWPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>();

        // Choices come in pairs that share one counter and one NPC: Rational and Caring add 10 to
        // Rational and move Merlin to tree 1, Violent and Pacifist add to Violent and move Sherlin
        // to 3, Courageous and Reluctant add to Courageous and move Derlin to 5, Diplomatic and
        // Cunning add to Diplomatic and move Berlin to 7. Any other trait, such as Default,
        // changes no counter and no NPC.
        switch (trait) {
            case RM.ResourceManager.PersonalityTrait.Rational: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Rational] += 10;
                GameObject.Find("Merlin").GetComponent<NPC>().MoveDialogueTreeIndex(1);     // set npc dialogue index for post prompt
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Caring: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Rational] += 10;
                GameObject.Find("Merlin").GetComponent<NPC>().MoveDialogueTreeIndex(1);
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Violent: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Violent] += 10;                
                GameObject.Find("Sherlin").GetComponent<NPC>().MoveDialogueTreeIndex(3);
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Pacifist: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Violent] += 10;
                GameObject.Find("Sherlin").GetComponent<NPC>().MoveDialogueTreeIndex(3);
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Courageous: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Courageous] += 10;
                GameObject.Find("Derlin").GetComponent<NPC>().MoveDialogueTreeIndex(5);
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Reluctant: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Courageous] += 10;
                GameObject.Find("Derlin").GetComponent<NPC>().MoveDialogueTreeIndex(5);
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Diplomatic: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Diplomatic] += 10;
                GameObject.Find("Berlin").GetComponent<NPC>().MoveDialogueTreeIndex(7);
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Cunning: {
                player.ThisPersonalityTraits[RM.ResourceManager.PersonalityTrait.Diplomatic] += 10;
                GameObject.Find("Berlin").GetComponent<NPC>().MoveDialogueTreeIndex(7);
                break;
            }
        }

        // The treasure chest held by QuestManager is switched on only here, with its OWTreasure
        // script and its SphereCollider enabled together.
        QuestManager.quest004TreasureChest.GetComponent<OWTreasure>().enabled = true;
        QuestManager.quest004TreasureChest.GetComponent<SphereCollider>().enabled = true;

        // add quest 004 to journal
        JournalManager.AddQuest(ogreQuest);
        // GameObject.Find only finds active objects, so the Ogre must be active in the scene here,
        // or GetComponent is called on null.
        GameObject.Find(TargetNPC).GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
    }

    public override void EndEvent() {
        // Returns at once unless IsActive is true, so ending this event while it is inactive
        // removes nothing.
        if (!IsActive) { return; }
        base.EndEvent();
        JournalManager.RemoveQuest(ogreQuest.QuestName);
    }
}

public class Event005 : QuestEvent {
    public Event005() {
        EventID = 5;
        TargetNPC = "Ogre";
        NewDialogueTreeIndexOfTargetNPC = 1;
    }

    /// <summary>
    /// Moves the Ogre to dialogue tree 1 and changes nothing else.
    /// </summary>
    public override void StartEvent() {
        base.StartEvent();

        GameObject.Find(TargetNPC).GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
    }
}

public class Event006 : QuestEvent {
    private InventoryManager inventoryManager;
    private EventManager eventManager;

    public Event006() {
        EventID = 6;
        TargetNPC = "Ogre";
        NewDialogueTreeIndexOfTargetNPC = 2;
        inventoryManager = InventoryManager.GetInstance();
        eventManager = EventManager.GetInstance();
    }

    public override void StartEvent() {
        base.StartEvent();

        // The Ogre is shifted 5 units along negative x and 10 along z from wherever it stands, so
        // a second run would shift it again.
        GameObject.Find(TargetNPC).transform.position += new Vector3(-5f, 0f, 10f);
        GameObject.Find(TargetNPC).GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
        // Event008 does the same with item 10; otherwise the two events differ only in the Ogre's
        // new tree, 2 here and 5 there.
        inventoryManager.RemoveFromInventory(7);
        GameObject.Destroy(GameObject.Find("TreeCollision"));   // open the ending tunnel

        // Asks EventManager to end event 4, the ogre quest that Event004 put in the journal.
        eventManager.EndEvent(4);
    }
}

public class Event007 : QuestEvent{
    public Event007() {
        EventID = 7;
        TargetNPC = "Ogre";
        NewDialogueTreeIndexOfTargetNPC = 3;
    }

    public override void StartEvent() {
        base.StartEvent();

        GameObject.Find(TargetNPC).GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
    }

    /// <summary>
    /// Ending gives the Ogre the tree after the one StartEvent set, so the two calls step it
    /// through trees 3 and 4 in that order.
    /// </summary>
    public override void EndEvent() {
        base.EndEvent();

        GameObject.Find(TargetNPC).GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC + 1);   // index 4
    }
}

public class Event008 : QuestEvent {
    private InventoryManager inventoryManager;
    private EventManager eventManager;

    public Event008() {
        EventID = 8;
        TargetNPC = "Ogre";
        NewDialogueTreeIndexOfTargetNPC = 5;
        inventoryManager = InventoryManager.GetInstance();
        eventManager = EventManager.GetInstance();
    }

    public override void StartEvent() {
        base.StartEvent();

        GameObject.Find(TargetNPC).transform.position += new Vector3(-5f, 0f, 10f);
        GameObject.Find(TargetNPC).GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
        inventoryManager.RemoveFromInventory(10);
        GameObject.Destroy(GameObject.Find("TreeCollision"));   // open the ending tunnel

        eventManager.EndEvent(4);
    }
}

public class Event009 : QuestEvent {
    public Event009() {
        EventID = 9;
        TargetNPC = "Ogre";
        NewDialogueTreeIndexOfTargetNPC = 6;
    }

    /// <summary>
    /// Moves the Ogre to tree 6, the same tree Event004 gives it.
    /// </summary>
    public override void StartEvent() {
        base.StartEvent();

        GameObject.Find(TargetNPC).GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
    }
}

public class Event010 : QuestEvent {
    private OWUIManager panelManager;
    private InventoryManager inventoryManager;

    public Event010() {
        EventID = 10;
        TargetNPC = "Ogre";
        NewDialogueTreeIndexOfTargetNPC = 5;
        panelManager = OWUIManager.GetInstance();
        inventoryManager = InventoryManager.GetInstance();
    }

    /// <summary>
    /// Leaves the overworld for battle: it removes the Ogre and the tree blocker, copies the
    /// player's state into a CombatCharacterInformation, saves it through FileManager, and loads
    /// the TutorialCombat scene.
    /// </summary>
    public override void StartEvent() {
        base.StartEvent();

        // request call of combat
        GameObject.Destroy(GameObject.Find(TargetNPC));
        // Unity's Destroy takes effect at the end of the frame, so a later Find in this same
        // method could still see these objects; none follows here.
        GameObject.Destroy(GameObject.Find("TreeCollision"));

        // save ow date to combat
        CombatCharacterInformation newInformation = new CombatCharacterInformation();
        OWPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>();
        newInformation.CharacterName = player.CharacterName;
        newInformation.MaxHealth = player.MaxHealth;
        // The overworld keeps current values as HealthPoints and ManaPoints; they become Health
        // and Mana in the handed-on data.
        newInformation.Health = player.HealthPoints;
        newInformation.MaxMana = player.MaxMana;
        newInformation.Mana = player.ManaPoints;
        // The player's stats dictionary object itself is assigned here, not a new dictionary.
        newInformation.CharacterStats = player.ThisCharacterStats;

        // equipment thing here
        Dictionary<RM.ResourceManager.ItemType, int> equipmentDictionary = new Dictionary<RM.ResourceManager.ItemType, int>();
        // Only the two weapon slots are read, and an empty slot adds no key, so the combat side
        // finds that key missing rather than set to zero.
        OWEquipment equipment = panelManager.FindEquipmentSlot(RM.ResourceManager.ItemType.Weapon).GetComponent<OWEquipment>();
        if (equipment.ThisOWItem != null) {
            equipmentDictionary.Add(RM.ResourceManager.ItemType.Weapon, equipment.ThisOWItem.ItemID);
        }
        
        OWEquipment equipmentSnd = panelManager.FindEquipmentSlot(RM.ResourceManager.ItemType.SndWeapon).GetComponent<OWEquipment>();
        if (equipmentSnd.ThisOWItem != null) {
            equipmentDictionary.Add(RM.ResourceManager.ItemType.SndWeapon, equipmentSnd.ThisOWItem.ItemID);
        }

        newInformation.CharacterEquipment = equipmentDictionary;

        // HasNeutralizer is set from whether FindItemInInventory(11) returns an item.
        if (inventoryManager.FindItemInInventory(11) != null) {
            newInformation.HasNeutralizer = true;
        }

        else {
            newInformation.HasNeutralizer = false;
        }
       
        // Saving must come before LoadLevel, since loading the scene replaces this one and its
        // objects.
        FM.FileManager.SaveCombatCharacterInformation(newInformation);
        Application.LoadLevel("TutorialCombat");
    }
}

public class Event011 : QuestEvent {     // activate combat limit break event
    private InventoryManager thisInventoryManager;
    private EventManager thisEventManager;

    public Event011() {
        EventID = 11;
        TargetNPC = string.Empty;
        NewDialogueTreeIndexOfTargetNPC = 2;
        ThisInventoryManager = global::InventoryManager.GetInstance();
        ThisEventManager = EventManager.GetInstance();
    }

    public InventoryManager ThisInventoryManager {
        get { return thisInventoryManager; }
        set { thisInventoryManager = value; }
    }

    public EventManager ThisEventManager {
        get { return thisEventManager; }
        set { thisEventManager = value; }
    }

    public override void StartEvent() {
        base.StartEvent();
        OWPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>();
        // Starts from Default at 0 and replaces it only on a strictly greater value, so a trait
        // must be above 0 to win, and on a tie the one enumerated first stays. Example: with
        // Rational 10, Violent 20 and Diplomatic 20, whichever of Violent and Diplomatic comes
        // first in ThisPersonalityTraits is picked.
        KeyValuePair<RM.ResourceManager.PersonalityTrait, int> highestTrait = new KeyValuePair<RM.ResourceManager.PersonalityTrait, int>(RM.ResourceManager.PersonalityTrait.Default, 0);
        foreach (KeyValuePair<RM.ResourceManager.PersonalityTrait, int> pair in player.ThisPersonalityTraits) {
            if (pair.Value > highestTrait.Value) {
                highestTrait = pair;
            }
        }

        // Only Rational, Violent, Courageous and Diplomatic have cases, the four counters Event004
        // adds to; Default or any other key moves no NPC and gives no item. Each case moves its
        // NPC to tree 2.
        switch (highestTrait.Key) {
            case RM.ResourceManager.PersonalityTrait.Rational: {
                GameObject.Find("Merlin").GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
                ThisInventoryManager.AddToInventory(new Lance());
                ThisInventoryManager.AddToInventory(new Shield());
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Violent: {
                GameObject.Find("Sherlin").GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
                ThisInventoryManager.AddToInventory(new Broadsword());
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Courageous: {
                GameObject.Find("Derlin").GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
                ThisInventoryManager.AddToInventory(new Longsword());
                ThisInventoryManager.AddToInventory(new Shield());
                break;
            }

            case RM.ResourceManager.PersonalityTrait.Diplomatic: {
                GameObject.Find("Berlin").GetComponent<NPC>().MoveDialogueTreeIndex(NewDialogueTreeIndexOfTargetNPC);
                ThisInventoryManager.AddToInventory(new ScrollofSpeech());
                // Where the other three cases give weapons, the Diplomatic reward is a scroll plus
                // a call of event 7 through EventManager.
                ThisEventManager.CallEvent(7);
                break;
            }
        }
    }

    /// <summary>
    /// Empty and without a call to base.EndEvent, so ending this event through FindAndEndEvent
    /// changes nothing.
    /// </summary>
    public override void EndEvent() {

    }
}
