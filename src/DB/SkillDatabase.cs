using System.Collections.Generic;
using UnityEngine;

namespace DB.Skill
{
    // The skills a fighter can use, by ID
    public class SkillDatabase
    {
        private List<global::Skill> skills = new List<global::Skill> { new Smash(), new MindBlast(), new Heal(), new Waterspout() };

        public global::Skill GetSkillById(int skillID)
        {
            return skills.Find(skill => skill.SkillID == skillID);
        }

        public void TriggerSkillById(int skillID, GameObject attackingCharacter, GameObject defendingCharacter)
        {
            GetSkillById(skillID).TriggerSkill(attackingCharacter, defendingCharacter);
        }
    }
}

// A hit on the defender for the damage a rule of StatsManager works out, with its popup
public static class Hit
{
    public static void Deal(GameObject attackingCharacter, GameObject defendingCharacter, System.Func<Character, Character, int> rule)
    {
        Character defender = defendingCharacter.GetComponent<Character>();
        int damage = rule(attackingCharacter.GetComponent<Character>(), defender);
        defender.Health -= damage;
        CombatManager.GetInstance().DisplayPopup(damage.ToString(), defendingCharacter);
    }
}

// A physical hit, the skill of a violent fighter
public class Smash : Skill
{
    public Smash()
    {
        SkillID = 1;
        SkillName = "Smash";
    }

    public override void TriggerSkill(GameObject attackingCharacter, GameObject defendingCharacter)
    {
        Hit.Deal(attackingCharacter, defendingCharacter, StatsManager.GetInstance().CalculateDamage);
    }
}

// A magic hit, the skill of a rational fighter
public class MindBlast : Skill
{
    public MindBlast()
    {
        SkillID = 2;
        SkillName = "Mind Blast";
    }

    public override void TriggerSkill(GameObject attackingCharacter, GameObject defendingCharacter)
    {
        Hit.Deal(attackingCharacter, defendingCharacter, StatsManager.GetInstance().CalculateMagicDamage);
    }
}

// The friend skill a party member leaves for the next battle: a magic hit
public class Waterspout : MindBlast
{
    public Waterspout()
    {
        SkillID = 10;
        SkillName = "Waterspout";
    }
}
