/*
 * Draws one quest row from its level and progress count: the target comes from levels, the star
 * sprite and gold reward come from QuestsManager, and the claim button appears once the count
 * reaches the target. Refresh stores the level that ClaimQuest later passes to QuestsManager along
 * with the slot index.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestSlot : MonoBehaviour {

    public int              index;
    public int[]            levels;
    public Image            starsImage;
    public Text             descriptionText;
    public Text             actualStatus;
    public Button           claimButton;
    public Text             rewardText;
    public string           description;

    int                     questLevel;

    public void Refresh(int _questLevel, int _soFarCompleted)
    {
        questLevel = _questLevel;

        // Levels above 4 mean every tier is done: the row shows the sixth star sprite, a Completed
        // text and the raw count, with no claim button or reward.
        if(_questLevel > 4)
        {
            starsImage.sprite = QuestsManager.instance.stars[5];
            descriptionText.text = "Completed.";
            claimButton.gameObject.SetActive(false);
            rewardText.gameObject.SetActive(false);
            actualStatus.text = string.Format("{0}", Helpers.NumberToString(_soFarCompleted));
        }
        else
        {
            // For levels 0 to 4, levels is indexed directly, so it needs an entry for each; e.g.
            // levels[0] = 10 with 12 done shows "12 / 10" and a claimable reward.
            descriptionText.text = description.Replace("%quest%", Helpers.NumberToString(levels[_questLevel]));
            actualStatus.text = string.Format("{0} / {1}", Helpers.NumberToString(_soFarCompleted), Helpers.NumberToString(levels[_questLevel]));

            starsImage.sprite = QuestsManager.instance.stars[_questLevel];

            // claimable?
            if (ClaimableQuest(_questLevel, _soFarCompleted))
            {
                claimButton.gameObject.SetActive(true);
                rewardText.gameObject.SetActive(true);
                rewardText.text = Helpers.NumberToString(QuestsManager.instance.goldRewards[questLevel]);
            }
            else
            {
                claimButton.gameObject.SetActive(false);
                rewardText.gameObject.SetActive(false);
            }
        }
    }

    public void ClaimQuest()
    {
        // Sends the level stored by the last Refresh, so Refresh must run before a claim.
        QuestsManager.instance.ClaimReward(index, questLevel);
    }

    public bool ClaimableQuest(int _questLevel, int _soFarCompleted)
    {
        // A level at or past the end of levels is not claimable.
        if (_questLevel < levels.Length)
        {
            return (levels[_questLevel] <= _soFarCompleted);
        }
        else return false;
    }
}
