/*
 * Drives NPC conversations. GetNextMessage picks the NPC's current dialogue tree and shows one
 * line per call in the name and message Text objects, then either moves to the next line or, on a
 * line with choices, spawns one button per choice under the choices panel. A click on a button
 * goes to OnChoicesButtonClick, which clears the buttons, moves the line index, may fire an event
 * or switch the NPC to its next tree, and then calls GetNextMessage again. The active NPC and the
 * pending choice list are kept between calls. Start must run before the first message so that the
 * list and the cached managers exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RM;

public class DialogueManager : MonoBehaviour {
    public GameObject dialogueNameText;
    public GameObject dialogueMessageText;
    public GameObject dialoguePrefabButton;

    private OWUIManager panelManager;
    private EventManager eventManager;

    private NPC activeNPC = null;
    private List<Choice> listOfChoices;

    private static DialogueManager instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ListOfChoices = new List<Choice>();
        PanelManager = OWUIManager.GetInstance();
        // global:: is needed because the EventManager property on this class hides the type name.
        EventManager = global::EventManager.GetInstance();
    }

    public static DialogueManager GetInstance()
    {
        if (instance != null)
        {
            return instance;
        }

        instance = FindObjectOfType(typeof(DialogueManager)) as DialogueManager;
        return instance;
    }

    /// <summary>
    /// Returns true when the conversation has ended and the panel was closed, and false while a
    /// line is on screen. If no tree has a DialogueTreeIndex equal to the NPC's, a new empty
    /// DialogueTree is used instead.
    /// </summary>
    public bool GetNextMessage(NPC activeNPC)
    {
        DialogueTree dialogueTree = new DialogueTree();
        foreach (DialogueTree dt in activeNPC.DialogueTrees)
        {
            if (dt.DialogueTreeIndex == activeNPC.DialogueTreeIndex)
            {
                dialogueTree = dt;
                break;
            }
        } 

        // Stored so that JumpToMessageOnIndex and button clicks, which get no NPC argument, act on
        // the same NPC.
        ActiveStoredNPC = activeNPC;

        // Past the last line the index is reset to 0, so the next conversation with this tree
        // starts from its first line.
        if (CheckEndOfDialogue(dialogueTree))
        {
            return true;
        }

        // A choice line does not advance DialogueMessageIndex; the index only moves when
        // OnChoicesButtonClick writes the chosen IndexToMove.
        if (dialogueTree.HasChoices())
        {
            Dialogue dialogue = dialogueTree.GetMessage();

            // this is done to not overwrite the choices when players click something
            if (ListOfChoices.Count == 0)
            {
                listOfChoices = dialogueTree.ListOfDialogueLines[dialogueTree.DialogueMessageIndex].Choices;
            }

            SetDialogueText(dialogueTree.NpcOwnerOfDT, dialogue.MessageText, listOfChoices);
            PanelManager.SetChoicesPanelState(true);
            activeNPC.CurrentInteractionState = ResourceManager.InteractionState.Default;
        }
        else
        {
            // An event ID of 0 means no event; a nonzero ID fires before the line is shown.
            if (dialogueTree.ListOfDialogueLines[dialogueTree.DialogueMessageIndex].DialogueEventID != 0)
            {
                EventManager.CallEvent(dialogueTree.ListOfDialogueLines[dialogueTree.DialogueMessageIndex].DialogueEventID);
            }

            Dialogue dialogue = dialogueTree.GetMessage();
            SetDialogueText(dialogueTree.NpcOwnerOfDT, dialogue.MessageText);

            // With 3 lines the index goes 0, 1, 2, 3 over three calls, and the fourth call ends
            // the dialogue.
            dialogueTree.DialogueMessageIndex++;
        }

        return false;
    }

    public void JumpToMessageOnIndex(int indexToJumpTo)
    {
        DialogueTree dialogueTree = ActiveStoredNPC.DialogueTrees[ActiveStoredNPC.DialogueTreeIndex];
        dialogueTree.DialogueMessageIndex = indexToJumpTo;

        Dialogue dialogue = dialogueTree.GetMessage();

        SetDialogueText(dialogueTree.NpcOwnerOfDT, dialogue.MessageText);
        dialogueTree.DialogueMessageIndex = dialogueTree.ListOfDialogueLines.Count;
    }

    private bool CheckEndOfDialogue(DialogueTree currentDialogueTree)
    {
        if (currentDialogueTree.DialogueMessageIndex >= currentDialogueTree.ListOfDialogueLines.Count)
        {
            currentDialogueTree.DialogueMessageIndex = 0;
            PanelManager.SetDialoguePanelState(false); 

            return true;
        }
        return false;
    }

    /// <summary>
    /// Clearing the choice list lets the next choice line load its own choices. For trait choices,
    /// IndexToMove is written to the current tree before the NPC moves to its next tree, so the
    /// closing GetNextMessage reads the next tree at that tree's own line index. Choice texts other
    /// than the listed ones only move the index and fire no event.
    /// </summary>
    public void OnChoicesButtonClick(Choice choice) {
        DialogueTree dialogueTree = ActiveStoredNPC.DialogueTrees[ActiveStoredNPC.DialogueTreeIndex];

        // needed so the the next time we access the dialogue it will have no choices.
        ListOfChoices = new List<Choice>();

        // Destroys every scene object carrying the DialoguePrefab tag, not only those under the
        // choices panel.
        foreach (GameObject tempGameObject in GameObject.FindGameObjectsWithTag("DialoguePrefab")) {
            Destroy(tempGameObject);
        }

        PanelManager.SetChoicesPanelState(false);

        dialogueTree.DialogueMessageIndex = ( choice.IndexToMove );

        switch (choice.ChoiceText) {
            case "Yes":
                EventManager.CallEvent(choice.ChoiceEventID);
                break;
            case "No":
                break;
            case "Rational":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Rational);                
                break;
            case "Caring":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Caring);
                break;
            case "Violent":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Violent);                
                break;
            case "Pacifist":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Pacifist);                
                break;
            case "Courageous":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Courageous);                
                break;
            case "Reluctant":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Reluctant);                
                break;
            case "Diplomatic":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Diplomatic);                
                break;
            case "Cunning":
                ActiveStoredNPC.IncrementDialogueTreeIndex();
                EventManager.CallEvent(choice.ChoiceEventID, ResourceManager.PersonalityTrait.Cunning);
                break;
        }        

        GetNextMessage(ActiveStoredNPC);
    }

    public void SetDialogueText(string characterName, string dialogueMessage)
    {
        dialogueNameText.GetComponent<Text>().text = characterName;
        dialogueMessageText.GetComponent<Text>().text = dialogueMessage;
    }

    /// <summary>
    /// Adds buttons without clearing old ones, so callers must remove earlier buttons first, as
    /// OnChoicesButtonClick does. Each button's listener calls OnChoicesButtonClick with its own
    /// choice.
    /// </summary>
    public void SetDialogueText(string characterName, string dialogueMessage, List<Choice> choices)
    {
        dialogueNameText.GetComponent<Text>().text = characterName;
        dialogueMessageText.GetComponent<Text>().text = dialogueMessage;

        foreach (Choice choice in choices)
        {
            GameObject choiceResponse = Instantiate(dialoguePrefabButton);
            choiceResponse.GetComponentInChildren<Text>().text = choice.ChoiceText;

            choiceResponse.GetComponent<Button>().onClick.RemoveAllListeners();
            UnityEngine.Events.UnityAction action = () => { OnChoicesButtonClick(choice); };
            choiceResponse.GetComponent<Button>().onClick.AddListener(action);
            choiceResponse.transform.SetParent(panelManager.choicesPanel.transform);
        }
    }

    public OWUIManager PanelManager
    {
        get { return panelManager; }
        set { panelManager = value; }
    }

    public EventManager EventManager
    {
        get { return eventManager; }
        set { eventManager = value; }
    }

    public NPC ActiveStoredNPC
    {
        get { return activeNPC; }
        set { activeNPC = value; }
    }

    /// <summary>
    /// Null until Start runs. An empty list means no choices are pending, which GetNextMessage uses
    /// to decide whether to load the current line's choices.
    /// </summary>
    public List<Choice> ListOfChoices
    {
        get { return listOfChoices; }
        set { listOfChoices = value; }
    }

}
