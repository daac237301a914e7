using UnityEngine;
using System.Collections;
using RM;

/*
 * An enemy of the battle. Its name and health are shown in the enemy bar; on its turn it is
 * removed if its health is gone, else it suffers its status effects, OgreAI picks its skill from
 * its highest trait, and the turn passes on.
 */
public class Enemy : Character {
    private OgreScript ogreScript;
    private OgreAI thisOgreAI;

    public OgreScript OgreScript {
        get { return ogreScript; }
        set { ogreScript = value; }
    }

    protected override void Start() {
        base.Start();
        OgreScript = GetComponent<OgreScript>();
        thisOgreAI = new OgreAI();
        CombatManager.GetInstance().InitializeEnemyBar(CharacterName, MaxHealth, Health);
    }

    void Update() {
        CombatManager.GetInstance().UpdateEnemyBar(MaxHealth, Health);
    }

    public void IncreaseTrait(ResourceManager.PersonalityTrait personalityTrait, int value) {
        OgreScript.EnemyPersonalityTraits[personalityTrait] += value;
    }

    public override void ActivateCharacter() {
        base.ActivateCharacter();
        StartCoroutine(TakeTurn());
    }

    IEnumerator TakeTurn() {
        if (Health <= 0) {
            DestroyEnemy();
            yield break;
        }
        yield return new WaitForSeconds(1);
        ApplyStatusEffects();
        thisOgreAI.Decide(gameObject);
        yield return new WaitForSeconds(1);
        CombatManager.GetInstance().NextTurn();
    }

    // Takes the enemy out of the turn list; the battle ends when no enemy is left
    public void DestroyEnemy() {
        CombatState combatState = CombatState.GetInstance();
        combatState.ListOfCharacters.Remove(gameObject);
        Destroy(gameObject);
        if (!combatState.ListOfCharacters.Exists(character => character != gameObject && character.tag == "Enemy")) {
            combatState.EndCombat();
        }
    }
}
