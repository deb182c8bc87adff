/*
 * Drives one on-screen local quest slot. Refresh loads the quest's target and sprite and shows or
 * hides the widgets. Evaluate counts kills or collected treasures toward the goal, and Update
 * counts down to expiry. Refresh caches the target monster or treasure that Evaluate compares
 * against, so it must run after a quest becomes active. Each state change is written through
 * LoadSave.SaveLocalQuest under this slot's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalQuestInGame : MonoBehaviour 
{	
	/// <summary>
	/// Slot number, used as the save key for this quest.
	/// </summary>
	public int index;
	public Image bgrImage;
	public Image image;
	public RectTransform titleImageRT;
	public Text timer;
	public Text expires;
	public Text progress;
	public ParticleController newQuestEffect;
	public ParticleController cancelQuestEffect;
	public ParticleController questProgressEffect;
	
	private System.TimeSpan actualTime;
	private System.TimeSpan lastActualTime;
	private LocalQuest _localQuest = new LocalQuest();
	private Monster monster;
	private Treasure treasure;
	
	public LocalQuest localQuest  { get { return _localQuest; } set { _localQuest = value; } }
	
	public void Refresh()
	{
		// refresh quest - check if expired
		if (localQuest.expires < System.DateTime.Now)
			localQuest.active = false;
		
		// quest is active
		if (localQuest.active)
		{
			switch (localQuest.type)
			{
				// kill quest
				case LocalQuestType.kill:
					// monsterToKillIndex is one-based: a stored 3 reads monsterPrefabs[2].
					monster = MonstersManager.instance.monsterPrefabs[localQuest.monsterToKillIndex - 1];
					image.sprite = monster.monsterSprite;
					break;
					
				// collect quest
				case LocalQuestType.collect:
					treasure = LocalQuestManager.instance.treasuresForLocalQuests[localQuest.treasureToCollectIndex];
					image.sprite = LocalQuestManager.instance.treasuresForLocalQuests[localQuest.treasureToCollectIndex].treasureSprite;
					break;
			}
			RefreshProgress();
		}
		// quest is not active
		else
		{
			localQuest.active = false;
		}
		// show all
		timer.enabled = localQuest.active;
		expires.enabled = localQuest.active;
		progress.enabled = localQuest.active;
		image.enabled = localQuest.active;
		bgrImage.enabled = false;
		// Disabling the component when the quest is inactive stops Update, so the countdown runs
		// only for an active quest.
		enabled = localQuest.active;
	}
	
	void RefreshProgress()
	{
		progress.text = string.Format("{0}/{1}", localQuest.completed.ToString(), localQuest.amount.ToString());
	}
	
	public void Evaluate(int _monsterIndex, Treasure _treasure, int _amount)
	{
		// quest is active?
		if (localQuest.active)
		{
			switch (localQuest.type)
			{
				case LocalQuestType.kill:
					// check if _monsterIndex is same like quest monster
					if (_monsterIndex != -1 && _monsterIndex == monster.monsterIndex)
					{
						localQuest.completed += _amount;
						// Example: with amount 5 and completed 4, one more kill makes 5 and
						// completes the quest.
						if (localQuest.completed >= localQuest.amount)
						{
							CompleteQuest();
						}
						else
						{
							ProgressQuest();
						}
					}
					break;
					
				case LocalQuestType.collect:
					// check if _treasure is same like quest treasure
					if (_treasure != null && _treasure == treasure)
					{
						localQuest.completed += _amount;
						if (localQuest.completed >= localQuest.amount)
						{
							CompleteQuest();
						}
						else
						{
							ProgressQuest();
						}
					}
					break;
			}
		}
	}
	
	void CompleteQuest()
	{
		// The reward comes from the same treasure table as the collect targets; only a gold reward
		// shows a message here.
		Treasure t = LocalQuestManager.instance.treasuresForLocalQuests[localQuest.rewardIndex];
		switch (t.treasureType)
		{
			case Treasure.TreasureType.gold:
				ObjectLinks.instance.dungeonMessage.Show("Quest accomplished!", localQuest.rewardAmount, ObjectLinks.instance.goldManyTreasure.treasureSprite, true);
				break;
		}
		SoundManager.instance.PlaySoundNewQuest();
		HideQuest(localQuest);
		// Calling Refresh after HideQuest turns the widgets and this component off.
		Refresh();
	}
	
	void ProgressQuest()
	{
		SoundManager.instance.PlaySoundQuestProgress();
		questProgressEffect.PlayPS(progress.transform.position);
		RefreshProgress();
		LoadSave.SaveLocalQuest(localQuest, index);
	}
	
	void OnEnable()
	{
		actualTime = localQuest.expires - System.DateTime.Now;
		// Both start equal, so the label is rewritten only once the remaining time moves.
		lastActualTime = actualTime;
	}
	
	void Update()
	{
		actualTime = localQuest.expires - System.DateTime.Now;
		
		// Under one minute left counts as expired: the quest is saved inactive and the component
		// is disabled.
		if (actualTime.TotalMinutes < 1)
		{
			ObjectLinks.instance.dungeonMessage.Show("Quest expired.", 0,  ObjectLinks.instance.goldManyTreasure.treasureSprite, false);
			SoundManager.instance.PlaySoundNewQuest();
			HideQuest(localQuest);
			enabled = false;
			Refresh();
		}
		
		// The label shows the whole minutes left: 42.7 minutes remaining shows "42 min".
		if (lastActualTime.TotalMinutes != actualTime.TotalMinutes)
		{
			lastActualTime = actualTime;
			timer.text = string.Format("{0:0} min", actualTime.Minutes);
		}
	}

	public void NewQuest (int _dummy)
	{
		// Refresh runs after active is set, so the target is cached before any Evaluate call.
		localQuest.expires = System.DateTime.Now.AddMinutes(Globals.localQuestDurationMinutes);
		localQuest.active = true;
		newQuestEffect.PlayPS(transform.position);
		LoadSave.SaveLocalQuest(localQuest, index);
		Refresh();
		SoundManager.instance.PlaySoundNewQuest();
	}
	
	void HideQuest(LocalQuest _quest)
	{
		localQuest.active = false;
		LoadSave.SaveLocalQuest(localQuest, index);
		cancelQuestEffect.PlayPS(transform.position);
	}
}
