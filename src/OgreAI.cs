/*
 * Picks and performs an enemy's turn: Decide finds the enemy's highest personality trait score,
 * triggers the skill tied to that trait against the object tagged Player, then has the combat
 * manager pop up that skill's name over the enemy. The constructor creates a skill database and
 * fetches the shared combat manager, which Decide relies on.
 */
using UnityEngine;
using DB.Skill;
using System.Collections.Generic;
using RM;

public class OgreAI {

	public OgreAI()
	{
		ThisSkillDatabase = new SkillDatabase ();
		ThisCombatManager = CombatManager.GetInstance ();
	}
	private CombatManager thisCombatManager;
	private SkillDatabase thisSkillDatabase;

	public CombatManager ThisCombatManager {
		get {
			return thisCombatManager;
		}
		set {
			thisCombatManager = value;
		}
	}

	public SkillDatabase ThisSkillDatabase {
		get {
			return thisSkillDatabase;
		}
		set {
			thisSkillDatabase = value;
		}
	}


//actual AI
	public void Decide(GameObject enemy){

		//decide which meter is highest
		KeyValuePair<ResourceManager.PersonalityTrait,int> Highest = new KeyValuePair<ResourceManager.PersonalityTrait, int> (ResourceManager.PersonalityTrait.Default,0);
		// Only a strictly greater score replaces the current best, so a tie keeps whichever trait
		// came first in enumeration. If every score is zero or lower, Highest stays Default, which
		// matches no case, and the enemy does nothing: for example, Rational 3 and Violent 5 picks
		// Violent.
		foreach (KeyValuePair<ResourceManager.PersonalityTrait,int> Meter in enemy.GetComponent<Enemy>().OgreScript.EnemyPersonalityTraits) {
			if (Meter.Value > Highest.Value) 
				Highest = Meter; 
		}

		// The skill is triggered before its popup is shown.
		switch (Highest.Key) 
		{
		case ResourceManager.PersonalityTrait.Rational:
			ThisSkillDatabase.TriggerSkillById(2, enemy, GameObject.FindGameObjectWithTag("Player"));
			ThisCombatManager.DisplayPopup(ThisSkillDatabase.GetSkillById(2).SkillName, enemy);
			break;
		case ResourceManager.PersonalityTrait.Violent:
			ThisSkillDatabase.TriggerSkillById(1, enemy, GameObject.FindGameObjectWithTag("Player"));
			ThisCombatManager.DisplayPopup(ThisSkillDatabase.GetSkillById(1).SkillName, enemy);
			break;
		case ResourceManager.PersonalityTrait.Courageous:
			ThisSkillDatabase.TriggerSkillById(3, enemy, GameObject.FindGameObjectWithTag("Player"));
			ThisCombatManager.DisplayPopup(ThisSkillDatabase.GetSkillById(3).SkillName, enemy);
			break;
		}
		
	}


}
