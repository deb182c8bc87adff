/*
 * Offers, generates and tracks local quests held in a fixed set of quest slots. Init fills each
 * slot from saved data, ShowNewQuest displays a given quest or a freshly generated one, and
 * AcceptNewQuest stores the pending quest in the first inactive slot. Generated quests pick a
 * monster or treasure from the current menu area that no active quest already targets, and they
 * pay gold. Quest treasures and rewards are stored as positions in treasuresForLocalQuests.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class LocalQuestManager : MonoBehaviour 
{
	public static LocalQuestManager instance;

	public MenuWindow menuWindow;
	public Image titleImage;
	public Image rewardImage;
	public Text titleText;
	public Text rewardText;
	public Text mainText;
	public Button acceptButton;
	public Button rejectButton;

	public LocalQuestInGame[] localQuestsInGame;
    /// <summary>
    /// The quest on display, kept between ShowNewQuest and AcceptNewQuest.
    /// </summary>
    LocalQuest newQuest;

    /// <summary>
    /// Location that opened the dialog; HideNewQuest resets its event trigger, so it needs a prior
    /// ShowNewQuest.
    /// </summary>
    Location location;

    public MoveTowardsObject newQuestEffect;

    public Treasure[] treasuresForLocalQuests;

	void Awake()
	{
		instance = this;
	}
    
    public void Init()
    {
        for (int i = 0; i < localQuestsInGame.Length; i++)
        {
            localQuestsInGame[i].localQuest = LoadSave.LoadLocalQuest(localQuestsInGame[i].index);

            // A slot with no saved quest gets a fresh LocalQuest, so FindSlotForQuest and the
            // generators can read localQuest.active on every slot.
            if(localQuestsInGame[i].localQuest == null)
            {
                localQuestsInGame[i].localQuest = new LocalQuest();
            }
        }
    }

    public void ShowNewQuest(Location _location, LocalQuest _quest)
    {
        location = _location;

        SoundManager.instance.PlayUITapSound();

        if(_quest == null)
        {
            newQuest = GenerateQuest();
            titleText.text = "New quest";
        }
        else
        {
            newQuest = _quest;
            titleText.text = "Quest";
        }

        // rewardIndex is a position in treasuresForLocalQuests, as set by FindTreasureIndex.
        Treasure _rewardTreasure = instance.treasuresForLocalQuests[newQuest.rewardIndex];

        StringBuilder _mainText = new StringBuilder();

        switch(newQuest.type)
        {
            case LocalQuestType.kill:
            {
                // monsterToKillIndex is one-based into monsterPrefabs.
                titleImage.sprite = MonstersManager.instance.monsterPrefabs[newQuest.monsterToKillIndex - 1].monsterSprite;
                // The color tags are rich-text markup for the Text component.
                _mainText.Append("Hi stranger, wanna earn gold by finding and killing <color=#AA0>");
                _mainText.Append(Helpers.NumberToString(newQuest.amount));
                _mainText.Append("</color> monsters?");
                break;
            }
            case LocalQuestType.collect:
            {
                Treasure _collectTreasure = instance.treasuresForLocalQuests[newQuest.treasureToCollectIndex];
                titleImage.sprite = _collectTreasure.treasureSprite;
                _mainText.Append("Greetings friend, I need\nto collect <color=#AA0>");
                _mainText.Append(Helpers.NumberToString(newQuest.amount));
                _mainText.Append("</color> pieces of <color=#AA0>");
                _mainText.Append(_collectTreasure.treasureName);
                _mainText.Append("</color>. Will you help?");
                break;
            }

        }

        mainText.text = _mainText.ToString();

        rewardImage.sprite = _rewardTreasure.treasureSprite;
        rewardText.text = Helpers.NumberToString(newQuest.rewardAmount);

        // Re-enabled here since HideNewQuest turns them off.
        acceptButton.interactable = true;
        rejectButton.interactable = true;

        menuWindow.Show(0.1f);
    }

    LocalQuest GenerateQuest()
    {
        LocalQuest _quest = new LocalQuest();

        switch(_quest.type)
        {
            case LocalQuestType.kill:
            {
                _quest.type = LocalQuestType.kill;
                
                bool _found = false;
                Monster _monsterToKill = null;
                int _draws = 0;

                // Redraws until a non-boss monster that no active quest already targets; after 100
                // draws, as all of them may be taken, a targeted one is accepted too.
                do
                {
                    _found = true;
                    _monsterToKill = Globals.actualMenuArea.area.FindMonsterByWeight(true, false);
                    
                    bool _isMonsterOk = true;
                    
                    // Bosses are rejected at any draw count, unlike monsters already targeted by a
                    // quest.
                    if(_monsterToKill.boss)
                    {
                        _found = false;
                        _isMonsterOk = false;
                    }

                    if(_isMonsterOk) 
                    {
                        _quest.monsterToKillIndex = _monsterToKill.monsterIndex;

                        foreach(LocalQuestInGame _actQuest in localQuestsInGame)
                        {
                            if(_draws < 100 && _actQuest.localQuest.active && _actQuest.localQuest.monsterToKillIndex == _quest.monsterToKillIndex)
                            {
                                _found = false;
                            }
                        }
                    }
                    _draws++;
                }
                while(!_found);

                // The kill count scales with the monster's weight; a draw of 20 with weight 50
                // gives 20 × 50 / 100 = 10 monsters.
                float _amountF = Random.Range(17f, 35f);
                _amountF *= _monsterToKill.weight / 100f;
                _quest.amount = Mathf.RoundToInt(_amountF);

                Treasure _rewardTreasure = ObjectLinks.instance.goldTreasure;
                
                _quest.rewardIndex = FindTreasureIndex(_rewardTreasure);
                // The gold reward is the amount times the per-unit value from Calculations;
                // collect quests use a 2.5 multiplier instead of 1.0.
                _quest.rewardAmount = Mathf.RoundToInt(_quest.amount * Calculations.GetTreasureAmount(_rewardTreasure) * 1.0f);
                
                break;
            }
            case LocalQuestType.collect:
            {
                _quest.type = LocalQuestType.collect;
                
                bool _found = false;
                int _draws = 0;
                
                do
                {
                    _found = true;

                    // The integer Random.Range excludes its upper bound, so this picks 0 or 1, a
                    // gem or a material, with even odds.
                    switch(Random.Range(0, 2))
                    {
                        case 0:
                            {
                                _quest.treasureToCollectIndex = FindTreasureIndex(Globals.actualMenuArea.area.FindTreasureByWeight(Globals.actualMenuArea.area.gemsInArea));
                                // Integer range, so 5 to 8 pieces.
                                _quest.amount = Random.Range(5,9);
                                break;
                            }
                        case 1:
                            {
                                _quest.treasureToCollectIndex = FindTreasureIndex(Globals.actualMenuArea.area.FindTreasureByWeight(Globals.actualMenuArea.area.materialsInArea));
                                _quest.amount = Random.Range(5,9);
                                break;
                            }
                    }

                    // Rejects treasures already requested by an active quest; after 100 draws, as all
                    // of them may be taken, a requested one is accepted too.
                    foreach(LocalQuestInGame _actQuest in localQuestsInGame)
                    {
                        if(_draws < 100 && _actQuest.localQuest.active && _actQuest.localQuest.treasureToCollectIndex == _quest.treasureToCollectIndex)
                        {
                            _found = false;
                        }
                    }
                    _draws++;
                }
                while(!_found);

                Treasure _rewardTreasure = ObjectLinks.instance.goldTreasure;
                
                _quest.rewardIndex = FindTreasureIndex(_rewardTreasure);
                // For example, 6 pieces at a per-unit value of 10 pay 6 × 10 × 2.5 = 150 gold.
                _quest.rewardAmount = Mathf.RoundToInt(_quest.amount * Calculations.GetTreasureAmount(_rewardTreasure) * 2.5f);
                
                break;
            }

        }


        return _quest;
    }

    public void Refresh()
    {
        foreach(LocalQuestInGame _localQuest in localQuestsInGame)
        {
            _localQuest.Refresh();
        }
    }

    /// <summary>
    /// Every slot receives the same monster index, treasure and amount; matching is left to
    /// LocalQuestInGame.Evaluate.
    /// </summary>
    public void EvaluateQuests(int _monsterIndex, Treasure _treasure, int _amount)
    {
        foreach(LocalQuestInGame _localQuest in localQuestsInGame)
        {
            _localQuest.Evaluate(_monsterIndex, _treasure, _amount);
        }
    }

    public void AcceptNewQuest()
    {
        // When every slot is active no slot is found, and the pending quest is dropped.
        LocalQuestInGame _quest = FindSlotForQuest();


        if(_quest != null)
        {
            // The quest is stored in the slot at once; the effect flies the title sprite from the
            // dialog to the slot, with the slot's NewQuest passed as its callback.
            _quest.localQuest = newQuest;

            newQuestEffect.Go(titleImage.sprite, titleImage.transform, _quest.transform, 0, new RewardsManager.TreasureReceive(_quest.NewQuest), true, false, 7.5f);
        }
    }

    public void HideNewQuest()
    {
        // Both buttons stay off until the next ShowNewQuest.
        acceptButton.interactable = false;
        rejectButton.interactable = false;

        location.SetEventTrigger(false, 0.1f);
        menuWindow.Hide(0f);
    }

    public LocalQuestInGame FindSlotForQuest()
    {
        // Returns the first slot whose quest is inactive, in array order, or null when all are
        // active.
        foreach(LocalQuestInGame _localQuest in localQuestsInGame)
        {
            if(!_localQuest.localQuest.active)
            {
                return _localQuest;
            }
        }

        return null;
    }
    
    public int FindTreasureIndex(Treasure _treasure)
    {
        for (int i = 0; i < treasuresForLocalQuests.Length; i++)
        {
            if(treasuresForLocalQuests[i] == _treasure)
            {
                return i;
            }
        }
        // A treasure that is not found also returns 0, the same as the first entry.
        return 0;
    }

}
public enum LocalQuestType
{
    kill,
    collect
}
