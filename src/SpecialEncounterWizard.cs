/*
 * Sells a character level-up for gems. Refresh prices it from the level's upgrade cost, and
 * LevelUp charges that stored price, so Show must run before LevelUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialEncounterWizard : MonoBehaviour 
{
	public MenuWindow wizardWindow;
	public Text gemsText;
	public Text levelText;
	public Text priceText;
	public Button upgradeButton;
	
	private float _discount;
	private int _priceForUpgrade;
	
	private Location location;
	
	public float discount { get { return _discount; } set { _discount = value; } }
	public int priceForUpgrade { get { return _priceForUpgrade; } set { _priceForUpgrade = value; } }
	
	public void Show(Location _location)
	{
		location = _location;
		SoundManager.instance.PlayUITapSound();
		Refresh();
		wizardWindow.Show();
	}
	
	void Refresh()
	{
		levelText.text = string.Format("Your level: <color=#FF8>{0}</color>", Globals.playerStats.level[Globals.playerStats.selectedChar -1].ToString());
		float value = Calculations.CharacterUpgradePrice((int)Globals.playerStats.level[Globals.playerStats.selectedChar -1]);
		value = value / ObjectLinks.instance.gemTreasure.price;
		value = value * discount;
		// The cost is converted to gems, scaled by discount, then increased by one. Example: cost
		// 1000, gem price 50 and discount 0.8 give 16, so the price is 17 gems. With discount left
		// at 0, the price is 1.
		priceForUpgrade = Mathf.RoundToInt(value) + 1;
		if (priceForUpgrade < 1)
			priceForUpgrade = 1;
		gemsText.text = string.Format("You have\n{0} gems.", Helpers.NumberToString(Globals.playerStats.gems[0]));
		priceText.text = string.Format("{0}", Helpers.NumberToString(priceForUpgrade));
		// Disabled only when the price exceeds gems[0]; an exact match is affordable.
		upgradeButton.interactable = priceForUpgrade > Globals.playerStats.gems[0] ? false : true;
	}
	
	public void LevelUp()
	{
		// A negative reward deducts the price computed in the last Refresh.
		RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, -priceForUpgrade);
		Player.instance.IncreaseLevel(true);
		location.SetEventTrigger(false, 0.1f);
		wizardWindow.Hide();
	}
}
