/*
 * Runs an NPC's interaction as a per-frame state machine. A Player-tagged collider entering the
 * trigger moves it to Prompt. Pressing E moves it to Talking and steps through dialogue via
 * DialogueManager. A finished conversation either hands off to the attached Shop or returns to
 * Default. Dialogue trees are loaded in Start; if that yields null, trigger events are ignored and
 * the NPC cannot be talked to. Talking also requires the player to match the NPC's strongest
 * personality trait.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPC : MonoBehaviour {

	public GUISkin npcSkin;
	public bool isShop;
	public int rational;
	public int caring;
	public int violent;
	public int pacifist;
	public int courageous;
	public int reluctant;
	public int diplomatic;
	public int cunning;

	public string npcName = string.Empty;

	RM.ResourceManager.InteractionState currentInteractionState;

	List<DialogueTree> dialogueTrees;
	/// <summary>
	/// Compared against each tree's own DialogueTreeIndex when looking a tree up, so it picks a
	/// tree by that value rather than by list position.
	/// </summary>
	int dialogueTreeIndex;

	/// <summary>
	/// True only while the player's collider is inside the trigger; E presses are ignored
	/// otherwise.
	/// </summary>
	bool inBounds;

	Dictionary<RM.ResourceManager.PersonalityTrait, int> npcPersonalityTraits;

	DialogueManager dialogueManager;
	OWUIManager panelManager; 
	JournalManager journalManager;

	public RM.ResourceManager.InteractionState CurrentInteractionState
	{
		get{ return currentInteractionState; }
		set{ currentInteractionState = value; }
	}

	public List<DialogueTree> DialogueTrees
	{
		get{ return dialogueTrees; }
		set{ dialogueTrees = value; }
	}

	public int DialogueTreeIndex
	{
		get{ return dialogueTreeIndex; }
		set{ dialogueTreeIndex = value; }
	}

	public bool InBounds
	{
		get{ return inBounds; }
		set{ inBounds = value; }
	}

	public Dictionary<RM.ResourceManager.PersonalityTrait, int> NpcPersonalityTraits
	{
		get{ return npcPersonalityTraits; }
		set{ npcPersonalityTraits = value; }
	}

	public DialogueManager RefDialogueManager
	{
		get{ return dialogueManager; }
		set{ dialogueManager = value; }
	}

	public OWUIManager PanelManager
	{
		get{ return panelManager; }
		set{ panelManager = value; }
	}

	public JournalManager JournalManager
	{
		get{ return journalManager; }
		set{ journalManager = value; }
	}

	/// <summary>
	/// Subclasses overriding this must call base.Start, or the trait dictionary and manager
	/// references stay null and Update and the trigger handlers throw.
	/// </summary>
	protected virtual void Start()
	{
		CurrentInteractionState = RM.ResourceManager.InteractionState.Default;
		InBounds = false;
		DialogueTreeIndex = 0;
		DialogueTrees = FM.FileManager.LoadDialogueFromFile(this);

		NpcPersonalityTraits = new Dictionary<RM.ResourceManager.PersonalityTrait, int>();
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Rational, rational);
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Caring, caring);
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Violent, violent);
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Pacifist, pacifist);
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Courageous, courageous);
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Reluctant, reluctant);
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Diplomatic, diplomatic);
		NpcPersonalityTraits.Add(RM.ResourceManager.PersonalityTrait.Cunning, cunning);

		PanelManager = OWUIManager.GetInstance();
		RefDialogueManager = DialogueManager.GetInstance();
		JournalManager = global::JournalManager.GetInstance();
	}

	protected virtual void Update()
	{
		switch(CurrentInteractionState)
		{
			// Player is interacting with an NPC.
		case RM.ResourceManager.InteractionState.Prompt:
			// When the player presses the e key near the NPC.
			if(Input.GetKeyDown(KeyCode.E) && InBounds)
			{
				// Returning here leaves the state at Prompt, so the player can press E again later
				// once their traits are high enough.
				if(!CheckPersonalityTraitRequirements()) { return; }
					
				TurnTowardsThePlayer();
				
				PanelManager.SetPromptPanelState(false);
				CurrentInteractionState = RM.ResourceManager.InteractionState.Talking;
				// The first call shows the opening message; its return value is ignored at this
				// step.
				RefDialogueManager.GetNextMessage(this);
				PanelManager.SetDialoguePanelState(true);
			}

			break;
		case RM.ResourceManager.InteractionState.Talking:
			// When the player presses the e key near the NPC.
			if(Input.GetKeyDown(KeyCode.E) && InBounds)
			{
				// If the NPC finished the conversation and there should be a shop open:
				if(RefDialogueManager.GetNextMessage(this))
				{
					// When isShop is set, a Shop component must be on the same object. A shop
					// whose stock is empty ends in Default instead of Shopping.
					if(isShop && !gameObject.GetComponent<Shop>().isEmpty()){					
						CurrentInteractionState = RM.ResourceManager.InteractionState.Shopping;
					}else{
						CurrentInteractionState = RM.ResourceManager.InteractionState.Default;
					}
				}

				TurnTowardsThePlayer();
			}
			break;
		case RM.ResourceManager.InteractionState.Shopping: 
			// Shopping lasts a single frame. It hands off by setting the Shop's own state to
			// OpenShop, which Shop.Update then processes, and the NPC drops back to Default.
			GetComponent<Shop>().currentInteractionState = RM.ResourceManager.InteractionState.OpenShop;

			CurrentInteractionState = RM.ResourceManager.InteractionState.Default;

			break;
		case RM.ResourceManager.InteractionState.Default:
			break;
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == "Player" && DialogueTrees != null)
		{
			InBounds = true;
			
			CurrentInteractionState = RM.ResourceManager.InteractionState.Prompt;
			
			PanelManager.SetPromptPanelState(true);
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if(collider.gameObject.tag == "Player" && DialogueTrees != null)
		{
			InBounds = false;
		
			CurrentInteractionState = RM.ResourceManager.InteractionState.Default;

			if(isShop){
				// Removes the buttons FillShop created, so the next opening does not add to
				// leftover ones.
				Helper.DestroyGameObjectsByTag("ShopItem");
			}
			
			// Delete all instances of choices made in dialogue
			foreach (Transform child in panelManager.choicesPanel.transform)
			{
				Destroy (child.gameObject);
			}
			
			PanelManager.SetAllNPCPanels(false);

			// Make sure that when a dialog timed out, we start from the top again.
			foreach(DialogueTree dt in DialogueTrees)
			{
				// Only the current tree is rewound to its first message; other trees keep their
				// message position.
				if(dt.DialogueTreeIndex == DialogueTreeIndex)
				{
					dt.DialogueMessageIndex = 0;
					break;
				}
			}
		}
	}

	void OnApplicationQuit(){
	}

	public void IncrementDialogueTreeIndex()
	{
		// The check happens before incrementing, so the index can reach DialogueTrees.Count; with
		// 3 trees it can go from 2 to 3.
		if(DialogueTreeIndex < DialogueTrees.Count)
		{
			DialogueTreeIndex++;
			CurrentInteractionState = RM.ResourceManager.InteractionState.Default;
		}else{
			Debug.LogError("Dialogue tree index out of bounds.");
		}
	}

	/// <summary>
	/// If no tree carries indexToMove, nothing changes. On a match the conversation jumps to that
	/// tree's first message and stays in Talking, so the next E press continues there.
	/// </summary>
	public void MoveDialogueTreeIndex(int indexToMove)
	{
		foreach(DialogueTree dt in DialogueTrees)
		{
			if(dt.DialogueTreeIndex == indexToMove)
			{
				DialogueTreeIndex = indexToMove;
				dt.DialogueMessageIndex = 0;
				CurrentInteractionState = RM.ResourceManager.InteractionState.Talking;
				return;
			}
		}
	}

	void TurnTowardsThePlayer()
	{
		Vector3 angle = GameObject.FindGameObjectWithTag("Player").transform.position - this.transform.position;
		// Zeroing the vertical component keeps the NPC upright, turning only around the y axis.
		angle.y = 0;
		this.transform.rotation = Quaternion.LookRotation(angle);
	}

	/// <summary>
	/// Disables the camera script and the player controller. It then replaces any object named
	/// targetLookAt with a new child placed one unit in front of this NPC in local space.
	/// </summary>
	void SetNewTargetLookAt()
	{
		Camera.main.GetComponent<TP_Camera>().enabled = false;
		GameObject.FindGameObjectWithTag("Player").GetComponent<TP_Controller>().enabled = false;
		
		Destroy(GameObject.Find("targetLookAt"));
		
		GameObject talkTarget = new GameObject("targetLookAt");
		talkTarget.transform.parent = gameObject.transform;
		talkTarget.transform.localPosition = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Picks the NPC trait with the highest positive value; because the comparison is strict, ties
	/// keep the trait seen first. For example, with caring 5 and everything else lower, the player
	/// needs caring of at least 5. If all traits are zero or negative, the check passes. The
	/// player's dictionary must contain the chosen key, or the indexer throws.
	/// </summary>
	bool CheckPersonalityTraitRequirements()
	{
		Dictionary<RM.ResourceManager.PersonalityTrait, int> playerPersonalityTraits = GameObject.FindGameObjectWithTag("Player").GetComponent<OWPlayer>().ThisPersonalityTraits;

		KeyValuePair<RM.ResourceManager.PersonalityTrait, int> highestValueTrait = new KeyValuePair<RM.ResourceManager.PersonalityTrait, int>(RM.ResourceManager.PersonalityTrait.Default, 0);

		foreach(KeyValuePair<RM.ResourceManager.PersonalityTrait, int> kvp in NpcPersonalityTraits)
		{
			if (kvp.Value > highestValueTrait.Value)
			{
				highestValueTrait = kvp;
			}
		}

		if(highestValueTrait.Value == 0) // There are no personality traits with values set.
		{
			return true;
		}

		if(playerPersonalityTraits[highestValueTrait.Key] >= highestValueTrait.Value)
		{
			return true;
		}

		return false;
	}
}
