/*
 * A character built on OldCharacter that plays a placeholder turn when it is AI-controlled and
 * draws an HP, MP and bar panel for the player. Update starts ActAI whenever the character is AI
 * and in control. ActAI gives up control, waits two seconds, then asks the world state to update
 * the turn order.
 */
using UnityEngine;
using System.Collections;
using RM;

public class TestCharacter : OldCharacter {

    public TestCharacter()
    {
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        if (IsAI() && IsInControl())
        {
            StartCoroutine("ActAI");
        }
    }

    protected override void OnGUI()
    {
        base.OnGUI();

        if (!isAI)
        {
            // The group covers the right half of the screen in a strip the height of the orders
            // bar at the bottom, so the rectangles inside are relative to its corner.
            GUI.BeginGroup(new Rect(Screen.width / 2, Screen.height - ResourceManager.ORDERS_BAR_HEIGHT, Screen.width / 2, ResourceManager.ORDERS_BAR_HEIGHT));

            GUI.Label(new Rect(20, 0, 20, 20), "HP");
            GUI.Label(new Rect(50, 0, 50, 20), healthPoints + "/" + maxHealthPoints);
            
            GUI.Label(new Rect(120, 0, 20, 20), "MP");
            GUI.Label(new Rect(150, 0, 50, 20), manaPoints + "/" + maxManaPoints);

            GUI.Box(new Rect(20, 20, 200, 20), string.Empty);
            GUI.skin = healthBarSkin;
            // Each bar is a 200-wide plain box with a 100-wide box in the bar's skin on top, so
            // the fill is always drawn at half.
            GUI.Box(new Rect(20, 20, 100, 20), string.Empty);
            GUI.skin = null;

            GUI.Label(new Rect(240, 0, 50, 20), "Combo");
            GUI.Box(new Rect(240, 20, 200, 20), string.Empty);
            GUI.skin = comboBarSkin;
            GUI.Box(new Rect(240, 20, 100, 20), string.Empty);
            GUI.skin = null;

            GUI.Label(new Rect(460, 0, 50, 20), "Time");
            GUI.Box(new Rect(460, 20, 200, 20), string.Empty);
            GUI.skin = timeBarSkin;
            GUI.Box(new Rect(460, 20, 100, 20), string.Empty);
            GUI.skin = null;

            GUI.EndGroup();
        }
    }

    public override void Attack(GameObject targetEnemy)
    {
        base.Attack(targetEnemy);
    }

    public override void Skill()
    {
        Debug.Log("Skill");
    }

    public override void Item()
    {
        Debug.Log("Item");
    }

    public override void Run()
    {
        Debug.Log("Run");
    }

    IEnumerator ActAI()
    {
        Debug.Log("It is my (" + GetCharacterName() + ") turn!");

        // This has to happen before the yield, or Update would start another coroutine on every
        // frame during the wait.
        SetInControl(false);

        yield return new WaitForSeconds(2f);

        GetWorldState().GetComponent<WorldState>().SetTurnState(TurnStateType.UPDATE_TURN_ORDER);
    }
}
