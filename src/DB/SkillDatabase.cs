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
        Character defender = defendingCharacter.GetComponent<Character>();
        int damage = StatsManager.GetInstance().CalculateDamage(attackingCharacter.GetComponent<Character>(), defender);
        defender.Health -= damage;
        CombatManager.GetInstance().DisplayPopup(damage.ToString(), defendingCharacter);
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
        Character defender = defendingCharacter.GetComponent<Character>();
        int damage = StatsManager.GetInstance().CalculateMagicDamage(attackingCharacter.GetComponent<Character>(), defender);
        defender.Health -= damage;
        CombatManager.GetInstance().DisplayPopup(damage.ToString(), defendingCharacter);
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
