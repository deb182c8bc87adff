using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main-menu character panel: the selected character's level, experience, HP and strength,
/// and the gold and gem counters.
/// </summary>
public class CharacterInfo : MonoBehaviour
{
	public static CharacterInfo instance;

	public MenuMoveTo moveScript;
	public Text levelText;
	public Text expText;
	public Text HPText;
	public Text strengthText;
	public Text goldText;
	public Text gemsText;

	void Awake()
	{
		instance = this;
	}

	public void Show()
	{
		moveScript.Go(true);
		Refresh();
	}

	public void Hide()
	{
		moveScript.Go(false);
	}

	public void Refresh()
	{
		int character = Globals.playerStats.selectedChar;

		levelText.text = Helpers.NumberToString((int)Globals.playerStats.level[character - 1]);
		expText.text = Helpers.NumberToString((int)Globals.playerStats.exp[character - 1]) + " / " + Helpers.NumberToString(Calculations.ExperienceForNextLevel(character));
		// HP and strength as a dungeon starts with them: plus the equipped armour and weapons.
		HPText.text = Helpers.NumberToString((int)Globals.playerStats.HP[character - 1] + EquipmentManager.instance.ArmorPowerTotal());
		strengthText.text = Helpers.NumberToString((int)Globals.playerStats.strength[character - 1] + EquipmentManager.instance.WeaponsPower());

		RefreshValuables();
	}

	public void RefreshValuables()
	{
		goldText.text = Helpers.NumberToString((int)Globals.playerStats.gold);
		// gems[0] is the gem currency, as in the shop.
		gemsText.text = Helpers.NumberToString(Globals.playerStats.gems[0]);
	}
}
