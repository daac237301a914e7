/*
 * Older combat character that moves, attacks and takes damage through per-frame flags rather than
 * a state value. Attack records a target and sets moving, and Update steps toward it. On arrival
 * PerformAttack plays the attack clip, calls the target's DoDamage and queues a damage popup.
 * returnToLocation then walks back to the start point, after which the character gives up control
 * and tells WorldState to move the turn on. CombatInput reads isActing and inControl to enable its
 * menu.
 */
using UnityEngine;
using System.Collections;

public class OldCharacter : MonoBehaviour {

    public string characterName;

    public int healthPoints;
    public int maxHealthPoints;
    public int manaPoints;
    public int maxManaPoints;
    
    public int speed;
    /// <summary>
    /// Both start false in Start; ReturnToBaseLocation clears them again when the action ends.
    /// </summary>
    protected bool isActing ;
    protected bool inControl;

    public bool isAI;

    public string GetCharacterName() {
        return characterName;
    }

    public void SetCharacterName(string newCharacterName) {
        characterName = newCharacterName;
    }

    public int Speed {
        get { return speed; }
        set { speed = value;}
    }

    public virtual bool IsActing() {
        return isActing;
    }

	public virtual void SetActing(bool newActing){
		isActing = newActing;
	}

    public virtual bool IsInControl() {
        return inControl;
    }

    public virtual void SetInControl(bool newInControl) {
        inControl = newInControl;
    }

	public bool IsAI(){
		return isAI;
	}

	public void setIsAI(bool newIsAI){
		isAI = newIsAI;
	}

	/// <summary>
	/// Returns the object named WorldState found in Start; it is null before Start or if no such
	/// object exists.
	/// </summary>
	public virtual GameObject GetWorldState(){
		return worldState;
	}
	
	private Animation thisAnimation;

	//Variables used to move between enemies
	private bool moving;
	private bool returnToLocation;
	private Vector3 baseLocation;
	private Quaternion baseRotation;
	private Vector3 targetDestination;
	private Quaternion targetRotation;

	//Variables for damage popup
	private Vector3 dpScreenPosition;
	/// <summary>
	/// Screen position and on-switch for the damage box; PerformAttack sets both and the popup
	/// coroutine turns the flag off.
	/// </summary>
	private bool toDrawDamagePopup;
	private int damageDealt;
    	
	//GUISkins and Textures
	public GUISkin healthBarSkin;
	public GUISkin comboBarSkin;
	public GUISkin timeBarSkin;

	private GameObject targetEnemy;
	private GameObject worldState;

	protected virtual void Awake() {}

    protected virtual void Start() {
		SetActing (false);
		SetInControl (false);

		toDrawDamagePopup = false;

		thisAnimation = transform.GetComponent<Animation> ();
		// The start point recorded here is where ReturnToBaseLocation walks back to.
		baseLocation = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
		baseRotation = transform.rotation;

		worldState = GameObject.Find("WorldState");
    }

    protected virtual void Update() {
		// Both flags are checked every frame; PerformAttack clears moving before it sets
		// returnToLocation.
		if (moving) {
			MoveTowardsDestination ();
		}
		if (returnToLocation) {
			ReturnToBaseLocation();
		}
	}

	protected virtual void OnGUI(){
		// Each OnGUI call while the flag is set starts a new coroutine. The first to finish its
		// two-second wait turns the flag off.
		if (toDrawDamagePopup) {
			StartCoroutine (DrawDamagePopup());		
		}
	}

	IEnumerator DrawDamagePopup(){
		// Shows the damage the last attack dealt.
		GUI.Box(new Rect(dpScreenPosition.x, dpScreenPosition.y, 50, 25), damageDealt.ToString());
		yield return new WaitForSeconds(2);
		toDrawDamagePopup = false;
	}

	//Commands for actions to take.
	public virtual void Attack(GameObject targetEnemy){
		this.targetEnemy = targetEnemy;
		// A snapshot of the target's position, so the walk ends where the enemy stood when Attack
		// was called.
		targetDestination = new Vector3 (
			targetEnemy.transform.position.x, targetEnemy.transform.position.y, targetEnemy.transform.position.z);
		targetRotation = Quaternion.LookRotation (targetDestination - transform.position);
		moving = true;
	}
	protected virtual void MoveTowardsDestination(){
		// Exact equality works because MoveTowards returns the destination itself once it is
		// within one step.
		if (transform.position == targetDestination) {
			StartCoroutine(PerformAttack());
		} else {
			thisAnimation.Play("run");

			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * 5);
			transform.position = Vector3.MoveTowards(transform.position, targetDestination, Time.deltaTime * 5);
		}
	}

	//Perform current attack action
	protected virtual IEnumerator PerformAttack() {
		// A coroutine runs at once up to its first yield, so clearing moving here stops the next
		// Update from starting a second attack.
		moving = false;

		thisAnimation.CrossFade("attack");
		// Waits the full attack clip before damage is dealt and the walk back begins.
		yield return new WaitForSeconds(thisAnimation["attack"].length);
		thisAnimation.CrossFade("run");

		returnToLocation = true;
		OldCharacter targetEnemyCharacter = targetEnemy.GetComponent<OldCharacter>();
		
		int healthBefore = targetEnemyCharacter.healthPoints;
		targetEnemyCharacter.DoDamage();
		damageDealt = healthBefore - targetEnemyCharacter.healthPoints;

		MeshRenderer skeletonObjectToGetRenderer = targetEnemy.GetComponentInChildren<MeshRenderer>();
		// Aims the popup at the centre of the target's first child renderer, with y flipped from
		// screen space to GUI space.
		dpScreenPosition = Camera.main.WorldToScreenPoint(skeletonObjectToGetRenderer.GetComponent<Renderer>().bounds.center);
		dpScreenPosition.y = Screen.height - dpScreenPosition.y;


		toDrawDamagePopup = true;
	}
	protected virtual void DoDamage() {
		// Every hit removes a fixed 50 points. Example: 120 goes to 70, then 20, then -30, and the
		// character is destroyed on the third hit.
		healthPoints -= 50;
		if (healthPoints <= 0) {
			Destroy(gameObject);
			// Destroy is deferred to the end of the frame, so gameObject is still valid when it is
			// removed from the turn order.
			GetWorldState().GetComponent<WorldState>().DeleteFromTurnOrder(gameObject);
		}
	}
	public virtual void Skill(){}
	public virtual void Item(){}
	public virtual void Run(){}

	protected virtual void ReturnToBaseLocation() {
		if (transform.position != baseLocation) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, baseRotation, Time.deltaTime * 5);
			transform.position = Vector3.MoveTowards(transform.position, baseLocation, Time.deltaTime * 5);
		} else {
			thisAnimation.CrossFade("idle");
			returnToLocation = false;
			SetActing(false);
			SetInControl(false);
			// Runs once, on the frame the character reaches its start point, after it has given up
			// acting and control.
			GetWorldState().GetComponent<WorldState>().SetTurnState(TurnStateType.UPDATE_TURN_ORDER);
		}
	}
}
