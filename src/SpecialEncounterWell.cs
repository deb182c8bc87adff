/*
 * Offers a drink from a well, with an even chance of damage or healing scaled by the selected
 * character's HP.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialEncounterWell : MonoBehaviour 
{
	public MenuWindow wellWindow;
	public Button yesButton;
	public Button noButton;
	
	private Location location;
	
	public void Show(Location _location)
	{
		SoundManager.instance.PlayUITapSound();
		location = _location;
		wellWindow.Show();
	}
	
	public void DrinkFormTheWell()
	{
		if (Random.value > 0.5)
		{
			// HP is indexed by selectedChar - 1. With 200 HP the hit is 8 to 16 and the heal 20 to
			// 40; with 30 HP a heal of 3 to 6 is raised to at least 5.
			int damage = Mathf.RoundToInt(
				Random.Range(0.04f, 0.08f) * (int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1]);
			Player.instance.HitPlayer(damage, FightManager.instance.FinishAttack);
		}
		else
		{
			int rewardHP = Mathf.RoundToInt(
				Random.Range(0.10f, 0.20f) * (int)Globals.playerStats.HP[Globals.playerStats.selectedChar - 1]);
			if (rewardHP < 5)
			{
				rewardHP = 5;
			}
			RewardsManager.instance.RewardHP(rewardHP);
			SoundManager.instance.PlaySoundHealth();
		}
		Hide();
	}
	
	public void Hide()
	{
		location.SetEventTrigger(false, 0.1f);
		wellWindow.Hide();
	}
}
