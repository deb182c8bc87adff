using System;

/// <summary>
/// Quest state for one slot. Index fields use -1 for "not set"; the type is picked at random on
/// construction.
/// </summary>
[Serializable]
public class LocalQuest
{	
	private bool _active;
	private DateTime _expires = DateTime.MinValue;
	public LocalQuestType type;
	private int _monsterToKillIndex = -1;
	private int _treasureToCollectIndex = -1;
	private int _amount;
	private int _completed;
	private int _rewardIndex = -1;
	private int _rewardAmount;
	// One generator for every quest: quests made in quick succession would share a time seed.
	private static System.Random rnd = new System.Random();
	
	public LocalQuest()
	{
		active = false;
		expires = DateTime.MinValue;
		monsterToKillIndex = -1;  
		treasureToCollectIndex = -1;
		amount = 0;
		completed = 0;
		rewardIndex = -1;
		rewardAmount = 0;
		
		// Each of kill and collect has an even chance.
		// Range 0..1, so both cases are covered and type is always assigned.
		switch (rnd.Next(0, 2)) // max is exclusive
		{
			case 0: 
				type = LocalQuestType.kill;
				break;
				
			case 1: 
				type = LocalQuestType.collect;
				break;
		}
	}
	
	public bool active { get { return _active; } set { _active = value; } }
	public DateTime expires { get { return _expires; } set { _expires = value; } }
	public int monsterToKillIndex { get { return _monsterToKillIndex; } set { _monsterToKillIndex = value; } }
	public int treasureToCollectIndex { get { return _treasureToCollectIndex; } set { _treasureToCollectIndex = value; } }
	public int amount { get { return _amount; } set { _amount = value; } }
	public int completed { get { return _completed; } set { _completed = value; } }
	public int rewardIndex { get { return _rewardIndex; } set { _rewardIndex = value; } }
	public int rewardAmount { get { return _rewardAmount; } set { _rewardAmount = value; } }
}
