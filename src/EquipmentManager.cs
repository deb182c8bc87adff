/*
 * Holds the equipment and artefact definitions and works out combat values from the selected
 * character's equipped items. Init must run first: it loads equipment and artefact levels, sets
 * the per-character equipped slots and refreshes every artefact. The other methods read these
 * shared arrays by character number starting at 1 and by item index starting at 1, so the power
 * methods assume equipment[k - 1] is the item with index k.
 */
using UnityEngine;

public class EquipmentManager : MonoBehaviour 
{
	#region VARIABLES
	public static EquipmentManager instance;
	public Equipment[] equipment;
	public Artefact[] artefacts;

	/// <summary>
	/// Points at the array that ExistEquipmentIndex checks, so loading can validate indices through
	/// a callback.
	/// </summary>
	private Equipment[] arrayForLoading;
	#endregion

	// - - - - - - - - - - - 
	#region BASIC METHODS
	void Awake () 
	{ 
		instance = this;
	}

	void Start ()
	{
	}

	#endregion

	#region CLASS METHODS

    public void			Init()
	{
		// Must be set before the load call, which calls ExistEquipmentIndex on this array.
		arrayForLoading = equipment;
        LoadSave.LoadIndexedArray(FindHighestIndex(equipment), ExistEquipmentIndex, out Globals.playerStats.equipmentLevels, "EquipmentLevels");

        // Each of these arrays has one entry per character (five here), read with selectedChar -
        // 1. Each value is an artefact or item index, and 0 would mean an empty slot.
        Globals.playerStats.equippedArtefact1 = new byte[]{1, 6, 10, 5, 17};
		Globals.playerStats.equippedArtefact2 = new byte[]{4, 2, 15, 3, 18};
		Globals.playerStats.equippedArtefact3 = new byte[]{11, 14, 9, 8, 19};
		Globals.playerStats.equippedArtefact4 = new byte[]{13, 16, 7, 12, 20};

		Globals.playerStats.artefacts = LoadSave.LoadBytesArray(artefacts.Length, "Artefacts");
		
		Globals.playerStats.equippedWeapon = new byte[]{1, 5, 9, 13, 17};
		Globals.playerStats.equippedArmor  = new byte[]{2, 6, 10, 14, 18};
		Globals.playerStats.equippedHelmet = new byte[]{3, 7, 11, 15, 19};
		Globals.playerStats.equippedShield = new byte[]{4, 8, 12, 16, 20};

		// REFRESH ARTEFACT VALUES
		for (int i = 0; i < artefacts.Length; i++)
		{
			// Runs after the artefact levels are loaded above.
			artefacts[i].Refresh();
		}
    }

    /// <summary>
    /// Unlocks an artefact at level 1 only if its stored level is 0; a higher level is never
    /// lowered.
    /// </summary>
    public void EnableArtefact(byte _artefactIndex)
	{
		if (Globals.playerStats.artefacts [_artefactIndex-1] == 0) {

			Globals.playerStats.artefacts [_artefactIndex-1] = 1;
		}
	}

	/// <summary>
	/// Largest index in the array, or 0 when the array is empty or every index is 0 or less.
	/// </summary>
	public int FindHighestIndex(Equipment[] _array)
	{
		int tCount = 0;
		for (int i = 0; i < _array.Length; i++)
		{
			if (_array [i].index > tCount) { tCount = _array [i].index;}
		}
		return tCount;
	}

	/// <summary>
	/// Compares against arrayForLoading, not equipment, so it follows whatever Init set before
	/// loading.
	/// </summary>
	public bool ExistEquipmentIndex(int _index)
	{
		bool	tResult = false;
		for (int i = 0; i < arrayForLoading.Length; i++)
		{
			if (arrayForLoading[i].index == _index) { tResult = true; break; }
		}
		return tResult;
	}

	/// <summary>
	/// Counts items of the type with a stored level above 0.
	/// </summary>
	public int EquipmentTypeCount(Equipment.EquipmentType _type)
	{
		int	tResult = 0;
		for (int i = 0; i < equipment.Length; i++)
		{
			if (equipment[i].equipmentType == _type) 
			{
				int	tLevel = Globals.playerStats.equipmentLevels[equipment[i].index - 1];
				if (tLevel>0) { tResult ++;}
			}
		}
		return tResult;
	}

    /// <summary>
    /// Sums the weapon slot's power and, when the shield slot holds a weapon-type item, that item's
    /// power too.
    /// </summary>
    public int WeaponsPower()
    {
        int tResult = 0;
  
        // WEAPON
        int tEquippedWeapon = Globals.playerStats.equippedWeapon[Globals.playerStats.selectedChar - 1];
        if (tEquippedWeapon > 0)
        {
            tResult = EquipmentPower(instance.equipment[tEquippedWeapon - 1]);
        }

        // SHIELD WEAPON
        int tEquippedShield = Globals.playerStats.equippedShield[Globals.playerStats.selectedChar - 1];
        if (tEquippedShield > 0)
        {
            Equipment tEquippedShieldWeapon = instance.equipment[tEquippedShield - 1];
            if (tEquippedShieldWeapon.equipmentType == Equipment.EquipmentType.weapon)
            {
                tResult += EquipmentPower(tEquippedShieldWeapon);
            }
        }
        return tResult;
    }

	/// <summary>
	/// Adds the shield slot only when it holds a shield-type item, plus the helmet and armor slots;
	/// empty slots (0) add nothing.
	/// </summary>
	public int ArmorPowerTotal()
	{
		int	tResult = 0;
	
		// SHIELD ARMOR
		int	tEquippedShield = Globals.playerStats.equippedShield[Globals.playerStats.selectedChar-1];
		if (tEquippedShield > 0)
		{
			Equipment tEquippedShieldArmor = instance.equipment[tEquippedShield-1];
			if (tEquippedShieldArmor.equipmentType == Equipment.EquipmentType.shield)
			{
				tResult += EquipmentPower (tEquippedShieldArmor);
			}
		}

		// HELMET ARMOR
		int	tEquippedHelmet = Globals.playerStats.equippedHelmet[Globals.playerStats.selectedChar-1];
		if (tEquippedHelmet > 0)
		{
			tResult += EquipmentPower (instance.equipment[tEquippedHelmet-1]);
		}

		// ARMOR ARMOR
		int	tEquippedArmor = Globals.playerStats.equippedArmor[Globals.playerStats.selectedChar-1];
		if (tEquippedArmor > 0)
		{
			tResult += EquipmentPower (instance.equipment[tEquippedArmor-1]);
		}

		return tResult;
	}

	/// <summary>
	/// Weapon: level × weaponAddonToSTR + 1, or 0 when the add-on is 0. Example: level 4, add-on
	/// 2.5 gives 11. Any other type: 5 + level × 5, so level 3 armor gives 20 and level 0 still
	/// gives 5.
	/// </summary>
	public int EquipmentPower(Equipment _equipment)
	{
		int		tLevel = Globals.playerStats.equipmentLevels[_equipment.index-1];

		float	tActualPower = 0;
		float	tLevelBonus = 1;
		float	tSTRBonus = 1;

        if (_equipment.equipmentType == Equipment.EquipmentType.weapon)
        {
            tLevelBonus = _equipment.weaponAddonToSTR;
			if (tLevelBonus == 0) { tSTRBonus = 0;}
        }
        else
        {
            tLevelBonus = 5;
            tSTRBonus = 5;
        }
		tActualPower = tLevel * tLevelBonus;

		return Mathf.RoundToInt(tSTRBonus + tActualPower);
	}

	/// <summary>
	/// Uses the item's own level field rather than the loaded level array, and drops the fraction:
	/// level 3 × 1.5 gives 4.
	/// </summary>
	public int BonusToArtefacts(Equipment _equipment)
	{
		int	tBonus = (int)((_equipment.level) * _equipment.weaponAddonToArtefact);
		return tBonus;
	}

	/// <summary>
	/// Checks only the slot that matches the item's type for the selected character, so a weapon in
	/// the shield slot returns false here.
	/// </summary>
	public bool IsEquipped(Equipment _equipment)
	{
		switch (_equipment.equipmentType) 
		{
		case Equipment.EquipmentType.weapon:
			if (Globals.playerStats.equippedWeapon[Globals.playerStats.selectedChar-1] == _equipment.index) { return true;}
			break;
		case Equipment.EquipmentType.shield:
			if (Globals.playerStats.equippedShield[Globals.playerStats.selectedChar-1] == _equipment.index) { return true;}
			break;
		case Equipment.EquipmentType.helmet:
			if (Globals.playerStats.equippedHelmet[Globals.playerStats.selectedChar-1] == _equipment.index) { return true;}
			break;
		case Equipment.EquipmentType.armor:
			if (Globals.playerStats.equippedArmor[Globals.playerStats.selectedChar-1] == _equipment.index) { return true;}
			break;
		}
		return false;
	}

	/// <summary>
	/// Null or locked artefacts count as not equipped; otherwise any of the four slots may match.
	/// </summary>
	public bool IsArtefactEquipped(Artefact _artefact)
	{
		if (_artefact != null) 
		{
			if (_artefact.unlocked) 
			{
				if (Globals.playerStats.equippedArtefact1[Globals.playerStats.selectedChar - 1] == _artefact.index) {return true;}
				if (Globals.playerStats.equippedArtefact2[Globals.playerStats.selectedChar - 1] == _artefact.index) {return true;}
				if (Globals.playerStats.equippedArtefact3[Globals.playerStats.selectedChar - 1] == _artefact.index) {return true;}
				if (Globals.playerStats.equippedArtefact4[Globals.playerStats.selectedChar - 1] == _artefact.index) {return true;}
				return false;
			} 
			else { return false;}
		} else { return false;}
	}
	#endregion
}
