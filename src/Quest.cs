/*
 * A plain data holder for a quest's name, description, objective and the NPC to talk to next,
 * exposed through get/set properties with no checks.
 */
using UnityEngine;

public class Quest {
    private string questName;           // name of the quest
    private string questDescription;    // description of the quest
    private string questObjective;      // objective of the quest
    private string targetNPC;           // Who to interact with for next quest

    /// <summary>
    /// The name and target NPC start empty. The description and objective start as placeholder text
    /// for the quest list UI.
    /// </summary>
    public Quest() {
        QuestName = string.Empty;
        QuestDescription = "Show quest details when clicked on the list.";
        QuestObjective = "Display quest's objective.";
        TargetNPC = string.Empty;
    }

    /// <summary>
    /// The newQuestObject argument becomes QuestObjective. Nulls are stored as given.
    /// </summary>
    public Quest(string newQuestName, string newQuestDescription, string newQuestObject, string newTargetNPC) {
        QuestName = newQuestName;
        QuestDescription = newQuestDescription;
        QuestObjective = newQuestObject;
        TargetNPC = newTargetNPC;
    }

    public string QuestName {
        get { return questName; }
        set { questName = value; }
    }

    public string QuestDescription {
        get { return questDescription; }
        set { questDescription = value; }
    }

    public string QuestObjective {
        get { return questObjective; }
        set { questObjective = value; }
    }

    public string TargetNPC {
        get { return targetNPC; }
        set { targetNPC = value; }
    }
}
