/*
 * Runs a quests window of nine QuestSlot entries, each fed a pair from Globals.playerStats: a
 * quest counter and the matching running total. Show refreshes every slot and then opens the menu
 * window, while Hide refreshes the character info and in-game menu and then closes it. ClaimReward
 * raises one quest counter, pays gold for the given level, saves the quests and redraws the slots.
 * ExistsClaimableQuest asks the slots whether any counter and total pair allows a claim. Other
 * code reaches the manager through the static instance once Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it is null before that point and points to the last manager to wake if
	/// several exist.
	/// </summary>
	public static QuestsManager         instance;
	public MenuWindow                   menuWindow;
	public QuestSlot                    q_monstersKilled;
	public QuestSlot                    q_HPHealed;
	public QuestSlot                    q_goldCollected;
	public QuestSlot                    q_goldSpent;
	public QuestSlot                    q_resourcesCollected;
	public QuestSlot                    q_resourcesSpent;
	public QuestSlot                    q_damageDealt;
	public QuestSlot                    q_upgradedTimes;
	public QuestSlot                    q_revivedTimes;
	public Sprite[]                     stars;
	/// <summary>
	/// Indexed directly by _questLevel in ClaimReward, so it needs an entry for every level a slot
	/// can pass.
	/// </summary>
	public int[]                        goldRewards;
	
	void Awake()
	{
		instance = this;
	}
	
	public void Show()
	{
		// Refreshing first means the slots show current counters and totals when the window opens.
		Refresh();
		
		menuWindow.Show(0f);
	}
	
	public void Refresh()
	{
		q_monstersKilled.Refresh(Globals.playerStats.questMonstersKilled, Globals.playerStats.totalMonstersKilled);
		q_HPHealed.Refresh(Globals.playerStats.questHPHealed, Globals.playerStats.totalHPHealed);
		q_goldCollected.Refresh(Globals.playerStats.questGoldCollected, Globals.playerStats.totalGoldCollected);
		q_goldSpent.Refresh(Globals.playerStats.questGoldSpent, Globals.playerStats.totalGoldSpent);
		q_resourcesCollected.Refresh(Globals.playerStats.questResourcesCollected, Globals.playerStats.totalRecourcesCollected);
		q_resourcesSpent.Refresh(Globals.playerStats.questResourcesSpent, Globals.playerStats.totalRecourcesSpent);
		q_damageDealt.Refresh(Globals.playerStats.questDamageDealt, Globals.playerStats.totalDamageDealt);
		q_upgradedTimes.Refresh(Globals.playerStats.questUpgradedTimes, Globals.playerStats.totalUpgradesPerformed);
		q_revivedTimes.Refresh(Globals.playerStats.questRevivedTimes, Globals.playerStats.totalRevived);
	}
	
	public void Hide()
	{
		// Claims change gold and counters while the window is open, so these views are refreshed
		// as it closes.
		CharacterInfo.instance.Refresh();
		InGameMenu.instance.RefreshButtonsStatus();
		
		menuWindow.Hide(0f);
	}
	
	public bool IsNewQuestCompleted()
	{
		return true;
	}
	
	/// <summary>
	/// _index follows the slot order used in Refresh, so 1 is monsters killed and 9 is revived
	/// times; for example, _index 3 raises questGoldCollected by one and then pays
	/// goldRewards[_questLevel].
	/// </summary>
	public void ClaimReward(int _index, int _questLevel)
	{
		switch(_index)
		{
		case 1: Globals.playerStats.questMonstersKilled++; break;
		case 2: Globals.playerStats.questHPHealed++; break;
		case 3: Globals.playerStats.questGoldCollected++; break;
		case 4: Globals.playerStats.questGoldSpent++; break;
		case 5: Globals.playerStats.questResourcesCollected++; break;
		case 6: Globals.playerStats.questResourcesSpent++; break;
		case 7: Globals.playerStats.questDamageDealt++; break;
		case 8: Globals.playerStats.questUpgradedTimes++; break;
		case 9: Globals.playerStats.questRevivedTimes++; break;
		}
		
		RewardsManager.instance.RewardGold(goldRewards[_questLevel]);
		SoundManager.instance.PlaySoundPickGold();
		
		// Saving after both the counter and the gold change keeps them stored together, before
		// Refresh redraws the slots.
		LoadSave.SaveQuests(true);
		
		Refresh();
	}
	
	public bool ExistsClaimableQuest()
	{
		// The || chain stops at the first slot that reports a claim, so the later slots are not
		// checked.
		return q_monstersKilled.ClaimableQuest(Globals.playerStats.questMonstersKilled, Globals.playerStats.totalMonstersKilled)
			|| q_HPHealed.ClaimableQuest(Globals.playerStats.questHPHealed, Globals.playerStats.totalHPHealed)
				|| q_goldCollected.ClaimableQuest(Globals.playerStats.questGoldCollected, Globals.playerStats.totalGoldCollected)
				|| q_goldSpent.ClaimableQuest(Globals.playerStats.questGoldSpent, Globals.playerStats.totalGoldSpent)
				|| q_resourcesCollected.ClaimableQuest(Globals.playerStats.questResourcesCollected, Globals.playerStats.totalRecourcesCollected)
				|| q_resourcesSpent.ClaimableQuest(Globals.playerStats.questResourcesSpent, Globals.playerStats.totalRecourcesSpent)
				|| q_damageDealt.ClaimableQuest(Globals.playerStats.questDamageDealt, Globals.playerStats.totalDamageDealt)
				|| q_upgradedTimes.ClaimableQuest(Globals.playerStats.questUpgradedTimes, Globals.playerStats.totalUpgradesPerformed)
				|| q_revivedTimes.ClaimableQuest(Globals.playerStats.questRevivedTimes, Globals.playerStats.totalRevived);
	}
}
