/*
 * Holds one area's content tables and picks entries from them at random, in proportion to their
 * weights. Every picker uses the same two-pass scheme. It sums the eligible weights, rolls an
 * integer in [0, total), then walks the same entries again, adding weights until the running sum
 * exceeds the roll. Both passes must apply identical filters, or the thresholds would not line up.
 * Monsters come from MonstersManager's prefab list, filtered by Globals.actualDungeon. Special
 * encounters are also filtered by quest-slot availability and by how close the current floor is to
 * the dungeon's end.
 */
using UnityEngine;

public class Area : MonoBehaviour 
{	
	public enum Type { normal, dungeon };
	
	[System.Serializable]
	public class LocationConfig
	{
		public Sprite locationSprite;
		/// <summary>
		/// Relative weight, not a percentage: an entry's odds are its weight divided by the sum of
		/// weights in its array.
		/// </summary>
		public int weight = 100;
	}

	[System.Serializable]
	public class SpecialLocationsInArea
	{
		public Sprite specialLocationSprite;
		public int minFinishedArea;
		public int maxFinishedArea;
		public int weight = 100;
	}

	[System.Serializable]
	public class TreasuresInArea
	{
		public Treasure treasure;
		public int weight = 100;
	}
	
	[System.Serializable]
	public class SpellsInArea
	{
		public Spell spell;
		public int minDungNo;
		public int weight = 100;
	}
	
	[System.Serializable]
	public class CitiesInArea
	{
		public int placementIndex;
		public City city;
	}
	
	[System.Serializable]
	public class EquipmentInArea
	{
		public int placementIndex;
		public Equipment equipment;
	}
	
	[System.Serializable]
	public class SpecialEncountersInArea
	{
		public SpecialEncounter specialEncounter;
		public int minDungNo;
		public int weight = 100;
	}
	
	public Sprite stairsUp;
	public Sprite stairsDownLocked;
	public Sprite stairsDownUnlocked;
	
	public LocationConfig[] accessibleSpritesDungeon;
	public LocationConfig[] leftRightBorderSpritesDungeon;
	public LocationConfig[] bottomBorderSpritesDungeon;
	public LocationConfig[] upperBorderSpritesDungeon;
	public LocationConfig[] basicSpritesDungeon;
	public SpecialLocationsInArea[] specialLocations;
	public TreasuresInArea[] goldHealthStrengthInArea;
	public TreasuresInArea[] gemsInArea;
	public TreasuresInArea[] materialsInArea;
	public TreasuresInArea[] chestsInArea;
	public CitiesInArea[] citiesInArea;
	public SpellsInArea[] spellsInArea;
	public SpecialEncountersInArea[] specialEncounterInArea;

	public int weightNothing = 550;
	public int weightMonster = 160;
	public int weightTreasure = 110;
	public int weightSpecEncounter = 8;
	public int weightSpell = 10;

	/// <summary>
	/// Returns the sprite of one entry, picked with probability proportional to its weight.
	/// </summary>
	public Sprite GetSprite(LocationConfig[] _spriteArray)
	{
		int index = FindIndexByWeight(_spriteArray);
		
		return _spriteArray[index].locationSprite;
	}
	
    public Monster FindMonsterByWeight(bool _dungeon, bool _boss)
	{		
		// nalezeni celkove vahy
		int totalWeight = 0;
		for (int i = 0; i < MonstersManager.instance.monsterPrefabs.Length; i++)
		{
			// Only prefabs whose minDungeon is at or below the current dungeon count; the second
			// pass repeats this test so the roll maps onto the same set.
			if (Globals.actualDungeon >= MonstersManager.instance.monsterPrefabs[i].minDungeon)
				totalWeight += MonstersManager.instance.monsterPrefabs[i].weight;
		}
		
		// hod kostkou index
		int index = Random.Range(0, totalWeight);
		
		// nalezeni thresholdu, ktery vyhrava
		totalWeight = 0;
		// Starting value, returned if the walk never crosses the roll, for example when no prefab
		// qualifies.
		Monster dummyMonster = MonstersManager.instance.monsterPrefabs[0];
		for (int i = 0; i < MonstersManager.instance.monsterPrefabs.Length; i++)
		{
			if (Globals.actualDungeon >= MonstersManager.instance.monsterPrefabs[i].minDungeon)
			{
				totalWeight += MonstersManager.instance.monsterPrefabs[i].weight;
				// Strictly greater: with weights 100 and 50, rolls 0..99 pick the first prefab and
				// 100..149 the second.
				if (totalWeight > index)
				{
					dummyMonster = MonstersManager.instance.monsterPrefabs[i];
					break;
				}
			}
		}
		
		// instancuj nepritele ....
		Monster monster = MonstersManager.instance.GetMonsterInstance(dummyMonster);
			
		return monster;
	}
	
	public Treasure FindTreasureByWeight(TreasuresInArea[] _array)
	{		
		// nalezeni celkove vahy
		int totalWeight = 0;
		for (int i = 0; i < _array.Length; i++)
		{
			totalWeight += _array[i].weight;
		}
		// hod kostkou index
		int index = Random.Range(0, totalWeight);
		// nalezeni thresholdu, ktery vyhrava
		totalWeight = 0;
		int treasureIndex = 0;
		for (treasureIndex = 0; treasureIndex < _array.Length; treasureIndex++)
		{
			totalWeight += _array[treasureIndex].weight;
			if (index < totalWeight)
			{
				break;
			}
		}
		return _array[treasureIndex].treasure;
	}
	
	public Treasure FindTreasureByWeightForShop(TreasuresInArea[] _array)
	{		
		// nalezeni celkove vahy
		int totalWeight = 0;
		for (int i = 0; i < _array.Length; i++)
		{
			// Shop odds ignore the exact weight: entries above 100 get a slot of 40, all others
			// 10. With weights 150 and 100 the total is 50, so rolls 0..39 pick the first and
			// 40..49 the second.
			if (_array[i].weight > 100)
				totalWeight += 40;
			else 
				totalWeight += 10;
			
		}
		// hod kostkou index
		int index = Random.Range(0, totalWeight);
		// nalezeni thresholdu, ktery vyhrava
		totalWeight = 0;
		int treasureIndex = 0;
		for (treasureIndex = 0; treasureIndex < _array.Length; treasureIndex++)
		{
			if (_array[treasureIndex].weight > 100)
				totalWeight += 40;
			else 
				totalWeight += 10;
			
			if (index < totalWeight)
			{
				break;
			}
		}
		return _array[treasureIndex].treasure;
	}
	
	/// <summary>
	/// Sums every entry's weight; a total of zero, including an empty array, returns null instead
	/// of rolling.
	/// </summary>
	public Spell FindSpellByWeight(SpellsInArea[] _array)
	{		
		// nalezeni celkove vahy
		int totalWeight = 0;
		for (int i = 0; i < _array.Length; i++)
		{
			totalWeight += _array[i].weight;
		}
		
		// no spell available
		if (totalWeight == 0)
		{
			return null;
		}
		
		// hod kostkou index
		int index = Random.Range(0, totalWeight);
		// nalezeni thresholdu, ktery vyhrava
		totalWeight = 0;
		int spellIndex = 0;
		for (spellIndex = 0; spellIndex < _array.Length; spellIndex++)
		{
			totalWeight += _array[spellIndex].weight;
			if (index < totalWeight)
			{
				break;
			}
		}
		return _array[spellIndex].spell;
	}
	
	public SpecialEncounter FindSpecialEncounterByWeight(SpecialEncountersInArea[] _array)
	{		
		// nalezeni celkove vahy
		int totalWeight = 0;
		
		// add quest encounter
		bool addQuestEncounter = LocalQuestManager.instance.FindSlotForQuest() != null;
		
		for (int i = 0; i < _array.Length; i++)
		{
			if (_array[i].minDungNo <= Globals.actualDungeon)
			{
				// Entries above the current dungeon number, and quest entries without a free slot,
				// add no weight; the second pass uses the same test.
				if (addQuestEncounter || _array[i].specialEncounter.type != SpecialEncounterType.quest)
				{
					totalWeight += _array[i].weight;
				}
			}
		}
		
		// no special encounter available
		if (totalWeight == 0)
		{
			return null;
		}
		
		// hod kostkou index
		int index = Random.Range(0, totalWeight);
		// nalezeni thresholdu, ktery vyhrava
		totalWeight = 0;
		int specialIndex = 0;
		for (specialIndex = 0; specialIndex < _array.Length; specialIndex++)
		{
			if (_array[specialIndex].minDungNo <= Globals.actualDungeon)
			{
				if (addQuestEncounter || _array[specialIndex].specialEncounter.type != SpecialEncounterType.quest)
				{
					totalWeight += _array[specialIndex].weight;
					if (index < totalWeight)
					{
						break;
					}
				}
			}
		}
		
		SpecialEncounter se = _array[specialIndex].specialEncounter;
		
		// Guard so that a quest encounter is never returned without a slot.
		if (se.type == SpecialEncounterType.quest && !addQuestEncounter)
			se = null;
		
		// if infinite - no stairs
		if (!Globals.infiniteDungeon)
		{
			// filter special encounters on two last floors
			if (se != null && se.type == SpecialEncounterType.teleport2floors && 
				Globals.actualDungeonFloor >= Globals.floorsInDungeon-2)
			{
				// With floorsInDungeon at 10, this applies from actualDungeonFloor 8 upward.
				se = null;
			}

			// filter special encounters on last floor
			if (se != null && se.type == SpecialEncounterType.teleportToBottom && 
				Globals.actualDungeonFloor >= Globals.floorsInDungeon)
			{
				// Applies once actualDungeonFloor reaches floorsInDungeon.
				se = null;
			}
		}
		else
		{
			// With infiniteDungeon set, teleportToBottom is removed on every floor.
			if (se.type == SpecialEncounterType.teleportToBottom)
			{
				se = null;
			}
		}
		
		// Null signals that no encounter was picked.
		return se;
	}	                    

	/// <summary>
	/// Returns the array index chosen by weight. Example: weights 100, 50 and 50 give a total of
	/// 200. A roll of 120 is not below the running sum 100, but is below 150, so index 1 is
	/// returned.
	/// </summary>
	int FindIndexByWeight(LocationConfig[] _locationArray)
	{
		// nalezeni celkove vahy
		int totalWeight = 0;
		for (int i = 0; i < _locationArray.Length; i++)
		{
			totalWeight += _locationArray[i].weight;
		}
		// hod kostkou index
		int index = Random.Range(0, totalWeight);
		// nalezeni thresholdu, ktery vyhrava
		totalWeight = 0;
		int locationIndex = 0;
		for (locationIndex = 0; locationIndex < _locationArray.Length; locationIndex++)
		{
			totalWeight += _locationArray[locationIndex].weight;
			if (index < totalWeight)
			{
				break;
			}
		}
		
		return locationIndex;
	}
}
