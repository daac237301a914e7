using UnityEngine;
using System.Collections;

public class WorldState : MonoBehaviour {	// Holds information about the current state of the game


	private GameObject activePlayer;
	public GUISkin playerActionSkin;

	private int turnOrderPadding = 0;
	private int turnState = 1;
	public ArrayList listOfCharacters = new ArrayList();
	private ArrayList turnOrder = new ArrayList();

	public int getTurnState(){
		return turnState;
	}

	public void SetTurnState(int newTurnState){
		turnState = newTurnState;
	}

	public ArrayList ListOfCharacters
	{
		get { return listOfCharacters; }
		set { listOfCharacters = value; }
		
	}

	public void DeleteFromTurnOrder(GameObject objectToDelete){
		turnOrder.Remove(objectToDelete);
	}

	public void DeleteFromTurnOrder(int index){
		turnOrder.RemoveAt(index);
	}

	void Start () {
		activePlayer = GameObject.Find("Player");
		listOfCharacters.Add(activePlayer);
		
		GameObject[] enemyArray = GameObject.FindGameObjectsWithTag("Enemy");
		
		foreach(GameObject enemy in enemyArray){
			listOfCharacters.Add(enemy);
		}
	}

	void Update () {
		switch(turnState){
		case 0:				// Nothing happens..
			break;
		case 1:				// Start new round
			startRound();
			break;
		case 2:				// Iterate new round, pass control to top character
			giveControl();
			break;
		case TurnStateType.UPDATE_TURN_ORDER:	// Update turn order, give control to top character
			updateTurnOrder();
			break;
		}
	}

	void OnGUI () {
		DrawActionQueue();
	}

	void DrawActionQueue(){
		GUI.BeginGroup (new Rect (10, 10, (Screen.width/2), 50));
		if (turnOrder.Count != 0) {
			GUI.Box (new Rect  (0, 0, Screen.width / turnOrder.Count, 50), "");
		}
		GUI.skin = playerActionSkin;
		
		foreach(GameObject entry in turnOrder){
			GUI.Box (new Rect  (turnOrderPadding,0,100,50), entry.GetComponent<OldCharacter>().GetCharacterName());
			turnOrderPadding += 100;
		}
		
		turnOrderPadding = 0;
		GUI.skin = null;
		GUI.EndGroup ();
	}

	void startRound(){		// Start a turn -> Calculate turn order -> turn order based on who was faster. Start with giveControl.
		calculateTurnOrder();
		giveControl();
		SetTurnState(0);
	}
	
	void calculateTurnOrder(){ // Calculate turn order according to character speed
		ArrayList newTurnOrder = new ArrayList();
		OldCharacter newCharacter;
		OldCharacter comparisonCharacter;
		int insertIndex = 0;
		
		foreach(GameObject character in ListOfCharacters){
			newCharacter = character.GetComponent<OldCharacter>();
			if(newTurnOrder.Count == 0){
				newTurnOrder.Add(character);
			}else{
				for(int i = 0; i < newTurnOrder.Count; i++){
					comparisonCharacter = ((GameObject)newTurnOrder[i]).GetComponent<OldCharacter>();
					if((i+1) == newTurnOrder.Count && comparisonCharacter.Speed >= newCharacter.Speed){
						insertIndex = newTurnOrder.Count;
						break;
					}
					
					if((i+1) == newTurnOrder.Count && comparisonCharacter.Speed < newCharacter.Speed){
						insertIndex = newTurnOrder.Count - 1;
						break;
					}
					
					
					if(comparisonCharacter.Speed < newCharacter.Speed){
						insertIndex = i;
						break;
					}
					
				}
				newTurnOrder.Insert(insertIndex,character);
				insertIndex = 0;
			}
		}
		
		turnOrder = newTurnOrder;
	}

	void giveControl(){		// Gets control of the first character in turn order
		if(turnOrder.Count != 0){
			OldCharacter active = ((GameObject)turnOrder[0]).GetComponent<OldCharacter>();
			
			active.SetInControl(true);							// We don't need this, but I like the idea atm	
		}else{
			
			Debug.Log("WARNING: Turn order is empty.");
			return;
		}
	}

	void updateTurnOrder(){	// Updates the turn order. Top character goes to the back of the line
		
		if(turnOrder.Count == 0){
			Debug.Log("WARNING: Empty turn order!");
			return;
		}
		
		GameObject firstCharacter = (GameObject)turnOrder[0];
		
		turnOrder.RemoveAt(0);
		turnOrder.Insert(turnOrder.Count,firstCharacter);
		
		giveControl();
		
		SetTurnState(0);
	}
}
