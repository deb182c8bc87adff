/*
 * Runs a time-limited shop offer of gems and gold. ShowInMainMenu decides whether the menu icon
 * and shop slot appear, and Show fills the reward window and bonus. Purchase grants the rewards
 * and stores a PlayerPrefs flag so the icon is not offered again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LimitedShopOffer : MonoBehaviour
{
    public static LimitedShopOffer instance;
    public MenuWindow menuWindow;
    public Text goldRewardText;
    public Text gemsRewardText;
    public Text bonusText;
    public Button buyButton;
    public GameObject limitedOfferShopSlot;
    public MenuMoveTo limitedOffer;

    private int gemsReceived = 1500;
    private int goldReceived = 90000;
    private int bonus;
    private bool iconIsShown;
    
    void Awake()
    {
        instance = this;
    }

    public void ShowInMainMenu()
    {
        DateTime endDate = new DateTime(2018, 4, 2);
        // The animated icon appears only while the offer runs and the stored flag is still 0;
        // Purchase sets it to 1.
        if (DateTime.Today < endDate && PlayerPrefs.GetInt("LimitedOfferEaster2018", 0) == 0)
        {
            limitedOffer.Go(true);
            limitedOfferShopSlot.SetActive(true);
            iconIsShown = true;
        }
        else if (Purchaser.instance.IsInitialized() && (DateTime.Today < endDate)) // already bought
        {
            limitedOfferShopSlot.SetActive(true);
        }
        else
        {
            limitedOfferShopSlot.SetActive(false);
        }
    }

    public void HideInMainMenu()
    {
        if (iconIsShown)
        {
            limitedOffer.Go(false);
            iconIsShown = false;
        }
    }

    public void Show()
    {
        goldRewardText.text = Helpers.NumberToString(goldReceived);
        gemsRewardText.text = Helpers.NumberToString(gemsReceived);

        // Integer division halves the gold bonus, e.g. 7 gives 3; Purchase reuses this field, so
        // Show must run first or the bonus is 0.
        bonus = Calculations.BonusForGoldInaps(goldReceived) / 2;
        if (bonus > 0)
        {
            bonusText.text = String.Format("<color=#0f0>+bonus {0}</color>", Helpers.NumberToString(bonus));
            bonusText.enabled = true;
        }
        else
        {
            bonusText.enabled = false;
        }

        // Buying is allowed only once the purchaser reports it is initialized.
        buyButton.interactable = Purchaser.instance.IsInitialized();
        menuWindow.Show();
    }
    public void Hide()
    {
        menuWindow.Hide();
    }

    public void Purchase()
    {
        RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, gemsReceived);
        RewardsManager.instance.RewardGold(goldReceived + bonus);
        PlayerPrefs.SetInt("LimitedOfferEaster2018", 1);
        Hide();
        HideInMainMenu();
        CharacterInfo.instance.RefreshValuables();
        
    }
}
