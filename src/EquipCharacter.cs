/*
 * Dresses one preview character in the items that a character slot has equipped, and can tint its
 * body. Awake must run first, because it stores the original renderer colours that
 * SetBodypartColor later puts back. Refresh turns each equipped id into an Equipment through
 * EquipmentManager and swaps in the texture or sprite for that item's class. The helmets, shields,
 * armors and weapons arrays are indexed by class minus one, so each needs one entry per class.
 */
using UnityEngine;

public class EquipCharacter : MonoBehaviour 
{
	public Texture2D[] helmets;
	public Texture2D[] shields;
	public Texture2D[] armors;
	public Texture2D[] weapons;

	public Assets.FantasyHeroes.Scripts.Character dummy;

	public Currency unlockCurrency;
	public int unlockAmount;

	public Color origHeadColor;
	public Color origEarsColor;
	public Color origEyesColor;
	public Color origBodyColor;

	public int HPperLevel = 3;
	public int STRraiseEachXthLevel = 3;

	void Awake () 
	{
		origHeadColor = dummy.HeadRenderer.color;
		origEarsColor = dummy.EarsRenderer.color;
		origEyesColor = dummy.EyesRenderer.color;
		// Only the first body renderer's colour is stored, and it is used to restore every body
		// renderer.
		origBodyColor = dummy.BodyRenderers[0].color;
	}

	void Start () 
	{
	
	}


	/// <summary>
	/// The eyes are recoloured for every body part value. Head, ears and all body renderers change
	/// only for wholeBody.
	/// </summary>
	public void SetBodypartColor (CharacterBodyPart _bodyPart, bool _set, Color _color)
	{
		// When _set is false the colours kept in Awake are put back.
		dummy.EyesRenderer.color = _set ? _color : origEyesColor;
		if (_bodyPart == CharacterBodyPart.wholeBody)
		{
			dummy.HeadRenderer.color = _set ? _color : origHeadColor;
			dummy.EarsRenderer.color = _set ? _color : origEarsColor;
			for (int i = 0; i < dummy.BodyRenderers.Count; i++)
			{
				dummy.BodyRenderers[i].color = _set ? _color : origBodyColor;
			}
		}
	}



	/// <summary>
	/// _index is the zero-based character slot, while the saved equipped ids are 1-based. For
	/// example, an armor id of 4 reads equipment[3].
	/// </summary>
	public void Refresh (int _index)
	{
		Equipment equipment = null;

		// armor
		equipment = EquipmentManager.instance.equipment[Globals.playerStats.equippedArmor[_index] - 1];
		Assets.FantasyHeroes.Scripts.Character.ReplaceTexture (dummy.ArmorRenderers, armors[equipment.equipClass - 1]);

		// shield
		equipment = EquipmentManager.instance.equipment[Globals.playerStats.equippedShield[_index] - 1];
		// The off-hand slot can hold a shield or a weapon, and each goes on its own renderer. Any
		// other type leaves both renderers as they were.
		if (equipment.equipmentType == Equipment.EquipmentType.shield)
		{
			Assets.FantasyHeroes.Scripts.Character.ReplaceSprite (dummy.ShieldRenderer, shields[equipment.equipClass - 1]);
		}
		else if (equipment.equipmentType == Equipment.EquipmentType.weapon)
		{
			Assets.FantasyHeroes.Scripts.Character.ReplaceSprite (dummy.SecondaryMeleeWeaponRenderer, shields[equipment.equipClass - 1]);
		}

	
		// helmet
		equipment = EquipmentManager.instance.equipment[Globals.playerStats.equippedHelmet[_index] - 1];
		Assets.FantasyHeroes.Scripts.Character.ReplaceSprite (dummy.HelmetRenderer, helmets[equipment.equipClass - 1]);

		// weapon
		equipment = EquipmentManager.instance.equipment[Globals.playerStats.equippedWeapon[_index] - 1];
		Assets.FantasyHeroes.Scripts.Character.ReplaceSprite (dummy.PrimaryMeleeWeaponRenderer, weapons[equipment.equipClass - 1]);
	}
}
