/*
 * Runs the in-game shop: a timed, randomly rolled offer of gems and materials, fixed gold packs, a
 * double-gold item and a rewarded video. Init sizes the offer arrays in playerStats, loads the
 * saved offer and rolls a new one once nextShopRefresh has passed; Show repeats that time check
 * every time the shop opens. A purchase takes two steps: PurchaseConfirm stores the chosen slot
 * and fills the dialog, then PurchaseItem reads that stored slot and pays through RewardsManager.
 * Watching an ad also takes two steps: WatchAdInShop or WatchAdInGame sets startedFromShop, and
 * the ad's result callback later reads it to pick the payout and the flag to set.
 */
using UnityEngine;
using System.Text;
using System;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public static ShopManager instance;

    public MenuWindow shopMenu;

    public ShopSlot[] shopSlotsGems;
    public ShopSlot[] shopSlotsMaterials;
    public ShopSlot[] shopSlotsGold;
    public ShopSlot[] shopSlotsOther;

    public Text goldAmount;
    public Text gemsAmount;

    public ShopCounter shopCounter;

    public Image purchasedDoubleGold;
    public Image videoAdWatched;
    public ShopSlot videoAdSlot;

    [Header("Purchase confirm")]

    public MenuWindow confirmMenuWindow;
    public Image confirmItemToBuy;
    public Image currencyImage;
    public Text confirmPurchaseText;
    public Text confirmPriceText;
    public ParticleController purchaseGoldEffect;
    public ParticleController purchaseGemsEffect;

    /// <summary>
    /// Set by PurchaseConfirm and read by PurchaseItem; it stays set after the purchase.
    /// </summary>
    private ShopSlot selectedShopSlot;
    /// <summary>
    /// Read in RewardWithGold, which runs after the ad has finished playing.
    /// </summary>
    private bool startedFromShop;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The four offer arrays are sized to the slot counts before LoadShopOffer runs. Refresh(true)
    /// then rerolls the offer if any saved type no longer matches a treasure.
    /// </summary>
    public void Init()
    {
        Globals.playerStats.shopGemsTypes = new int[instance.shopSlotsGems.Length];
        Globals.playerStats.shopGemsQuantities = new int[instance.shopSlotsGems.Length];
        Globals.playerStats.shopMaterialsTypes = new int[instance.shopSlotsMaterials.Length];
        Globals.playerStats.shopMaterialsQuantities = new int[instance.shopSlotsMaterials.Length];

        LoadSave.LoadShopOffer();

        if (DateTime.Now > Globals.playerStats.nextShopRefresh)
        {
            GenerateNewItems();
        }
        
        Refresh(true);
    }

    /// <summary>
    /// Opening the shop rechecks the refresh time, so an offer can expire while the game is
    /// running.
    /// </summary>
    public void Show()
    {
        if (DateTime.Now > Globals.playerStats.nextShopRefresh)
        {
            GenerateNewItems();
        }

        Refresh(false);
        shopCounter.enabled = true;
        shopMenu.Show();
    }

    /// <summary>
    /// Valuables on the character screen are refreshed on close, because purchases may have changed
    /// them.
    /// </summary>
    public void Hide()
    {
        shopCounter.enabled = false;
        shopMenu.Hide();
        CharacterInfo.instance.RefreshValuables();
    }

    public void Refresh(bool _checkForRegenerate)
    {
        // One unmatched gem or material type rerolls the whole offer, not just that slot.
        if (_checkForRegenerate)
        {
            bool isMissingSomething = false;
            for (int i = 0; i < shopSlotsGems.Length; i++)
            {
                if (TreasureManager.instance.FindTreasureByIndex(TreasureManager.instance.gems, Globals.playerStats.shopGemsTypes[i]) == null)
                {
                    isMissingSomething = true;
                }
            }

            for (int i = 0; i < shopSlotsMaterials.Length; i++)
            {
                if (TreasureManager.instance.FindTreasureByIndex(TreasureManager.instance.materials, Globals.playerStats.shopMaterialsTypes[i]) == null)
                {
                    isMissingSomething = true;
                }
            }

            if (isMissingSomething)
            {
                GenerateNewItems();
            }
        }

        // Gem slots are refreshed with a null treasure and their own quantity, unlike the
        // materials, which use the stored types and quantities.
        for (int i = 0; i < shopSlotsGems.Length; i++)
        {
            shopSlotsGems[i].Refresh(null, shopSlotsGems[i].itemQuantity);
        }

        for (int i = 0; i < shopSlotsMaterials.Length; i++)
        {
           Treasure _material = TreasureManager.instance.FindTreasureByIndex(TreasureManager.instance.materials, Globals.playerStats.shopMaterialsTypes[i]);
            shopSlotsMaterials[i].Refresh(_material, Globals.playerStats.shopMaterialsQuantities[i]);
        }

        for (int i = 0; i < shopSlotsGold.Length; i++)
        {
            shopSlotsGold[i].Refresh(ObjectLinks.instance.goldTreasure, shopSlotsGold[i].itemQuantity);
        }

        for (int i = 0; i < shopSlotsOther.Length; i++)
        {
            shopSlotsOther[i].Refresh(null, shopSlotsOther[i].itemQuantity);
        }

        RefreshGold();
        RefreshGems();
    }

    public void RefreshGold()
    {
        goldAmount.text = Helpers.NumberToString((int)Globals.playerStats.gold);
        purchasedDoubleGold.enabled = Globals.playerStats.doubleGold;
        // Other-slot 1 is double gold and other-slot 0 is the video ad; each button is locked once
        // it has been used, and the ad's while no ad is ready.
        shopSlotsOther[1].buyButton.interactable = !Globals.playerStats.doubleGold;

        videoAdWatched.enabled = Globals.playerStats.watchedAdInShop;
        shopSlotsOther[0].buyButton.interactable = !Globals.playerStats.watchedAdInShop && Advertisement.IsReady("rewardedVideo");
    }

    public void RefreshGems()
    {
        gemsAmount.text = Helpers.NumberToString(Globals.playerStats.gems[0]);
    }

    /// <summary>
    /// The area comes from the selected character's menu entry (selectedChar is 1-based) and
    /// supplies the weighted pools for gems and materials.
    /// </summary>
    public void GenerateNewItems()
    {
        Area _area = MainMenu.instance.menuAreas[Globals.playerStats.selectedChar - 1].area;
        //GEMS
        for (int i = 0; i < shopSlotsGems.Length; i++)
        {
            Treasure _treasure = _area.FindTreasureByWeightForShop(_area.gemsInArea);
            Globals.playerStats.shopGemsTypes[i] = _treasure.index;
            // Random.Range on ints excludes the upper bound, so slot 0 rolls 3 to 6, slot 1 rolls
            // 4 to 8 and slot 2 rolls 5 to 10.
            Globals.playerStats.shopGemsQuantities[i] = UnityEngine.Random.Range(i + 3, i * 2 + 7);
            shopSlotsGems[i].Refresh(_treasure, Globals.playerStats.shopGemsQuantities[i]);
        }

        //MATERIALS
        for (int i = 0; i < shopSlotsMaterials.Length; i++)
        {
            Treasure _treasure = _area.FindTreasureByWeightForShop(_area.materialsInArea);
            Globals.playerStats.shopMaterialsTypes[i] = _treasure.index;
            Globals.playerStats.shopMaterialsQuantities[i] = UnityEngine.Random.Range(i + 3, i * 2 + 7);
            shopSlotsMaterials[i].Refresh(_treasure, Globals.playerStats.shopMaterialsQuantities[i]);
        }

        //SALE
        if (UnityEngine.Random.value >= 1f - 0.2f || Globals.playerStats.finishedDungeon == FinishedDungeon.No)
        {
            Globals.playerStats.shopSlotInSale = UnityEngine.Random.Range(0, shopSlotsMaterials.Length) + 1;
        }
        else
        {
            Globals.playerStats.shopSlotInSale = -1;
        }

        LoadSave.SaveShopOffer(true);

        //NEXT SHOP REFRESH
        double hoursSinceLastRefresh = Math.Floor((DateTime.Now - Globals.playerStats.nextShopRefresh).TotalHours);
        Globals.playerStats.nextShopRefresh = Globals.playerStats.nextShopRefresh.AddHours(hoursSinceLastRefresh + Globals.hoursForShopRefresh);
        LoadSave.SaveLastShopRefresh(true);

        //reset video ad watched
        Globals.playerStats.watchedAdInShop = false;
        LoadSave.SaveWatchedAdInShop(true);

        Globals.playerStats.watchedAdInGame = false;
        LoadSave.SaveWatchedAdInGame(true);
    }

    /// <summary>
    /// Only fills the dialog and remembers the slot; nothing is charged until PurchaseItem runs.
    /// </summary>
    public void PurchaseConfirm(ShopSlot _shopSlot)
    {
        selectedShopSlot = _shopSlot;
        int _quantity = _shopSlot.itemQuantity;
        // A gems item shows its bonus in the quantity.
        if (_shopSlot.itemToBuy == ShopItems.gems)
        {
            _quantity += _shopSlot.bonus;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append("Do you wish to purchase\n<color=#FF0>");
        sb.Append(Helpers.NumberToString(_quantity));
        sb.Append(" pieces</color> of ");
        sb.Append(_shopSlot.treasure.treasureName);
        sb.Append("?");

        if (_shopSlot.currency == Currency.gems)
        {
            currencyImage.sprite = ObjectLinks.instance.gemTreasure.treasureSprite;
        }
        else
        {
            currencyImage.sprite = ObjectLinks.instance.goldTreasure.treasureSprite;
        }

        confirmPurchaseText.text = sb.ToString();
        // The price is cast to int before formatting.
        confirmPriceText.text = Helpers.NumberToString((int)_shopSlot.price);
        confirmItemToBuy.sprite = _shopSlot.itemImage.sprite;

        confirmMenuWindow.Show();
    }

    /// <summary>
    /// Material slots are paid in gold; gold packs grant quantity plus bonus and are paid with
    /// gemTreasure's gem slot. Any other treasure type matches no case, so nothing is granted or
    /// charged, but the refresh, sound, effect and close still run.
    /// </summary>
    public void PurchaseItem()
    {
        if (selectedShopSlot != null)
        {
            switch (selectedShopSlot.treasure.treasureType)
            {
                case Treasure.TreasureType.material:
                    {
                        RewardsManager.instance.RewardMaterials(selectedShopSlot.treasure, selectedShopSlot.itemQuantity);
                        RewardsManager.instance.RewardGold(-(int)selectedShopSlot.price);
                        break;
                    }
                case Treasure.TreasureType.gold:
                    {
                        RewardsManager.instance.RewardGold(selectedShopSlot.itemQuantity + selectedShopSlot.bonus);
                        RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, -(int)selectedShopSlot.price);
                        break;
                    }
            }

            Refresh(false);
            SoundManager.instance.PlaySoundPickTreasure();
            PlayPurchaseGoldEffect();

            confirmMenuWindow.Hide();
        }
    }

    public void WatchAdInShop()
    {
        startedFromShop = true;
        WatchAd();
    }

    public void WatchAdInGame()
    {
        startedFromShop = false;
        WatchAd();
    }

    /// <summary>
    /// Does nothing if the video is not ready. Input stays off until RewardWithGold turns it back
    /// on.
    /// </summary>
    public void WatchAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = RewardWithGold };
            shopSlotsOther[0].buyButton.interactable = false;
            GameManager.instance.DisableInput();
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Input is enabled first. The shop path pays Globals.goldWatchAd and calls Refresh so the ad
    /// slot locks; the in-game path pays ImpWatchAd.goldAmount. Gold is granted after the switch,
    /// which changes nothing in any case.
    /// </summary>
    public void RewardWithGold(ShowResult result)
    {
        GameManager.instance.EnableInput();
        int amount = 0;
        if (startedFromShop)
        {
            amount = Globals.goldWatchAd;
            Globals.playerStats.watchedAdInShop = true;
            LoadSave.SaveWatchedAdInShop(true);
            Refresh(false);
        }
        else
        {
            amount = ImpWatchAd.goldAmount;
            Globals.playerStats.watchedAdInGame = true;
            LoadSave.SaveWatchedAdInGame(true);
        }

        switch (result)
        {
            case ShowResult.Finished:
                {
                    break;
                }
            case ShowResult.Skipped:
                {
                    break;
                }
            case ShowResult.Failed:
                {
                    break;
                }
        }

        RewardsManager.instance.RewardGold(amount);
        SoundManager.instance.PlaySoundPickGold();
        PlayPurchaseGoldEffect();
        RefreshGold();
    }

    public void PlayPurchaseGoldEffect()
    {
        purchaseGoldEffect.PlayPS(purchaseGoldEffect.transform.position);
    }

    public void PlayPurchaseGemsEffect()
    {
        purchaseGemsEffect.PlayPS(purchaseGemsEffect.transform.position);
    }
}
