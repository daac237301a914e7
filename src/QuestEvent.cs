/*
 * A base quest event with an ID, a target NPC, and the dialogue tree index to give that NPC.
 * Virtual StartEvent and EndEvent only toggle IsActive, so derived types can override them to add
 * behavior.
 */
using UnityEngine;
using RM;

public class QuestEvent
{
    protected int eventID;
    protected string targetNPC;
    protected int newDialogueTreeIndexOfTargetNPC;
    protected bool isActive;

    public QuestEvent()
    {
    }

    /// <summary>
    /// This constructor sets only the ID. TargetNPC stays null and the index stays 0.
    /// </summary>
    public QuestEvent(int newEventID)
    {
        EventID = newEventID;
    }

    public QuestEvent(int newEventID, string newTargetNPC, int newNewDialogueTreeIndexOfTargetNPC)
    {
        EventID = newEventID;
        TargetNPC = newTargetNPC;
        NewDialogueTreeIndexOfTargetNPC = newNewDialogueTreeIndexOfTargetNPC;
    }

    public int EventID
    {
        get{return eventID;}
        set{eventID = value;}
    }

    public string TargetNPC
    {
        get{return targetNPC;}
        set{targetNPC = value;}
    }

    public int NewDialogueTreeIndexOfTargetNPC
    {
        get{return newDialogueTreeIndexOfTargetNPC;}
        set{newDialogueTreeIndexOfTargetNPC = value;}
    }

    public bool IsActive
    {
        get{return isActive;}
        set{isActive = value;}
    }

    public virtual void StartEvent()
    {
        IsActive = true;
    }

    /// <summary>
    /// The trait is ignored here, and this behaves like the parameterless StartEvent.
    /// </summary>
    public virtual void StartEvent(ResourceManager.PersonalityTrait trait)
    {
        IsActive = true;
    }

    public virtual void EndEvent()
    {
        IsActive = false;
    }

   
}
