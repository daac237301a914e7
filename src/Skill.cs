/*
 * Base class for skills: it holds an ID and a name, which default to 0 and empty, and a
 * TriggerSkill that does nothing until a subclass overrides it.
 */
using UnityEngine;

public class Skill {

    private int skillID;
    private string skillName;

    public Skill(){
        SkillID = 0;
        SkillName = string.Empty;
    }

    public int SkillID
    {
        get { return skillID; }
        set { skillID = value; }
    }

    public string SkillName
    {
        get { return skillName; }
        set { skillName = value; }
    }

    public virtual void TriggerSkill(GameObject attackingCharacter, GameObject defendingCharacter)
    {
        
    }
}
