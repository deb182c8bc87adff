/*
 * Describes one piece of equipment and derives its level, class and sprite from the saved level at
 * index minus one. CanBeUpgraded compares the material the player owns with the amount
 * Calculations requires at the current saved level.
 */
using UnityEngine;

public class Equipment : MonoBehaviour 
{
	public enum EquipmentType
	{
		weapon,
		armor,
		shield,
		helmet,
		pants,
		boots
	}

	public EquipmentType equipmentType;
	public Sprite[] equipmentSprites;
	public string description;

	public Treasure material;
	public Treasure gem;

	public int index = 1;
	public int basicPower = 2;
	public int level
	{
		// The shown level is the saved value plus one, so a saved 0 reads as level 1.
		get{ return Globals.playerStats.equipmentLevels[index - 1] + 1;}
	}

	public int equipClass
	{
		get
		{
			// The class rises by one every maxEquipStars saved levels and is clamped to
			// 1..maxEquipClass. For example, with 5 stars a saved level of 12 gives 12/5+1 = 3.
			return Mathf.Clamp (Globals.playerStats.equipmentLevels[index - 1] / Globals.maxEquipStars + 1, 1, Globals.maxEquipClass);
		}
	}

	public Sprite equipmentSprite
	{
		get
		{
			return equipmentSprites [equipClass - 1];
		}
	}

	public float weaponAddonToSTR = 1;

	public float weaponAddonToArtefact = 0;

	// Check if can be upgraded.
	public bool CanBeUpgraded (bool _onlyEquipped = false)
	{
		int equipmentLevel = Globals.playerStats.equipmentLevels[index - 1];
		int requiredMaterial = Calculations.EquipUpgradeRequiredMaterial (this, equipmentLevel);
		int materialOwned = Globals.playerStats.materials [material.index - 1];

		bool canBeUpgraded = true;
		if (materialOwned < requiredMaterial)
		{
			canBeUpgraded = false;
		}

		return canBeUpgraded;
	}
}
