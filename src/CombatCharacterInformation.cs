using System.Collections.Generic;
using RM;

/*
 * What the Overworld hands on to a battle: the character's name, health, mana, stats, equipment
 * and whether the Neutralizer was carried.
 */
public class CombatCharacterInformation {
	public CombatCharacterInformation() {
		CharacterName = string.Empty;
		CharacterStats = new Dictionary<ResourceManager.Stats, int>();
		CharacterEquipment = new Dictionary<ResourceManager.ItemType, int>();
	}

	public string CharacterName { get; set; }
	public int MaxHealth { get; set; }
	public int Health { get; set; }
	public int MaxMana { get; set; }
	public int Mana { get; set; }
	public Dictionary<ResourceManager.Stats, int> CharacterStats { get; set; }
	public Dictionary<ResourceManager.ItemType, int> CharacterEquipment { get; set; }
	public bool HasNeutralizer { get; set; }
}
