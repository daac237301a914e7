/*
 * Drains a random amount of health from the defender, adds the same amount to the attacker, and
 * shows that number as a popup over both characters. The constructor sets the skill's ID and name
 * and fetches the stats and combat manager singletons that TriggerSkill uses.
 */
using System;

public class Heal : Skill {

    StatsManager thisStatsManager;
    CombatManager thisCombatManager;

    public Heal()
    {
        SkillID = 3;
        SkillName = "Heal";

        ThisStatsManager = StatsManager.GetInstance();
	    ThisCombatManager = CombatManager.GetInstance();
    }

    public StatsManager ThisStatsManager
    {
        get { return thisStatsManager; }
        set { thisStatsManager = value; }
    }

    public CombatManager ThisCombatManager
    {
        get { return thisCombatManager; }
        set { thisCombatManager = value; }
    }

    public override void TriggerSkill(UnityEngine.GameObject attackingCharacter, UnityEngine.GameObject defendingCharacter)
    {
        // The integer overload of Range excludes its upper bound, so a defender with MaxHealth 40
        // gives a bonus from 1 to 9.
        int healthBonus = UnityEngine.Random.Range(1, defendingCharacter.GetComponent<Character>().MaxHealth / 4);

        // Increase the heath of the attacker
        attackingCharacter.GetComponent<Character>().Health += healthBonus;
        defendingCharacter.GetComponent<Character>().Health -= healthBonus;

        ThisCombatManager.DisplayPopup(healthBonus.ToString(), attackingCharacter);
        ThisCombatManager.DisplayPopup(healthBonus.ToString(), defendingCharacter);
    }
}
