/*
 * Keyboard battle menu for the OldCharacter on the root of this object's hierarchy. OnGUI draws
 * three buttons with a small box beside the selected one. While an enemy is being picked, it also
 * draws a label over that enemy from ResourceManager.LevelEnemies. Update runs a string state
 * machine: in ActionMenu the arrows move the selection and Z triggers it. Attack switches to
 * SelectEnemy, where the arrows cycle enemies and Z starts the attack and marks the character as
 * acting. The buttons stay enabled only while the character is in control and not acting.
 */
using UnityEngine;
using RM;
using System.Collections;

public class CombatInput : MonoBehaviour {

    /// <summary>
    /// Index into buttons. The marker's y offset, selectIconSpacing, stays at selected times 25
    /// pixels.
    /// </summary>
    private int selected;
    private string inputState;

    private string actionTriggered;

    /// <summary>
    /// Running y offset while buttons are laid out; OnGUI resets it to zero after each pass.
    /// </summary>
    private int spacing;
    private int selectIconSpacing;
    /// <summary>
    /// These names serve as button labels, GUI control names and the keys TriggerButton and
    /// PerformAction switch on.
    /// </summary>
    private string[] buttons = { "Attack", "Item", "Run" };
    private bool actionButtons = true;
    public bool enemyIndicator;
    private OldCharacter activeCharacter;
    private int enemyIndex;

    private void Start () {
        inputState = "ActionMenu";
        selected = 0;
        selectIconSpacing = 0;
        spacing = 0;
        enemyIndicator = false;
        activeCharacter = transform.root.GetComponent<OldCharacter> ();
        // Starts at the first enemy, so the first indicator draw reads LevelEnemies[0].
        enemyIndex = 0;
    }

    void OnGUI () {
        // Keyboard focus follows selected by control name, which SetNextControlName gives each
        // button below.
        GUI.FocusControl (buttons[selected]);

        GUI.BeginGroup (new Rect (0, Screen.height - (ResourceManager.ORDERS_BAR_HEIGHT), Screen.width / 2, ResourceManager.ORDERS_BAR_HEIGHT));
        GUI.enabled = actionButtons;

        // The 25-pixel marker sits just left of the button column, at the selected button's
        // height.
        GUI.Box (new Rect (ResourceManager.BOX_WIDTH - 25, selectIconSpacing, 25, 25), string.Empty);
        
        foreach (string button in buttons) {
            GUI.SetNextControlName (button);
            GUI.Button (new Rect (ResourceManager.BOX_WIDTH, spacing, ResourceManager.BOX_WIDTH, 25), button);
            spacing += 25;
        }
        GUI.EndGroup ();
        // Reset so the next OnGUI pass, which may come several times a frame, lays the buttons out
        // from the top again.
        spacing = 0;

        if (enemyIndicator) {
            GUI.enabled = enemyIndicator;
            GameObject focusedEnemy = ResourceManager.LevelEnemies[enemyIndex];
            // x and z come from the enemy's position; the height is half its world scale on y.
            Vector3 enemyCenter = new Vector3 (focusedEnemy.transform.position.x, focusedEnemy.transform.lossyScale.y / 2, focusedEnemy.transform.position.z);
            Vector3 screenPos = Camera.main.WorldToScreenPoint (enemyCenter);
            // WorldToScreenPoint counts y from the bottom of the screen while GUI counts it from
            // the top, so it is flipped.
            screenPos.y = Screen.height - screenPos.y;

            GUI.BeginGroup (new Rect (screenPos.x, screenPos.y, 50, 25));
            GUI.Box (new Rect (0, 0, 50, 25), "Test");
            GUI.EndGroup ();
        }
    }

    void Update () {
        switch (inputState) {
            case "ActionMenu":
                if (Input.GetKeyDown (KeyCode.UpArrow)) {
                    selected = MenuSelection (buttons, selected, "up");
                }
                if (Input.GetKeyDown (KeyCode.DownArrow)) {
                    selected = MenuSelection (buttons, selected, "down");
                }
                if (Input.GetKeyDown (KeyCode.Z)) {
                    TriggerButton (selected);
                }
                break;

            case "SelectEnemy":
                if (Input.GetKeyDown (KeyCode.UpArrow)) {
                    // Selection wraps both ways. With three enemies, Up at 0 goes to 2 and Down at
                    // 2 goes to 0.
                    if (enemyIndex == 0) {
                        enemyIndex = ResourceManager.LevelEnemies.Length - 1;
                    } else {
                        enemyIndex -= 1;
                    }
                }

                if (Input.GetKeyDown (KeyCode.DownArrow)) {
                    if (enemyIndex == ResourceManager.LevelEnemies.Length - 1) {
                        enemyIndex = 0;
                    } else {
                        enemyIndex += 1;
                    }
                }

                if (Input.GetKeyDown (KeyCode.Z)) {
                    SetTarget ();
                    enemyIndicator = false;
                    // The attack coroutine has already started in SetTarget. Marking the character
                    // as acting here disables the menu through the check at the end of Update.
                    activeCharacter.SetActing (true);
                }
                break;

            default:
                break;
        }

        // Buttons are enabled only when the character is in control and not acting.
        actionButtons = activeCharacter.IsInControl ();
        if(activeCharacter.IsInControl ()) {
            actionButtons = !activeCharacter.IsActing ();
        }
    }

    /// <summary>
    /// Moves the index one step with wrap-around and keeps the marker in step. With three buttons,
    /// Up from 0 goes to 2 with the marker at 50; Down from 2 goes to 0 with the marker at 0.
    /// </summary>
    private int MenuSelection(string[] buttonsArray, int selectedItem, string direction) {
        if (direction == "up") {
            if (selectedItem == 0) {
                selectedItem = buttonsArray.Length -1;
                // 50 is the third button's offset, two rows of 25 pixels.
                selectIconSpacing = 50;
            } else {
                selectedItem -= 1;
                selectIconSpacing -= 25;
            }
        }

        if (direction == "down") {
            if (selectedItem == buttonsArray.Length - 1) {
                selectedItem = 0;
                selectIconSpacing = 0;
            } else {
                selectedItem += 1;
                selectIconSpacing += 25;
            }
        }
        return selectedItem;
    }

    private void SetTarget(){
        GameObject targetEnemy = ResourceManager.LevelEnemies [enemyIndex];
        StartCoroutine (PerformAction (targetEnemy)); 
    }

    /// <summary>
    /// Only Attack changes state; the other buttons just log.
    /// </summary>
    private void TriggerButton(int selectedItem) {
        actionTriggered = buttons [selectedItem];
        switch (actionTriggered) {
            case "Attack":
                // An enemy killed since the last choice shrinks LevelEnemies; the index stays inside it.
                if (enemyIndex >= ResourceManager.LevelEnemies.Length) enemyIndex = ResourceManager.LevelEnemies.Length - 1;
                enemyIndicator = true;
                inputState = "SelectEnemy";
                break;

            case "Item":
                Debug.Log ("Item");
                break;

            case "Run":
                Debug.Log ("Run");
                break;
        }
    }

    /// <summary>
    /// Yielding a bool only pauses one frame, so inputState goes back to ActionMenu on the frame
    /// after Attack is called.
    /// </summary>
    private IEnumerator PerformAction(GameObject targetEnemy){
        switch (actionTriggered) {
            case "Attack":
                activeCharacter.Attack (targetEnemy);
                yield return !activeCharacter.IsActing ();
                inputState = "ActionMenu";
                break;

            case "Item":
                Debug.Log ("Item");
                break;

            case "Run":
                Debug.Log ("Run");
                break;
        }
    }
}
