using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Jobs 12 (inventory, item detail, upgrades) and 13 (shop), played from the start tap by tap; then the
/// rules they rest on.</summary>
public class InventoryShopTests
{
    // ---- helpers ----

    static InventorySlot[] Shown()
    {
        return Engine.AllObjects.Select(o => o.GetComponent<InventorySlot>()).Where(s => s != null && s.gameObject.activeInHierarchy).ToArray();
    }

    static bool Tappable(InventorySlot s) { return Host.Targets().Contains(s.detailButton); }

    static void TapSlot(InventorySlot s)
    {
        Assert.True(Tappable(s), "slot not tappable");
        s.detailButton.onClick.Invoke();
        Play.Wait(Host.SettleSeconds);
    }

    static ShopManager Shop { get { return ShopManager.instance; } }

    /// <summary>The counter's "h:mm:ss" against the time left until the next refresh.</summary>
    static void AssertCounterShowsTimeLeft()
    {
        TimeSpan shown = TimeSpan.Parse(Play.Text("ShopTimer"));
        TimeSpan left = Globals.playerStats.nextShopRefresh - DateTime.Now;
        Assert.InRange((left - shown).TotalSeconds, -1.5, 1.5);
    }

    // ---- job 12: inventory ----

    [Fact]
    public void Job12_inventory_tabs_item_detail_and_upgrades()
    {
        string prefs = Play.Saved("job12", "Materials=00007000070000700007", "Artefacts=001050", "Gold=1000");
        try
        {
            Play.ToMenu(3, prefs);
            Equipment piece = Play.OpenDailyChest();
            Assert.NotNull(piece);   // ChestOpened raised one equipped piece
            int[] levels = Globals.playerStats.equipmentLevels, materials = Globals.playerStats.materials;
            Assert.Equal(1, levels[piece.index - 1]);
            bool weapon = piece.equipmentType == Equipment.EquipmentType.weapon;
            int before = int.Parse(Play.Text(weapon ? "Strength" : "HP"));   // the panel: as the next dungeon starts
            int have = materials[piece.material.index - 1];                  // 7, plus what the chest gave

            // opens on Equipment: the owned piece under its category label, framed as equipped
            Play.Tap("Inventory");
            InventorySlot slot = Shown().Single();
            Assert.Same(piece, slot.equipment);
            Assert.Same(InventoryManager.instance.equippedFrame, slot.frameImage.sprite);
            Assert.Equal(new[] { "Weapons", "Armors", "Shields", "Helmets" }[(int)piece.equipmentType], Play.Text("Category1"));

            // treasures: owned gems and materials with their counts
            Play.Tap("TabTreasures");
            Assert.Equal(TreasureManager.instance.gems.Concat(TreasureManager.instance.materials)
                    .Where(t => (t.treasureType == Treasure.TreasureType.gems ? Globals.playerStats.gems : materials)[t.index - 1] > 0)
                    .Select(t => t.treasureName + " " + (t.treasureType == Treasure.TreasureType.gems ? Globals.playerStats.gems : materials)[t.index - 1]),
                Shown().Select(s => s.slotName.text + " " + s.slotAmount.text));

            // artefacts: all 20; the two unlocked ones open a detail, the locked ones are empty
            Play.Tap("TabArtefacts");
            InventorySlot[] arts = Shown();
            Assert.Equal(20, arts.Length);
            Assert.Equal(new[] { "Fireball", "Twin blades" }, arts.Where(Tappable).Select(s => s.artefact.artefactName));
            Assert.All(arts.Skip(2), s => Assert.False(s.slotImage.enabled));

            // an unlocked artefact: description with strength, upgraded for gold
            Artefact fireball = arts[0].artefact;
            int strength = fireball.strength, gold = Globals.playerStats.gold, cost = Calculations.ArtefactUpgradeRequiredGold(fireball);
            TapSlot(arts[0]);
            Assert.Contains(strength + " damage", Play.Text("artefactDescription"));
            Assert.Equal(cost.ToString(), Play.Text("artefactRequiredGold"));
            Play.Tap("UpgradeArtefact");
            Assert.Equal(gold - cost, (int)Globals.playerStats.gold);
            Assert.Equal(2, fireball.level);
            Assert.StartsWith("002050", Play.Pref("Artefacts"));
            Assert.Equal(strength + 1, fireball.strength);
            Assert.Contains(">2<", Play.Text("artefactLevelText"));
            Play.Tap("CloseArtefactDetail");

            // the maxed one: probability in its description, no upgrade
            TapSlot(arts[1]);
            Assert.Contains(arts[1].artefact.probability.ToString("0.0") + "%", Play.Text("artefactDescription"));
            Assert.Equal("Max level", Play.Text("maxxedText"));
            Assert.False(Play.CanTap("UpgradeArtefact"));
            Play.Tap("CloseArtefactDetail");

            // the piece's detail: level, class, power and the material it needs
            Play.Tap("TabEquipment");
            int power = EquipmentManager.instance.EquipmentPower(piece);
            Play.Tap("Slot(Clone)");
            Assert.Contains(">2<", Play.Text("equipLevelText"));
            Assert.Contains(">1<", Play.Text("equipClassText"));
            Assert.Contains("+" + power + "<", Play.Text("powerText"));
            Assert.Contains(">6</color> (" + have + ")", Play.Text("materialText"));

            // upgrade: takes the material, raises the level (saved), counts it; then too little material: off
            int upgrades = Globals.playerStats.totalUpgradesPerformed;   // the artefact's upgrade counted too
            Play.Tap("Upgrade");
            Assert.Equal(have - 6, materials[piece.material.index - 1]);
            Assert.Equal(2, levels[piece.index - 1]);
            Assert.Equal(2, int.Parse(Play.Pref("EquipmentLevels").Substring((piece.index - 1) * 5, 5)));
            Assert.Equal(upgrades + 1, Globals.playerStats.totalUpgradesPerformed);
            Assert.Equal(upgrades + 1, PlayerPrefs.GetInt("TotalUpgradesPerformed"));
            Assert.Contains(">7</color> (" + (have - 6) + ")", Play.Text("materialText"));
            Assert.False(Play.CanTap("Upgrade"));
            Play.Tap("CloseDetail");
            Play.Tap("CloseInventory");

            // the next dungeon starts with the stronger piece
            int gain = EquipmentManager.instance.EquipmentPower(piece) - power;
            Assert.True(gain > 0);
            Play.Tap("Play");
            Play.Tap("Enter");
            Assert.Equal(before + gain, weapon ? Player.instance.strength : Player.instance.HP);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void Inventory_lists_owned_pieces_by_category_owned_treasures_and_empty_locked_artefacts()
    {
        Play.ToMenu();
        int[] levels = Globals.playerStats.equipmentLevels;
        levels[0] = 1;   // the knight's sword (equipped)
        levels[3] = 2;   // the knight's shield (equipped)
        levels[4] = 1;   // the amazon's spear: owned, not the knight's
        Globals.playerStats.gems[0] = 3;
        Globals.playerStats.materials[2] = 4;
        Play.Tap("Inventory");

        // categories in their fixed order, each from a fresh row; level 0 pieces are not listed
        InventorySlot[] slots = Shown();
        Assert.Equal(new[] { 1, 5, 4 }, slots.Select(s => s.equipment.index));
        Assert.Equal("Weapons", Play.Text("Category1"));
        Assert.Equal("Shields", Play.Text("Category2"));
        Assert.True(slots[2].rt.anchoredPosition.y < slots[0].rt.anchoredPosition.y);
        Assert.Equal(new[] { true, false, true }, slots.Select(s => s.frameImage.sprite == InventoryManager.instance.equippedFrame));
        Assert.Equal("3", slots[2].slotAmount.text);   // shown level = saved level + 1

        // a locked artefact's slot is an empty frame, whatever frame the slot had on the last tab
        Play.Tap("TabArtefacts");
        Assert.All(Shown(), s =>
        {
            Assert.Same(InventoryManager.instance.emptySlotSprite, s.frameImage.sprite);
            Assert.False(s.notAvailableImage.gameObject.activeSelf);
            Assert.False(Tappable(s));
        });

        // only treasures the player has, gems first
        Play.Tap("TabTreasures");
        Assert.Equal(new[] { "Gem 3", SceneData.materials[2].treasureName + " 4" }, Shown().Select(s => s.slotName.text + " " + s.slotAmount.text));
        Assert.All(Shown(), s => Assert.False(s.notAvailableImage.gameObject.activeSelf));
    }

    [Fact]
    public void Equipment_upgrade_cost_power_class_and_ownership()
    {
        Play.Start();
        Equipment sword = SceneData.equipment[0], shield = SceneData.equipment[3];
        int[] levels = Globals.playerStats.equipmentLevels;

        // material: round((level + 1) / 4 + 6), halves to even
        Assert.Equal(new[] { 6, 6, 7, 7, 9 }, new[] { 0, 1, 2, 3, 10 }.Select(l => Calculations.EquipUpgradeRequiredMaterial(sword, l)));
        levels[0] = 2;
        Globals.playerStats.materials[0] = 6;
        Assert.False(sword.CanBeUpgraded());
        Globals.playerStats.materials[0] = 7;
        Assert.True(sword.CanBeUpgraded());

        // power: a weapon 1 + level x its STR add-on (none without add-on), other pieces 5 + 5 x level
        levels[0] = 3;
        sword.weaponAddonToSTR = 2;
        Assert.Equal(7, EquipmentManager.instance.EquipmentPower(sword));
        sword.weaponAddonToSTR = 0;
        Assert.Equal(0, EquipmentManager.instance.EquipmentPower(sword));
        levels[3] = 2;
        Assert.Equal(15, EquipmentManager.instance.EquipmentPower(shield));

        // class: one per ten levels, 1 to 5
        Assert.Equal(new[] { 1, 1, 2, 5, 5 }, new[] { 0, 9, 10, 45, 90 }.Select(l => { levels[0] = l; return sword.equipClass; }));

        // owned: a level above 0
        levels[0] = 0;
        levels[4] = 1;
        Assert.Equal(1, EquipmentManager.instance.EquipmentTypeCount(Equipment.EquipmentType.weapon));
    }

    [Fact]
    public void Artefact_upgrade_price_affordability_cap_and_strength()
    {
        Play.Start();
        Artefact fireball = SceneData.artefacts[0];   // base price 200, strength 20 + 1 a level
        byte[] levels = Globals.playerStats.artefacts;

        levels[0] = 1;
        Assert.Equal(200, Calculations.ArtefactUpgradeRequiredGold(fireball));
        Assert.Equal(21, Calculations.ArtefactStrength(fireball));
        levels[0] = 5;
        Assert.Equal(600, Calculations.ArtefactUpgradeRequiredGold(fireball));
        Globals.playerStats.gold = 599;
        Assert.False(ArtefactsManager.instance.CanArtefactBeUpgraded(fireball));
        Globals.playerStats.gold = 600;
        Assert.True(ArtefactsManager.instance.CanArtefactBeUpgraded(fireball));

        // level 50 is the cap: no upgrade whatever the gold, and the strength counts 50 levels at most
        levels[0] = 50;
        Globals.playerStats.gold = 1000000;
        Assert.False(ArtefactsManager.instance.CanArtefactBeUpgraded(fireball));
        Assert.Equal(70, Calculations.ArtefactStrength(fireball));
        levels[0] = 60;
        Assert.Equal(70, Calculations.ArtefactStrength(fireball));
    }

    // ---- job 13: shop ----

    [Fact]
    public void Job13_shop_offers_buying_materials_and_gold_the_ad_and_unpaid_store()
    {
        string prefs = Play.Saved("job13", "Gems=00010");
        try
        {
            Play.ToMenu(1, prefs);
            Play.Tap("Shop");
            AssertCounterShowsTimeLeft();

            // material offers priced in gold, gold packs in gems (10 gems: the 5 and 10 packs, not the 20 one)
            ShopSlot offer = Shop.shopSlotsMaterials[0];
            Assert.Equal(Globals.playerStats.shopMaterialsTypes[0], offer.treasure.index);
            Assert.Equal(((int)offer.price).ToString(), Play.Text("Material1PriceText"));
            Assert.True(Play.CanTap("BuyGold1") && Play.CanTap("BuyGold2"));
            Assert.False(Play.CanTap("BuyGold3"));
            Assert.Equal(Color.grey, Shop.shopSlotsGold[2].priceText.color);
            Assert.True(Play.CanTap("BuyGemPack1") && Play.CanTap("WatchAd") && Play.CanTap("BuyDoubleGold"));

            // materials for gold
            int gold = Globals.playerStats.gold, owned = Globals.playerStats.materials[offer.treasure.index - 1];
            Play.Tap("BuyMaterial1");
            Assert.Contains(offer.itemQuantity + " pieces</color> of " + offer.treasure.treasureName, Play.Text("confirmPurchaseText"));
            Play.Tap("Buy");
            Assert.Equal(gold - (int)offer.price, (int)Globals.playerStats.gold);
            Assert.Equal(owned + offer.itemQuantity, Globals.playerStats.materials[offer.treasure.index - 1]);
            Assert.Equal(gold - (int)offer.price, PlayerPrefs.GetInt("Gold"));

            // gold for gems
            gold = Globals.playerStats.gold;
            Play.Tap("BuyGold1");
            Play.Tap("Buy");
            Assert.Equal(gold + 500, (int)Globals.playerStats.gold);
            Assert.Equal(5, Globals.playerStats.gems[0]);
            Assert.Equal("00005", Play.Pref("Gems"));
            Assert.False(Play.CanTap("BuyGold2"));

            // the video ad: no tap while none is loaded; then gold once, and the slot is used up
            UnityEngine.Advertisements.TestAds.noAdLoaded = true;
            try
            {
                Play.Tap("CloseShop");
                Play.Tap("Shop");
                Assert.False(Play.CanTap("WatchAd"));
            }
            finally { UnityEngine.Advertisements.TestAds.noAdLoaded = false; }
            Play.Tap("CloseShop");
            Play.Tap("Shop");
            gold = Globals.playerStats.gold;
            Play.Tap("WatchAd");
            Assert.Equal(gold + Globals.goldWatchAd, (int)Globals.playerStats.gold);
            Assert.False(Play.CanTap("WatchAd"));
            Assert.Equal(1, PlayerPrefs.GetInt("WatchedAdInShop"));

            // real money through the store stand-in, unpaid: nothing credited
            gold = Globals.playerStats.gold;
            Play.Tap("BuyGemPack1");
            Play.Tap("BuyDoubleGold");
            Assert.Equal(5, Globals.playerStats.gems[0]);
            Assert.False(Globals.playerStats.doubleGold);
            Assert.Equal(gold, (int)Globals.playerStats.gold);

            // back in the main menu the gold and gem counters show the new balances
            Play.Tap("CloseShop");
            Assert.Equal(Helpers.NumberToString(gold), Play.Text("Gold"));
            Assert.Equal("5", Play.Text("Gems"));
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void Paid_store_credits_gem_packs_and_double_gold_and_saves_them()
    {
        TestStore.paid = true;
        try
        {
            Play.ToMenu();
            Play.Tap("Shop");
            ShopSlot pack = Shop.shopSlotsGems[1];
            Play.Tap("BuyGemPack2");
            Assert.Equal(pack.itemQuantity + pack.bonus, Globals.playerStats.gems[0]);
            Assert.Equal((pack.itemQuantity + pack.bonus).ToString("D5"), Play.Pref("Gems"));
            Assert.Equal(Helpers.NumberToString(pack.itemQuantity + pack.bonus), Play.Text("ShopGems"));

            Play.Tap("BuyDoubleGold");
            Assert.True(Globals.playerStats.doubleGold);
            Assert.Equal(1, PlayerPrefs.GetInt("DoubleGold"));
            Assert.True(Shop.purchasedDoubleGold.enabled);
            Assert.False(Play.CanTap("BuyDoubleGold"));
        }
        finally { TestStore.paid = false; }
    }

    [Fact]
    public void Shop_offer_is_kept_until_its_refresh_time_then_rolls_every_three_hours()
    {
        string prefs = Play.Saved("offer", "NextShopRefresh=" + DateTime.Now.AddHours(1).ToBinary(), "WatchedAdInShop=1",
            "ShopGemsTypes1=1", "ShopGemsTypes2=1", "ShopGemsTypes3=1", "ShopGemsTypes4=1", "ShopGemsTypes5=1", "ShopGemsTypes6=1",
            "ShopMaterialsTypes1=3", "ShopMaterialsQuantities1=9", "ShopMaterialsTypes2=2", "ShopMaterialsQuantities2=5",
            "ShopMaterialsTypes3=1", "ShopMaterialsQuantities3=4", "ShopSlotInSale=-1");
        try
        {
            // the saved offer stands while its time has not come, and the ad stays used
            Play.ToMenu(1, prefs);
            Play.Tap("Shop");
            Assert.Same(SceneData.materials[2], Shop.shopSlotsMaterials[0].treasure);
            Assert.Equal("9", Play.Text("Material1QuantityText"));
            Assert.False(Play.CanTap("WatchAd"));
            AssertCounterShowsTimeLeft();

            // the time passes with the shop open: a new offer, the ad open again, the next refresh 3 hours on (saved)
            DateTime due = DateTime.Now.AddSeconds(-1);
            Globals.playerStats.nextShopRefresh = due;
            Play.Wait(1f);
            Assert.Equal(due.AddHours(3), Globals.playerStats.nextShopRefresh);
            Assert.Equal(due.AddHours(3).ToBinary().ToString(), Play.Pref("NextShopRefresh"));
            Assert.InRange(Globals.playerStats.shopMaterialsQuantities[0], 3, 6);
            Assert.InRange(Globals.playerStats.shopMaterialsQuantities[2], 5, 10);
            Assert.True(Play.CanTap("WatchAd"));
            AssertCounterShowsTimeLeft();

            // several refreshes missed: the next one keeps the 3-hour beat
            due = DateTime.Now.AddHours(-5.5);
            Globals.playerStats.nextShopRefresh = due;
            Shop.GenerateNewItems();
            Assert.Equal(due.AddHours(8), Globals.playerStats.nextShopRefresh);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void Shop_prices_sale_bonus_and_affordability()
    {
        Play.Start();
        ShopSlot slot = Shop.shopSlotsMaterials[0];   // index 1
        Treasure parts = SceneData.materials[0];      // price 5, upgrades the knight's sword
        Globals.playerStats.equipmentLevels[0] = 2;   // shown level 3: +60%

        Globals.playerStats.shopSlotInSale = -1;
        Globals.playerStats.gold = 31;
        slot.Refresh(parts, 4);
        Assert.Equal(32f, slot.price, 3);
        Assert.False(slot.buyButton.interactable);
        Assert.Equal(Color.grey, slot.priceText.color);
        Globals.playerStats.gold = 32;
        slot.Refresh(parts, 4);
        Assert.True(slot.buyButton.interactable);
        Assert.Equal(Color.white, slot.priceText.color);

        // on sale only the markup is cut, to 50-70%
        Globals.playerStats.shopSlotInSale = 1;
        slot.Refresh(parts, 4);
        Assert.InRange(slot.price, 26f, 28.4f);
        Assert.Equal("SALE!", slot.bonusText.text);
        Assert.True(slot.bonusText.gameObject.activeSelf);

        // a gold pack's bonus: 5% of the pack per finished dungeon, credited with it
        ShopSlot pack = Shop.shopSlotsGold[0];   // 500 gold for 5 gems
        Globals.playerStats.finishedDungeon = 2;
        Globals.playerStats.gems[0] = 4;
        pack.Refresh(ObjectLinks.instance.goldTreasure, pack.itemQuantity);
        Assert.Equal(50, pack.bonus);
        Assert.Equal("+bonus\n50", pack.bonusText.text);
        Assert.False(pack.buyButton.interactable);
        Globals.playerStats.gems[0] = 5;
        pack.Refresh(ObjectLinks.instance.goldTreasure, pack.itemQuantity);
        Assert.True(pack.buyButton.interactable);
        int gold = Globals.playerStats.gold;
        Shop.PurchaseConfirm(pack);
        Shop.PurchaseItem();
        Assert.Equal(gold + 550, (int)Globals.playerStats.gold);
        Assert.Equal(0, Globals.playerStats.gems[0]);
    }
}
