using System.Collections.Generic;
using UnityEngine;

// A spell: a magic hit on the defender
public class Spell
{
    public Spell(int spellID)
    {
        SpellID = spellID;
    }

    public int SpellID { get; set; }

    public void TriggerSpell(GameObject attackingCharacter, GameObject defendingCharacter)
    {
        Hit.Deal(attackingCharacter, defendingCharacter, StatsManager.GetInstance().CalculateMagicDamage);
    }
}

// The spells the player can cast, by ID: 1 is the Fireball
public class SpellDatabase
{
    private List<Spell> spells = new List<Spell> { new Spell(1) };

    public Spell GetSkillById(int spellID)
    {
        return spells.Find(spell => spell.SpellID == spellID);
    }
}
