using System.Collections.Generic;
using UnityEngine;

// A spell: a magic hit on the defender
public class Spell
{
    public Spell(int spellID, string spellName)
    {
        SpellID = spellID;
        SpellName = spellName;
    }

    public int SpellID { get; set; }
    public string SpellName { get; set; }

    public void TriggerSpell(GameObject attackingCharacter, GameObject defendingCharacter)
    {
        Character defender = defendingCharacter.GetComponent<Character>();
        int damage = StatsManager.GetInstance().CalculateMagicDamage(attackingCharacter.GetComponent<Character>(), defender);
        defender.Health -= damage;
        CombatManager.GetInstance().DisplayPopup(damage.ToString(), defendingCharacter);
    }
}

// The spells the player can cast, by ID
public class SpellDatabase
{
    private List<Spell> spells = new List<Spell> { new Spell(1, "Fireball"), new Spell(2, "Lightning") };

    public Spell GetSkillById(int spellID)
    {
        return spells.Find(spell => spell.SpellID == spellID);
    }
}
