/*
 * Describes a pickup type. Material treasures show the sprite of their equipment's current class,
 * and all others show their own sprite.
 */
using UnityEngine;

[System.Serializable]
public class Treasure : MonoBehaviour {

	public enum TreasureType
	{
		gold,
		gems,
		chest,
		health,
		strength,
		material,
		crate
	}

	public int index;
	public TreasureType treasureType;
	public string treasureName;
	public Sprite sprite;
	public Sprite treasureSprite
	{
		get
		{
			switch (treasureType)
			{
			case TreasureType.material:
				return equipment.equipmentSprite;
			default:
				return sprite;
			}
		}
	}
	/// <summary>
	/// Read only by material treasures, which take their sprite from it.
	/// </summary>
	public Equipment equipment;
	public int basicAmount = 1;
	public int price = 10;
	public bool floatAnimation = true;
}
