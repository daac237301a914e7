using System.Collections.Generic;

/*
 * The dialogue model read from Dialogue/<npc>_dialogue.json: an NPC holds trees, a tree holds
 * lines, and a line may offer choices that jump to another line and may call a quest event.
 */
public class DialogueTree
{
    public DialogueTree() : this(string.Empty) { }

    public DialogueTree(string npcOwnerOfDT)
    {
        NpcOwnerOfDT = npcOwnerOfDT;
        ListOfDialogueLines = new List<Dialogue>();
    }

    public string NpcOwnerOfDT { get; set; }
    public int DialogueTreeIndex { get; set; }
    public int DialogueMessageIndex { get; set; }
    public List<Dialogue> ListOfDialogueLines { get; set; }

    // Whether the line to be shown now offers choices
    public bool HasChoices()
    {
        return GetMessage().Choices.Count > 0;
    }

    public Dialogue GetMessage()
    {
        return ListOfDialogueLines[DialogueMessageIndex];
    }
}

public class Dialogue
{
    public Dialogue()
    {
        MessageText = string.Empty;
        Choices = new List<Choice>();
    }

    public int MessageIndex { get; set; }
    public string MessageText { get; set; }
    public int DialogueEventID { get; set; }
    public List<Choice> Choices { get; set; }
}

public class Choice
{
    public Choice() : this(string.Empty, 0, 0) { }

    public Choice(string choiceText, int indexToMove, int choiceEventID)
    {
        ChoiceText = choiceText;
        IndexToMove = indexToMove;
        ChoiceEventID = choiceEventID;
    }

    public string ChoiceText { get; set; }
    public int IndexToMove { get; set; }
    public int ChoiceEventID { get; set; }
}
