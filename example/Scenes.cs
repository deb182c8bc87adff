/*
 * Builds both scenes in code, and Register hands the two builders to Engine by scene index.
 * BuildLoading makes a small loading screen and a music object. BuildGame makes the managers
 * first. It then builds each part of the game, stores the objects in the managers' fields and
 * points button taps at manager methods, often through lambdas that capture the local variables
 * declared above. The helper builders below put together pooled or repeated parts such as tiles,
 * slots and cards. Several lines rely on an earlier Fill call or an earlier assignment, so steps
 * should not be reordered without checking what each one reads.
 */
using Assets.FantasyHeroes.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The build's two scenes. Scene 0: the loading screen and the music object that lives on. Scene 1: every
/// manager, menu, window, pool and prefab of the game, with its data, links and taps. Roots are made in
/// draw order: dungeon, HUD, main menu, windows, title screen, screen faders (later ones lie on top).
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Index 0 is the loading scene and index 1 the game. Each builder is only passed here, not
        // called, so it runs whenever Engine decides to build that scene.
        Engine.RegisterScene(0, BuildLoading);
        Engine.RegisterScene(1, BuildGame);
    }

    static void BuildLoading()
    {
        // The Loading component is the root of this scene and has no parent. The screen, the
        // progress bar and the fader all hang under it, so its fields point at its own children.
        Loading loading = Make<Loading>("Loading", null);
        loading.loadingStuff = Obj("LoadingScreen", loading.transform);
        Img("LoadingImage", loading.loadingStuff.transform, "loadingScreen");
        Txt("LoadingText", loading.loadingStuff.transform, "Loading...");
        // The progress bar sits 300 units below the centre, under the loading picture and its
        // text.
        loading.loadingProgress = Make<LoadingProgress>("LoadingProgress", loading.transform, 0f, -300f);
        loading.loadingProgress.progressBar = Img("ProgressBar", loading.loadingProgress.transform, "progressBar");
        // The start fader is made after the screen, so it is the last child and lies on top of the
        // loading image and the bar.
        loading.faderStart = ScreenFader("StartFader", loading.transform);
        // The music object is made at the root with no parent. It is not a child of Loading.
        MusicObject("Immortals", null);
    }

    /// <summary>Immortals: kept across scene loads; its AudioSource plays the music (found by tag).</summary>
    static GameObject MusicObject(string name, Transform parent)
    {
        // The same builder makes the scene 0 object and the copy kept under Prefabs in scene 1, so
        // both get the same components and tag.
        GameObject go = Obj(name, parent);
        Add<Immortals>(go);
        Add<AudioSource>(go);
        // The tag is set here because, as the summary says, the AudioSource is looked up by tag
        // rather than through a field.
        go.tag = "MusicAudioSource";
        return go;
    }

    /// <summary>
    /// Builds the whole game scene in one pass. Objects are made first, then stored in the fields
    /// of the managers that use them, and taps are bound to those managers' methods. Lambdas in
    /// this method capture locals such as optionsWindow, shop and area, and read them only when
    /// tapped.
    /// </summary>
    static void BuildGame()
    {
        Transform managers = Obj("Managers", null).transform;
        // World units as the game's code assumes them (a tile is 1 wide; icons fly some 10 units a second).
        // AreaManager moves the tiles 160 down once built: the dungeon root sits 161 up, so rows end at y 1 to 6.
        Transform dungeon = Obj("Dungeon", null, 0f, 161f).transform;
        Transform hud = Obj("HUD", null).transform;
        Transform menu = Obj("MainMenu", null).transform;
        Transform windows = Obj("Windows", null).transform;
        Transform top = Obj("Top", null).transform;
        // Data and Prefabs are switched off right away, so nothing placed under them runs its
        // components inside the scene.
        GameObject data = Obj("Data", null);
        data.SetActive(false);
        // Each template under this root stays active itself. Only its parent is off, so a copy
        // Instantiate places elsewhere comes out active.
        GameObject prefabs = Obj("Prefabs", null);   // prefabs: kept inactive, copied by Instantiate
        prefabs.SetActive(false);

        // ---- managers (the components the game finds through their static instance) ----
        GameManager gm = Make<GameManager>("GameManager", managers);   // disabled: Loading enables it
        // The AdsManager is only stored on the component here; this builder does nothing else with
        // it.
        Make<AdsManager>("AdsManager", managers).androidID = "1000000";
        Purchaser purchaser = Make<Purchaser>("Purchaser", managers);
        ParticlesManager particles = Make<ParticlesManager>("ParticlesManager", managers);
        // Each effect kind gets its own small pool under ParticlesManager: three tile-enable,
        // three second tile-enable, three monster-death and two crate-destroy controllers.
        particles.locationEnablePS = Many(3, i => Make<ParticleController>("locationEnablePS", particles.transform));
        particles.locationEnable2PS = Many(3, i => Make<ParticleController>("locationEnable2PS", particles.transform));
        particles.monsterDeathPS = Many(3, i => Make<ParticleController>("monsterDeathPS", particles.transform));
        particles.crateDestroyPS = Many(2, i => Make<ParticleController>("crateDestroyPS", particles.transform));
        // SceneData.Build is called before the first line that reads SceneData (equipment,
        // monsters, treasures, characters), and later lines use those members as ready. Its third
        // argument is the bomb effect, also made under ParticlesManager.
        SceneData.Build(data.transform, prefabs.transform, Make<ParticleController>("bombPS", particles.transform));

        SoundManager sound = Make<SoundManager>("SoundManager", managers);
        // Two music clips and two monster-hit sounds. The second number is given per clip: 120 and
        // 90 for the themes, 0.3 for each hit.
        sound.musicClips = new[] { Clip("dungeonTheme", 120f), Clip("menuTheme", 90f) };
        sound.soundHitMonster = new[] { Clip("hit1", 0.3f), Clip("hit2", 0.3f) };
        EquipmentManager equipment = Make<EquipmentManager>("EquipmentManager", managers);
        // EquipmentManager gets the same equipment and artefact arrays SceneData holds. They are
        // assigned here, not built.
        equipment.equipment = SceneData.equipment;
        equipment.artefacts = SceneData.artefacts;
        AreaManager area = Make<AreaManager>("AreaManager", managers);
        TreasureManager treasures = Make<TreasureManager>("TreasureManager", managers);
        MonstersManager monsters = Make<MonstersManager>("MonstersManager", managers);
        SpecialEncountersManager encounters = Make<SpecialEncountersManager>("SpecialEncountersManager", managers);
        FightManager fight = Make<FightManager>("FightManager", managers);
        ArtefactsManager artefacts = Make<ArtefactsManager>("ArtefactsManager", managers);
        RewardsManager rewards = Make<RewardsManager>("RewardsManager", managers);
        ObjectLinks links = Make<ObjectLinks>("ObjectLinks", managers);
        InGameMenu inGame = Make<InGameMenu>("InGameMenu", managers);
        Player player = Make<Player>("Player", managers);
        MainMenu mainMenu = Make<MainMenu>("MainMenuManager", managers);
        SelectDungeon select = Make<SelectDungeon>("SelectDungeon", managers);
        ShopManager shop = Make<ShopManager>("ShopManager", managers);
        InventoryManager inventory = Make<InventoryManager>("InventoryManager", managers);
        ItemDetail detail = Make<ItemDetail>("ItemDetail", managers);
        QuestsManager quests = Make<QuestsManager>("QuestsManager", managers);
        LocalQuestManager localQuests = Make<LocalQuestManager>("LocalQuestManager", managers);
        PauseMenu pause = Make<PauseMenu>("PauseMenu", managers);
        GameOverMenu gameOver = Make<GameOverMenu>("GameOverMenu", managers);
        ImpWatchAd imp = Make<ImpWatchAd>("ImpWatchAd", managers);
        LimitedShopOffer easter = Make<LimitedShopOffer>("LimitedShopOffer", managers);
        CloudSave cloud = Make<CloudSave>("CloudSave", managers);
        Options options = Make<Options>("Options", managers);
        DungeonMessage message = Make<DungeonMessage>("DungeonMessage", managers);
        LocationInfo lockedInfo = Make<LocationInfo>("LocationInfo", managers);
        SpecialOffer cardOffer = Make<SpecialOffer>("SpecialOffer", managers);
        SpecialEncounterWizard wizard = Make<SpecialEncounterWizard>("SpecialEncounterWizard", managers);
        SpecialEncounterWell well = Make<SpecialEncounterWell>("SpecialEncounterWell", managers);
        SpecialEncounterTeleport portal = Make<SpecialEncounterTeleport>("SpecialEncounterTeleport", managers);
        // A second music object, built by the same helper as scene 0, is stored inactive under
        // Prefabs for GameManager.
        gm.immortalsPrefab = MusicObject("Immortals", prefabs.transform);

        // ---- dungeon: tiles, their overlays, monsters, floating treasure icons, effects ----
        area.dungeonRoot = Obj("Tiles", dungeon).transform;
        // With the dungeon root at y 161, this local y of -160 puts the tile items at world y 1,
        // where the tiles end up once AreaManager has moved them.
        area.locationItemsRoot = Obj("TileItems", dungeon, 0f, -160f).transform;   // where the tiles settle
        area.locationPrefab = TilePrefab(prefabs.transform);
        area.locationItemsPrefab = TileItemsPrefab(prefabs.transform);
        area.lockSprite = Spr("lock");
        area.keySprite = Spr("key");
        // The stairs effect is a single controller under the dungeon root, not one of the pools on
        // ParticlesManager.
        area.unlockStairsPS = Make<ParticleController>("unlockStairsPS", dungeon);
        // AreaManager gets the five encounter and offer components made among the managers, so a
        // tapped tile can open the matching window.
        area.locationLockedInfo = lockedInfo;
        area.specialOffer = cardOffer;
        area.specialEncounterWizard = wizard;
        area.specialEncounterWell = well;
        area.specialEncounterTeleport = portal;

        monsters.monsterPrefabs = SceneData.monsters;
        monsters.monstersRoot = Obj("Monsters", dungeon).transform;
        monsters.hitColor = Color.red;
        // Each encounter figure is a hidden sprite on the dungeon root, named after its own
        // sprite, and stays hidden until the game shows it.
        monsters.specialOfferCharacter = Figure("merchant", dungeon);
        monsters.wizardCharacter = Figure("wizard", dungeon);
        monsters.spriteWatchAdCharacter = Figure("imp", dungeon);
        monsters.questCharacter = Figure("questGiver", dungeon);
        // Six hit texts are pooled, so up to six monster hits can be shown at once without making
        // new objects.
        monsters.hitInfo = Many(6, i => Hit("MonsterHit", dungeon));

        // The teleport root starts hidden. Its icon and its animation are added to that same
        // object, not to children.
        encounters.teleportRoot = RT(Hide(Obj("Teleport", dungeon)).transform);
        encounters.teleportIcon = Add<Image>(encounters.teleportRoot.gameObject);
        encounters.teleportAnimation = Add<Animation>(encounters.teleportRoot.gameObject);

        treasures.treasurePrefabsRoot = Obj("TreasureIcons", dungeon).transform;
        // The floating treasure icon is a template under Prefabs. TreasureManager makes its copies
        // under TreasureIcons.
        RectTransformFloat icon = Make<RectTransformFloat>("Treasure", prefabs.transform);
        icon.amplitude = 0.1f;   // a tenth of a tile
        treasures.treasurePrefab = icon.gameObject;
        // Four picked-treasure icons are pooled on the dungeon root. The heal effect is a single
        // one.
        rewards.pickTreasureIcons = Many(4, i => Make<MoveTowardsObject>("PickedIcon", dungeon));
        rewards.HealPS = Make<ParticleController>("HealPS", dungeon);

        // ---- HUD of a dungeon run (InGameMenu slides it in) ----
        inGame.topBgr = Hide(Make<MenuMoveTo>("TopBar", hud, 0f, 9f));
        inGame.inGameStats = Hide(Make<MenuMoveTo>("StatsPanel", hud, 0f, 8f));
        inGame.gameInfoPanel = Hide(Make<MenuMoveTo>("ArtefactPanel", hud, 0f, -0.5f));
        inGame.bottomBgr = Hide(Make<MenuMoveTo>("BottomBar", hud, 0f, -1.5f));
        inGame.topBgrImage = Hide(Obj("TopBarImage", hud, 0f, 9f));
        inGame.questsInGame = Obj("QuestsInGame", hud, 0f, 7f);
        inGame.dungeonFloorInfo = Make<FadeScaleMove>("FloorInfo", hud);
        // The floor info is an animated FadeScaleMove. Its text is added to the same object so the
        // text moves with it.
        Add<Text>(inGame.dungeonFloorInfo.gameObject);
        // The pause button sits on the top bar and opens the pause window with 0 as its argument.
        // The close-cross image is added to the same button object.
        inGame.backButton = Btn("Pause", inGame.topBgr.transform, () => pause.Show(0f));
        inGame.closeCross = Add<Image>(inGame.backButton.gameObject);
        inGame.dungBgr = Make<Image>("dungBgr", inGame.bottomBgr.transform);
        // Fill(inGame, ...) runs only after the hand-set HUD fields above, with the top bar as the
        // given parent.
        Fill(inGame, inGame.topBgr.transform);

        Transform stats = inGame.inGameStats.transform;
        // Each stat counter sits one unit apart on the stats panel: gold at -2, level at -1, HP at
        // 0 (max HP at 0.5) and strength at 1. The key holder is at 2 and the inventory icon at
        // 2.5.
        links.goldIconsText = new[] { Stat("Gold", stats, -2f) };
        links.levelIconsText = new[] { Stat("Level", stats, -1f) };
        links.HPIconsText = new[] { Stat("HP", stats, 0f), Stat("MaxHP", stats, 0.5f) };
        links.strengthIconsText = new[] { Stat("Strength", stats, 1f) };
        // The experience text and its bar share the spot at x -1, y -0.3, just under the level
        // counter.
        links.expStatText = Txt("Exp", stats, "", -1f, -0.3f);
        links.expStatProgressBar = Img("ExpBar", stats, "expBar", -1f, -0.3f);
        links.keyHolder = Img("KeyHolder", stats, "key", 2f, 0f);
        links.inventoryIcon = Obj("InventoryIcon", stats, 2.5f, 0f).transform;
        // ObjectLinks gets the same treasure objects SceneData holds, so the HUD and the dungeon
        // use one gold, gold-pile, gem and crate definition.
        links.goldTreasure = SceneData.gold;
        links.goldManyTreasure = SceneData.goldPile;
        links.gemTreasure = SceneData.gem;
        links.bonesSprites = new[] { Spr("bones") };
        links.treasureCrates = new[] { SceneData.crate };
        links.dungeonMessage = message;

        Transform slots = inGame.gameInfoPanel.transform;
        // The four artefact slots get indexes 1 to 4, one unit apart. ArtefactSlotAt turns index 1
        // into x -1.5 and index 4 into x 1.5.
        player.artefactSlots = Many(4, i => ArtefactSlotAt(i + 1, slots));
        artefacts.selectMonsterText = Txt("SelectMonster", slots, "Select a monster");
        // The "Select a monster" prompt starts disabled, and ArtefactsManager holds it.
        artefacts.selectMonsterText.enabled = false;
        // All three arrays are sized to the character count before the loop, because Hero writes
        // straight into slot c of each.
        player.playerCharacters = new GameObject[SceneData.Characters.Length];
        player.playerAnimators = new Animator[SceneData.Characters.Length];
        player.equipCharacters = new EquipCharacter[SceneData.Characters.Length];
        for (int c = 0; c < SceneData.Characters.Length; c++) Hero(player, c, stats);
        Fill(player, stats);
        // No line here assigns invincibleText, shieldText, shieldIcon, hitInfo or levelUpText, so
        // these lines depend on Fill(player, stats) having filled them. Moving them above that
        // call would make them touch null fields.
        player.invincibleText.name = "Invincible";
        player.invincibleText.enabled = false;
        player.shieldText.name = "Shield";
        player.shieldIcon.sprite = Spr("shieldIcon");
        player.hitInfo.hitFadeMoveText.name = "PlayerHit";
        // The level-up text is hidden, and its Text, added on the same object, is preset to "Level
        // up!".
        Add<Text>(Hide(player.levelUpText).gameObject).text = "Level up!";

        localQuests.localQuestsInGame = Many(2, i =>
        {
            // The two quest boxes sit at x -1 + 2i: the first at -1, the second at 1. They get
            // indexes 1 and 2 and names LocalQuest1 and LocalQuest2.
            LocalQuestInGame q = Make<LocalQuestInGame>("LocalQuest" + (i + 1), inGame.questsInGame.transform, -1f + 2f * i, 0f);
            q.index = i + 1;
            Fill(q, null, "LocalQuest" + (i + 1));
            q.expires.text = "left";
            return q;
        });
        localQuests.newQuestEffect = Make<MoveTowardsObject>("NewQuestIcon", hud);
        // The reward table puts gold at 0 and gems at 1, then every material from index 2 onward.
        // With three materials it has five entries and the materials fill 2 to 4.
        localQuests.treasuresForLocalQuests = new Treasure[2 + SceneData.materials.Length];
        localQuests.treasuresForLocalQuests[0] = SceneData.gold;
        localQuests.treasuresForLocalQuests[1] = SceneData.gem;
        SceneData.materials.CopyTo(localQuests.treasuresForLocalQuests, 2);
        // The revive text and revive effect sit on the HUD root, not in a window, so they show
        // over the dungeon itself.
        fight.reviveInfo = Hit("ReviveInfo", hud);
        fight.reviveEffect = Make<ParticleController>("reviveEffect", hud);

        // ---- main menu ----
        mainMenu.titleScreen = Hide(Obj("MenuPanel", menu));
        Transform panel = mainMenu.titleScreen.transform;
        Img("Logo", panel, "logo", 0f, 400f);
        Btn("Shop", panel, shop.Show, -150f, -400f);
        // The inventory and quests warnings are images placed on their buttons. ObjectLinks keeps
        // only the warning objects, to show or hide them.
        links.equipmentWarning = Img("InventoryWarning", Btn("Inventory", panel, inventory.ShowInventory, 0f, -400f).transform, "warning").gameObject;
        links.questsWarning = Img("QuestsWarning", Btn("Quests", panel, quests.Show, 150f, -400f).transform, "warning").gameObject;
        // Play is placed on the menu root, not on the title panel, at y -300, and opens the
        // dungeon list.
        mainMenu.playButton = Hide(Btn("Play", menu, select.Show, 0f, -300f)).gameObject;
        mainMenu.optionsButton = Hide(Make<MenuMoveTo>("OptionsPanel", menu, 200f, 450f));
        // Declared null here but assigned only at the Options window below. The tap lambda reads
        // the variable when tapped, not now, so it sees the finished window as long as it is
        // assigned before any tap.
        MenuWindow optionsWindow = null;
        Btn("Options", mainMenu.optionsButton.transform, () => { options.Showing(); optionsWindow.Show(0f); });
        mainMenu.menuAreas = SceneData.menuAreas;

        // The character panel starts hidden, 100 up from the centre. Its MenuMoveTo is added to
        // the same object to slide it.
        CharacterInfo character = Hide(Make<CharacterInfo>("CharacterPanel", menu, 0f, 100f));
        character.moveScript = Add<MenuMoveTo>(character.gameObject);
        character.levelText = Txt("Level", character.transform, "");
        character.expText = Txt("Exp", character.transform, "");
        character.HPText = Txt("HP", character.transform, "");
        character.strengthText = Txt("Strength", character.transform, "");
        StatText menuGold = Stat("Gold", character.transform, 0f);   // a gold counter too: shop and ad rewards redraw it
        character.goldText = menuGold.valueText;
        // This replaces the one-entry gold array made for the HUD with both the HUD counter and
        // the menu counter, so every gold update reaches the two. It must run after the earlier
        // assignment, since it reads element 0 from it.
        links.goldIconsText = new[] { links.goldIconsText[0], menuGold };
        character.gemsText = Txt("Gems", character.transform, "");
        mainMenu.characterMenu = character;

        // The daily reward panel is hidden at (-200, 300). Its chest button, icon and animation
        // all sit on one object, and PickReward is its tap.
        DailyReward daily = Hide(Make<DailyReward>("DailyRewardPanel", menu, -200f, 300f));
        daily.moveScript = Add<MenuMoveTo>(daily.gameObject);
        daily.chestButton = Btn("DailyChest", daily.transform, daily.PickReward);
        daily.chestIcon = Add<Image>(daily.chestButton.gameObject);
        daily.chestIcon.sprite = Spr("dailyChest");
        daily.chestAnim = Add<Animation>(daily.chestButton.gameObject);
        // The locked chest is a separate floating image with the same tenth-of-a-unit amplitude as
        // the treasure icons.
        daily.floatScript = Make<RectTransformFloat>("DailyChestLocked", daily.transform);
        daily.floatScript.image.sprite = Spr("dailyChestLocked");
        daily.floatScript.amplitude = 0.1f;
        daily.counterImage = Img("DailyTimerBack", daily.transform, "timer");
        daily.counterText = Txt("DailyChestTimer", daily.transform, "");
        mainMenu.dailyRewardScript = daily;
        mainMenu.snowPS = Obj("snowPS", menu).transform;
        easter.limitedOffer = Hide(Make<MenuMoveTo>("EasterOfferIcon", menu, 200f, 300f));
        Btn("EasterOffer", easter.limitedOffer.transform, easter.Show);

        // ---- windows (each dims and takes the taps of what lies beneath) ----
        select.menuWindow = Window("Dungeons", windows, select.Hide);
        // The dungeon list is placed inside the window's content and stored both as a transform
        // and as a rect transform.
        select.listRoot = Obj("DungeonList", Content(select.menuWindow)).transform;
        select.contentRT = RT(select.listRoot);
        // The list entry template is kept under Prefabs, while the two locked entries below are
        // built directly in the list.
        select.selectItemPrefab = DungeonItem("Dungeon", prefabs.transform).gameObject;
        // The endless info window is made without a close handler. Its enter button first hides
        // it, then enters the dungeon.
        select.endlessDungInfo = Window("EndlessInfo", windows);
        Txt("EndlessText", Content(select.endlessDungInfo), "Endless dungeon: the floors never end and the gold grows with each one.");
        Btn("EnterEndless", Content(select.endlessDungInfo), () => { select.endlessDungInfo.Hide(0f); select.EnterDungeon(); });
        Fill(select);
        select.lockedListItems = Many(2, i => DungeonItem("LockedDungeon", select.listRoot));
        // This needs select.lockedSprite, which no line here sets, so it must stay after
        // Fill(select).
        foreach (DungeonsListItem d in select.lockedListItems) d.itemImage.sprite = select.lockedSprite;

        shop.shopMenu = Window("Shop", windows, shop.Hide);
        Transform shopContent = Content(shop.shopMenu);
        int[] gemPacks = { 100, 220, 480, 500, 1300, 2800 };
        float[] gemPrices = { 4.99f, 9.99f, 19.99f, 19.99f, 49.99f, 99.99f };
        // The three gem arrays run in parallel by index. For i = 2 the slot sells 480 gems for
        // 19.99 through BuyGems1999. Packs 3 and 4 share the 19.99 price and each has its own
        // purchaser method.
        UnityEngine.Events.UnityAction[] gemBuys = { purchaser.BuyGems499, purchaser.BuyGems999, purchaser.BuyGems1999,
            purchaser.BuyGems1999_2, purchaser.BuyGems4999, purchaser.BuyGems9999 };
        // Each gem slot's tap ignores the slot and returns the purchaser method for its index.
        // Each call of the lambda has its own i, so every slot keeps its own method.
        shop.shopSlotsGems = Many(6, i => ShopSlotAt(shopContent, "GemPack" + (i + 1), "BuyGemPack" + (i + 1), 0, ShopItems.gems,
            Currency.realMoney, gemPacks[i], gemPrices[i], true, "gemPack", s => gemBuys[i]));
        // The material slots get indexes 1 to 3, are paid in gold with quantity and price left at
        // 0, and tap to PurchaseConfirm with their own slot.
        shop.shopSlotsMaterials = Many(3, i => ShopSlotAt(shopContent, "Material" + (i + 1), "BuyMaterial" + (i + 1), i + 1,
            ShopItems.treasure, Currency.gold, 0, 0f, false, null, s => () => shop.PurchaseConfirm(s)));
        int[] goldPacks = { 500, 1200, 3000 };
        // The gold price in gems doubles per pack as 5 × 2^i: 500 gold for 5 gems, 1200 for 10,
        // 3000 for 20.
        shop.shopSlotsGold = Many(3, i => ShopSlotAt(shopContent, "GoldPack" + (i + 1), "BuyGold" + (i + 1), 0, ShopItems.gold,
            Currency.gems, goldPacks[i], 5 * (1 << i), true, null, s => () => shop.PurchaseConfirm(s)));
        // The ad slot gives 300 gold for a watched video. Double gold costs real money with no
        // quantity. Both are in the same array, the ad slot first.
        shop.shopSlotsOther = new[] {
            ShopSlotAt(shopContent, "VideoAd", "WatchAd", 0, ShopItems.gold, Currency.videoAd, 300, 0f, false, "goldForAd", s => shop.WatchAdInShop),
            ShopSlotAt(shopContent, "DoubleGold", "BuyDoubleGold", 0, ShopItems.doubleGold, Currency.realMoney, 0, 2.99f, false, "doubleGold", s => purchaser.BuyDoubleGold) };
        shop.videoAdSlot = shop.shopSlotsOther[0];
        links.gemsInAps = shop.shopSlotsGems;
        // ObjectLinks gets the gem slots and the ad slot, so it can reach those slots from outside
        // the shop.
        links.goldInAps = new[] { shop.videoAdSlot };
        shop.shopCounter = Make<ShopCounter>("ShopTimer", shopContent);
        shop.shopCounter.counterText = Add<Text>(shop.shopCounter.gameObject);
        shop.goldAmount = Txt("ShopGold", shopContent, "");
        shop.gemsAmount = Txt("ShopGems", shopContent, "");
        easter.limitedOfferShopSlot = Btn("EasterOfferShop", shopContent, easter.Show).gameObject;
        shop.confirmMenuWindow = Window("ConfirmPurchase", windows);
        Transform confirm = Content(shop.confirmMenuWindow);
        Btn("Buy", confirm, shop.PurchaseItem);
        // The name rule sends fields whose names start with "confirm", or equal "currencyImage",
        // to the confirm window's content, and returns null for every other name. The two sprite
        // lines after it rely on Fill having set purchasedDoubleGold and videoAdWatched.
        Fill(shop, shopContent, "", n => n.StartsWith("confirm") || n == "currencyImage" ? confirm : null);
        shop.purchasedDoubleGold.sprite = Spr("doubleGoldOwned");
        shop.videoAdWatched.sprite = Spr("adWatched");

        inventory.menuWindow = Window("Inventory", windows, inventory.HideInventory);
        Transform inv = Content(inventory.menuWindow);
        inventory.titleText = Txt("InventoryTitle", inv, "Inventory");
        // Each tab passes its enum value as an int. ShowInventoryAgenda takes the int, not the
        // enum.
        inventory.resourcesButton = Btn("TabTreasures", inv, () => inventory.ShowInventoryAgenda((int)InventoryAgenda.Treasures));
        inventory.equipmentButton = Btn("TabEquipment", inv, () => inventory.ShowInventoryAgenda((int)InventoryAgenda.Equipment));
        inventory.artefactsButton = Btn("TabArtefacts", inv, () => inventory.ShowInventoryAgenda((int)InventoryAgenda.Artefats));
        inventory.content = RT(Obj("InventorySlots", inv));
        // Six category labels are placed inside the scroll content, so they sit among the slots
        // rather than above them.
        inventory.categoryLabels = Many(6, i => Txt("Category" + (i + 1), inventory.content, ""));
        // The slot template is kept under Prefabs. The inventory makes its slots from it.
        inventory.slotPrefab = SlotPrefab(prefabs.transform);
        Fill(inventory, inv);

        Transform details = Obj("ItemDetailLayer", windows).transform;
        // Each fader is made just before its window, so the window is the later sibling and is
        // drawn over its own fader. Both start hidden.
        detail.faderEquipment = Hide(Add<RawImage>(Obj("faderEquipment", details))).gameObject;
        detail.itemDetailWindow = Hide(Make<FadeScaleMove>("EquipmentDetail", details));
        detail.faderArtefact = Hide(Add<RawImage>(Obj("faderArtefact", details))).gameObject;
        detail.artefactDetailWindow = Hide(Make<FadeScaleMove>("ArtefactDetail", details));
        Transform eq = detail.itemDetailWindow.transform, art = detail.artefactDetailWindow.transform;
        // One star image per possible star, counted by Globals.maxEquipStars and named star1
        // upward, all on the equipment window.
        detail.stars = Many(Globals.maxEquipStars, k => Make<Image>("star" + (k + 1), eq));
        // The rule sends the two window fields to the detail layer. Names starting with
        // "artefact", plus goldUpgradeImage and maxxedText, go to the artefact window; every other
        // name returns null.
        Fill(detail, eq, "", n => n == "itemDetail" || n == "artefactDetail" ? details
            : n.StartsWith("artefact") || n == "goldUpgradeImage" || n == "maxxedText" ? art : null);
        // Wire takes a field Fill has already set, so these lines must stay after that Fill. The
        // artefact equip button only closes the window, like its close button.
        Wire(detail.upgradeButton, "Upgrade", detail.UpgradeEquipment);
        Wire(detail.closeButton, "CloseDetail", detail.HideItemDetail);
        detail.equipButton.name = "Equip";   // the loadouts are fixed: the game gives this button no handler
        Wire(detail.artefactUpgradeButton, "UpgradeArtefact", detail.UpgradeArtefact);
        Wire(detail.artefactCloseButton, "CloseArtefactDetail", detail.HideItemDetail);
        Wire(detail.artefactEquipButton, "ArtefactOK", detail.HideItemDetail);
        detail.upgradeButtonText.text = "Upgrade";
        detail.maxxedText.text = "Max level";

        quests.menuWindow = Window("Quests", windows, quests.Hide);
        Transform qc = Content(quests.menuWindow);
        // Each quest gets five thresholds passed as levels. Monsters killed, for example, go 10,
        // 50, 200, 500, 1000. QuestSlot's index also sets its height.
        quests.q_monstersKilled = Quest(qc, 1, "Kill %quest% monsters", 10, 50, 200, 500, 1000);
        quests.q_HPHealed = Quest(qc, 2, "Heal %quest% HP", 50, 200, 1000, 5000, 20000);
        quests.q_goldCollected = Quest(qc, 3, "Collect %quest% gold", 500, 2000, 10000, 50000, 200000);
        quests.q_goldSpent = Quest(qc, 4, "Spend %quest% gold", 200, 1000, 5000, 20000, 100000);
        quests.q_resourcesCollected = Quest(qc, 5, "Collect %quest% gems and materials", 10, 50, 200, 1000, 5000);
        quests.q_resourcesSpent = Quest(qc, 6, "Spend %quest% gems and materials", 10, 50, 200, 1000, 5000);
        quests.q_damageDealt = Quest(qc, 7, "Deal %quest% damage", 100, 1000, 10000, 50000, 200000);
        quests.q_upgradedTimes = Quest(qc, 8, "Upgrade %quest% times", 1, 5, 20, 50, 100);
        quests.q_revivedTimes = Quest(qc, 9, "Revive %quest% times", 1, 3, 10, 25, 50);
        // Six star sprites, stars0 to stars5: one more than the five thresholds each quest gets.
        // The five gold rewards match those thresholds in count.
        quests.stars = Many(6, k => Spr("stars" + k));
        quests.goldRewards = new[] { 100, 250, 500, 1000, 2500 };

        // This assignment completes the window the Options button lambda waits for. The close
        // lambda also refers to optionsWindow, which works because it runs only after this line.
        optionsWindow = Window("Options", windows, () => { options.Hiding(); optionsWindow.Hide(0f); });
        Transform oc = Content(optionsWindow);
        options.soundsToggle = Switch("Sounds", oc, options.ToggleSounds);
        options.musicToggle = Switch("Music", oc, options.ToggleMusic);
        // Besides the two toggles, the options window has cloud save plus three buttons that open
        // outside pages through GameManager.
        Btn("CloudSave", oc, cloud.Show);
        Btn("SocialPage", oc, gm.OpenFacebook);
        Btn("NewsPage", oc, gm.OpenTwitter);
        Btn("MoreGames", oc, gm.OpenGooglePlay);

        cloud.menuWindow = Window("Cloud", windows);
        // The cloud window's own close button is kept on CloudSave as its close button.
        cloud.closeButtonn = cloud.menuWindow.closeButton;
        cloud.saveButton = Btn("Backup", Content(cloud.menuWindow), cloud.SaveGameToCloud);
        cloud.loadButton = Btn("Restore", Content(cloud.menuWindow), cloud.LoadGameFromCloud);
        cloud.statusText = Txt("CloudStatus", Content(cloud.menuWindow), "");
        cloud.confirmWindow = Window("CloudConfirm", windows);
        cloud.confirmText = Txt("CloudQuestion", Content(cloud.confirmWindow), "");
        // The confirm window's single button calls OpenSaveFile. The backup and restore buttons
        // sit in the other window.
        Btn("Confirm", Content(cloud.confirmWindow), cloud.OpenSaveFile);
        cloud.restartGame = Window("Restart", windows);
        cloud.restartGame.closeButton.gameObject.SetActive(false);   // the restored progress needs a restart
        Txt("RestartText", Content(cloud.restartGame), "Progress restored. The game restarts.");
        Btn("RestartGame", Content(cloud.restartGame), cloud.RestartGame);

        easter.menuWindow = Window("EasterOfferWindow", windows, easter.Hide);
        Fill(easter, Content(easter.menuWindow));
        Wire(easter.buyButton, "BuyEaster", purchaser.BuyEasterBasket2018);

        // dungeon windows
        pause.menuWindow = Window("Pause", windows, pause.Hide);
        pause.leaveDungeonWindow = Window("LeaveDungeon", windows);
        // The pause window holds Leave plus the sound and music switches. The switches' icons are
        // added to their buttons, so SoundManager can swap their sprites.
        Btn("Leave", Content(pause.menuWindow), pause.PauseGameButton);
        sound.soundsIcon = Add<Image>(Btn("SoundsOnOff", Content(pause.menuWindow), sound.ToggleSounds).gameObject);
        sound.musicIcon = Add<Image>(Btn("MusicOnOff", Content(pause.menuWindow), sound.ToggleMusic).gameObject);
        Txt("LeaveQuestion", Content(pause.leaveDungeonWindow), "Leave the dungeon? The floor's progress is lost.");
        // Order of steps: hide the confirmation, hide the pause window, then leave the dungeon, so
        // no window stays open over the menu.
        Btn("LeaveYes", Content(pause.leaveDungeonWindow), () => { pause.leaveDungeonWindow.Hide(0f); pause.Hide(); area.LeaveDungeon(); });

        // The game-over window's close button becomes a back-to-menu button. It hides the window
        // and leaves the dungeon after 0.25. Its content and close button are reused as the menu's
        // fields.
        gameOver.menuWindow = Window("GameOver", windows, () => { gameOver.Hide(); area.LeaveDungeonWithDelay(0.25f); }, true, "BackToMenu");
        gameOver.mainMenuButton = gameOver.menuWindow.closeButton;
        gameOver.contentRT = gameOver.menuWindow.content;
        Txt("GameOverTitle", gameOver.contentRT, "You died!");
        gameOver.adButton = Btn("ReviveByAd", gameOver.contentRT, gameOver.WatchAddAndRevive);
        gameOver.gemsReviveButton = Btn("ReviveForGems", gameOver.contentRT, gameOver.RevivePlayerForGems);
        Fill(gameOver, gameOver.contentRT);

        fight.reviveByArtefactWindow = Window("Reviving", windows);
        Txt("RevivingText", Content(fight.reviveByArtefactWindow), "The phoenix brings you back!");

        area.reviewDialog = Window("Review", windows);
        Txt("ReviewText", Content(area.reviewDialog), "Enjoying the game? Rate it and get 5,000 gold!");
        // Rate opens the store page and saves true; No thanks saves false. Both hide the dialog,
        // so it closes either way.
        Btn("Rate", Content(area.reviewDialog), () => { gm.OpenGooglePlay(); area.SaveReviewInfo(true); area.reviewDialog.Hide(0f); });
        Btn("NoThanks", Content(area.reviewDialog), () => { area.SaveReviewInfo(false); area.reviewDialog.Hide(0f); });

        lockedInfo.LocationInfoWindow = Window("LockedInfo", windows, lockedInfo.HideMessage);
        // Both close buttons, the window's own and OK, end in HideMessage: the first through the
        // close handler passed to Window, the second through its tap.
        lockedInfo.closeBut1 = lockedInfo.LocationInfoWindow.closeButton;
        lockedInfo.closeBut2 = Btn("OkLocked", Content(lockedInfo.LocationInfoWindow), lockedInfo.HideMessage);
        lockedInfo.windowRT = lockedInfo.LocationInfoWindow.content;
        Fill(lockedInfo, lockedInfo.windowRT);

        imp.watchAdWindow = Window("Imp", windows, imp.Hide);
        imp.mainText = Txt("ImpText", Content(imp.watchAdWindow), "");
        Btn("WatchAdImp", Content(imp.watchAdWindow), () => { shop.WatchAdInGame(); imp.Hide(); });

        cardOffer.specialOfferWindow = Window("CardOffer", windows, cardOffer.Hide);
        // Three cards inside the offer window, each linked back to the offer and named Card1 to
        // Card3.
        cardOffer.slots = Many(3, i => Card(cardOffer, i + 1, Content(cardOffer.specialOfferWindow)));
        cardOffer.rewardEffect = Make<ParticleController>("cardRewardPS", Content(cardOffer.specialOfferWindow));

        wizard.wizardWindow = Window("Wizard", windows);
        Fill(wizard, Content(wizard.wizardWindow));
        // The wizard window is made without a close handler, and its only wired button buys a
        // level.
        Wire(wizard.upgradeButton, "BuyLevel", wizard.LevelUp);
        well.wellWindow = Window("Well", windows, well.Hide);
        Txt("WellText", Content(well.wellWindow), "Drink from the well? It may heal you or hurt you.");
        well.yesButton = Btn("Drink", Content(well.wellWindow), well.DrinkFormTheWell);
        well.noButton = Btn("DontDrink", Content(well.wellWindow), well.Hide);
        portal.menuWindow = Window("Portal", windows, portal.Hide);
        Fill(portal, Content(portal.menuWindow));
        Btn("Teleport", Content(portal.menuWindow), portal.TeleportPlayer);
        Btn("StayHere", Content(portal.menuWindow), portal.Hide);

        localQuests.menuWindow = Window("QuestOffer", windows, localQuests.HideNewQuest);
        Fill(localQuests, Content(localQuests.menuWindow));
        // Accepting first takes the quest and then hides the offer. Reject only hides it.
        Wire(localQuests.acceptButton, "AcceptQuest", () => { localQuests.AcceptNewQuest(); localQuests.HideNewQuest(); });
        Wire(localQuests.rejectButton, "RejectQuest", localQuests.HideNewQuest);

        // the chest, dungeon's last floor or daily: one tap a step (gem, material, gold, close)
        treasures.chestPickingWindow = Window("Chest", windows);
        treasures.chestPickingWindow.closeButton.gameObject.SetActive(false);   // only the chest's own steps close it
        Transform chest = Content(treasures.chestPickingWindow);
        treasures.chestPickingEffect = Make<FadeScaleMove>("OpenChest", chest);
        // The opened chest is one object that carries its image, its button, its tap animation and
        // the FadeScaleMove.
        treasures.chestRT = RT(treasures.chestPickingEffect);
        treasures.chestPickingImage = Add<Image>(treasures.chestRT.gameObject);
        treasures.chestPickingButton = Add<Button>(treasures.chestRT.gameObject);
        treasures.chestPickingButton.onClick.AddListener(treasures.TapOpenedChest);
        treasures.chestTapAnim = Add<Animation>(treasures.chestRT.gameObject);
        treasures.allScreenButton = Btn("TapAnywhere", chest, treasures.TapOpenedChest);
        treasures.allScreenButton.gameObject.SetActive(false);   // the same step as OpenChest: one target is enough
        treasures.chestContent = Make<FadeScaleMove>("ChestReward", chest);
        treasures.rewardImage = Make<Image>("Reward", treasures.chestContent.transform);
        treasures.treasureAmount = Make<FadeMove>("RewardAmount", treasures.chestContent.transform);
        // The reward amount fades and moves for 1.5. Its text is on the same object.
        treasures.treasureAmount.duration = 1.5f;
        treasures.treasureAmountText = Add<Text>(treasures.treasureAmount.gameObject);
        treasures.gems = SceneData.gems;
        treasures.materials = SceneData.materials;
        treasures.goldTreasure = SceneData.gold;
        // The gold reward and the single-gold treasure are the same SceneData.gold object.
        treasures.goldSingle = SceneData.gold;
        treasures.dailyRewardTreasure = SceneData.dailyChest;
        // Only dungeonExitMenu is redirected, to the windows root, so it becomes a window of its
        // own and not part of the chest. Every other name returns null.
        Fill(treasures, chest, "", n => n == "dungeonExitMenu" ? windows : null);
        // Both objects come from Fill. The reward text is moved under the reward effect, which is
        // hidden here, so the text goes with it.
        treasures.equipmentRewardText.transform.SetParent(Hide(treasures.equipmentRewardEffect).transform);
        treasures.equipmentRewardText.name = "EquipmentReward";

        // the dungeon message slides in from the top and does not take taps
        MenuWindow messageWindow = Window("Message", windows, message.Hide, false);
        // The message window moves instead of using the default tween. It rests at y 300 and
        // leaves to y 700, so it slides 400 units in from above.
        messageWindow.tween = MenuWindow.TweenType.move;
        messageWindow.onScreenPos = new Vector2(0f, 300f);
        message.window = messageWindow;
        message.messageMoveScript = messageWindow.moveScript;
        // The move script gets the same on-screen position as the window, so both agree where the
        // message stops.
        message.messageMoveScript.onScreenPos = messageWindow.onScreenPos;
        message.messageMoveScript.offScreenPos = new Vector2(0f, 700f);
        message.messageText = Txt("Message", messageWindow.content, "");
        message.rewardText = Txt("MessageReward", messageWindow.content, "");
        Fill(message, messageWindow.content);

        // ---- title screen and the screen faders, on top of everything ----
        TitleScreen title = Make<TitleScreen>("TitleScreen", top);
        // The black fader is the title screen's first child, so the title image, text and start
        // button lie over it.
        Add<RawImage>(Obj("titleFader", title.transform)).color = Black;
        Img("TitleImage", title.transform, "titleScreen");
        Txt("TitleText", title.transform, "Tap to start");
        // The start button covers the title screen, and its tap hides it.
        Btn("Start", title.transform, title.HideTitleScreen);
        title.devilEffects = Many(2, i => Make<ParticleController>("devilPS", title.transform));
        gm.titleScreen = title;
        gm.gameFader = ScreenFader("GameFader", top);
        // The game fader and the all-screen fader are made last on the top root, so they cover
        // everything, the title included. The title and GameManager share the same all-screen
        // fader.
        gm.allScreenFader = ScreenFader("ScreenFader", top);
        title.allScreenFader = gm.allScreenFader;
        area.fader = gm.gameFader;

        // These Fill calls come after every hand-set field of those managers. Each gets the root
        // where its objects belong.
        Fill(area, dungeon);
        Fill(monsters, dungeon);
        Fill(links, managers);
        Fill(artefacts, dungeon);
        Fill(sound, managers);
        // The on sprites come from Fill(sound) just above, so these two lines must follow it.
        sound.soundsIcon.sprite = sound.soundsOnImage;   // Init only switches the icons to "off"
        sound.musicIcon.sprite = sound.musicOnImage;
        HideAtNextFrame();
    }

    // ---- prefabs and repeated parts ----

    /// <summary>A dungeon tile: its button image and tap trigger, the bones image, the lock and the monster spot.</summary>
    static GameObject TilePrefab(Transform parent)
    {
        GameObject go = Obj("Tile", parent);
        // The tile is 1 wide and 1 high, matching the tile width the scene's world units assume.
        RT(go).sizeDelta = new Vector2(1f, 1f);   // AreaManager spaces the tiles by this size
        Location tile = Add<Location>(go);
        tile.buttonImage = Add<Image>(go);
        tile.eventTrigger = Add<EventTrigger>(go);
        // A tile tap goes to LocationClicked, but the trigger starts disabled, so a new tile takes
        // no taps until its trigger is enabled.
        tile.eventTrigger.onClick.AddListener(tile.LocationClicked);
        tile.eventTrigger.enabled = false;
        tile.rt = RT(go);
        tile.locationFgrImage = Make<Image>("bones", go.transform);
        // The bones overlay and the lock start off. The lock is a child object and the bones are a
        // disabled image.
        tile.locationFgrImage.enabled = false;
        tile.lockImage = Img("lock", go.transform, "lock").gameObject;
        tile.lockImage.SetActive(false);
        tile.monsterLocation = Make<MonsterLocation>("monsterSpot", go.transform);
        // The monster spot keeps a link back to its own tile.
        tile.monsterLocation.location = tile;
        // SetAlphaThreshold works on the tile's button image, the same image the trigger's object
        // carries.
        Add<SetAlphaThreshold>(go).image = tile.buttonImage;
        return go;
    }

    /// <summary>A tile's overlay: the monster's strength and HP, its status line and the well or fountain image.</summary>
    static GameObject TileItemsPrefab(Transform parent)
    {
        GameObject go = Obj("TileItems", parent);
        LocationItems items = Add<LocationItems>(go);
        items.statsRoot = Obj("monsterStats", go.transform);
        items.monsterStatsAnim = Add<Animation>(items.statsRoot);
        items.monsterStrengthText = Txt("monsterSTR", items.statsRoot.transform, "", -0.3f, -0.4f);
        items.monsterHPText = Txt("monsterHP", items.statsRoot.transform, "", 0.3f, -0.4f);
        items.redText = Txt("monsterStatus", go.transform, "", 0f, 0.4f);
        items.SEImage = Make<Image>("encounter", go.transform);
        return go;
    }

    /// <summary>
    /// Builds the inventory slot template: a frame image and a detail button on the slot itself,
    /// and its other parts from Fill. The warning, stars and not-available sprites are set only
    /// after Fill, because those fields come from it.
    /// </summary>
    static GameObject SlotPrefab(Transform parent)
    {
        InventorySlot slot = Make<InventorySlot>("Slot", parent);
        // Every slot made from this template starts with index 1.
        slot.slotIndex = 1;
        slot.frameImage = Add<Image>(slot.gameObject);
        slot.detailButton = Add<Button>(slot.gameObject);
        slot.detailButton.onClick.AddListener(slot.ShowItemDetail);
        Fill(slot);
        Add<Image>(slot.warning).sprite = Spr("warning");
        slot.starsImage.sprite = Spr("stars");
        slot.notAvailableImage.sprite = Spr("notAvailable");
        slot.notAvailableImage.gameObject.SetActive(false);   // shown only for a locked artefact: no treasure slot lights it
        return slot.gameObject;
    }

    /// <summary>
    /// Builds one dungeon list entry. The image is on the entry itself, the title is 20 above the
    /// number, and Enter calls GoPlay. Both the template and the two locked entries use it.
    /// </summary>
    static DungeonsListItem DungeonItem(string name, Transform parent)
    {
        DungeonsListItem item = Make<DungeonsListItem>(name, parent);
        item.rt = RT(item);
        item.itemImage = Add<Image>(item.gameObject);
        item.titleText = Txt("DungeonTitle", item.transform, "", 0f, 20f);
        item.text = Txt("DungeonNumber", item.transform, "");
        item.button = Btn("Enter", item.transform, item.GoPlay);
        return item;
    }

    /// <summary>
    /// Builds one shop slot from plain values. The tap is a function of the slot, so a handler such
    /// as PurchaseConfirm(s) can get the slot being built. A null sprite leaves the item image
    /// without a sprite from this method.
    /// </summary>
    static ShopSlot ShopSlotAt(Transform parent, string name, string buy, int index, ShopItems item, Currency currency,
        int quantity, float price, bool bonus, string sprite, System.Func<ShopSlot, UnityEngine.Events.UnityAction> tap)
    {
        ShopSlot slot = Make<ShopSlot>(name, parent);
        slot.index = index;
        slot.itemToBuy = item;
        slot.currency = currency;
        slot.itemQuantity = quantity;
        slot.price = price;
        slot.addBonus = bonus;
        Fill(slot, null, name);
        if (sprite != null) slot.itemImage.sprite = Spr(sprite);
        // The buy button comes from Fill, so Wire must follow it, and tap is called with the
        // finished slot.
        Wire(slot.buyButton, buy, tap(slot));
        return slot;
    }

    static ArtefactSlot ArtefactSlotAt(int index, Transform parent)
    {
        // The slot x is -1.5 + (index - 1): index 1 gets -1.5 and index 3 gets 0.5, one unit
        // apart.
        ArtefactSlot slot = Make<ArtefactSlot>("Artefact" + index, parent, -1.5f + (index - 1), 0f);
        slot.index = index;
        slot.artefactImage = Add<Image>(slot.gameObject);
        slot.button = Add<Button>(slot.gameObject);
        slot.button.onClick.AddListener(slot.ArtefactClicked);
        Fill(slot, null, "Artefact" + index);
        // The lock object comes from Fill. Its image is added here with the locked-slot sprite.
        Add<Image>(slot.lockObject).sprite = Spr("slotLocked");
        return slot;
    }

    static QuestSlot Quest(Transform parent, int index, string description, params int[] levels)
    {
        // Quests go down 70 at a time from 300: quest 1 sits at 230 and quest 9 at -330.
        QuestSlot slot = Make<QuestSlot>("Quest" + index, parent, 0f, 300f - 70f * index);
        slot.index = index;
        slot.description = description;
        slot.levels = levels;
        Fill(slot, null, "Quest" + index);
        // The claim button is named Claim plus the index and calls ClaimQuest on its own slot.
        Wire(slot.claimButton, "Claim" + index, slot.ClaimQuest);
        return slot;
    }

    static SpecialOfferSlot Card(SpecialOffer offer, int index, Transform parent)
    {
        // Cards are 150 apart around the centre: card 1 at -150, card 2 at 0, card 3 at 150.
        SpecialOfferSlot card = Make<SpecialOfferSlot>("Card" + index, parent, -150f + 150f * (index - 1), 0f);
        // Each card keeps a link back to the offer that owns it.
        card.controlScript = offer;
        card.button = Add<Button>(card.gameObject);
        card.button.onClick.AddListener(card.FlipCard);
        card.cardImage = Add<Image>(card.gameObject);
        Fill(card, null, "Card" + index);
        card.backMark.sprite = Spr("cardMark");
        return card;
    }

    static Toggle Switch(string name, Transform parent, UnityEngine.Events.UnityAction changed)
    {
        Toggle toggle = Make<Toggle>(name, parent);
        // isOn is set before the listener is added, so this first value never calls the handler.
        // The lambda drops the new bool, so the handler is called on each change without being
        // told the state.
        toggle.isOn = true;
        toggle.onValueChanged.AddListener(on => changed());
        return toggle;
    }

    /// <summary>
    /// Every stat counter sits at y 0 on its parent, and only its x is given.
    /// </summary>
    static StatText Stat(string name, Transform parent, float x) { return Make<StatText>(name, parent, x, 0f); }

    static HitInfo Hit(string name, Transform parent)
    {
        // The wrapper takes the name plus "Info" and its fading text the plain name: "MonsterHit"
        // gives MonsterHitInfo holding MonsterHit.
        HitInfo hit = Make<HitInfo>(name + "Info", parent);
        hit.hitFadeMoveText.name = name;
        return hit;
    }

    /// <summary>A figure the dungeon shows on an encounter's tile (merchant, wizard, imp, quest giver).</summary>
    static GameObject Figure(string sprite, Transform parent)
    {
        // The figure is hidden when made, and its object and sprite share one name.
        GameObject go = Hide(Obj(sprite, parent));
        Add<SpriteRenderer>(go).sprite = Spr(sprite);
        return go;
    }

    /// <summary>Character c's rig: animator, gear art for the five equipment classes, the art package's renderers.</summary>
    static void Hero(Player player, int c, Transform parent)
    {
        // The character's name from SceneData is the prefix of every texture name: its first
        // helmet is the name plus "Helmet1".
        string name = SceneData.Characters[c];
        GameObject go = Obj(name, parent);
        player.playerCharacters[c] = go;
        player.playerAnimators[c] = Add<Animator>(go);
        EquipCharacter gear = player.equipCharacters[c] = Add<EquipCharacter>(go);
        // One texture per equipment class, numbered from 1 up to Globals.maxEquipClass, for each
        // of the four gear kinds.
        gear.helmets = Many(Globals.maxEquipClass, k => Tex(name + "Helmet" + (k + 1)));
        gear.shields = Many(Globals.maxEquipClass, k => Tex(name + "Shield" + (k + 1)));
        gear.armors = Many(Globals.maxEquipClass, k => Tex(name + "Armor" + (k + 1)));
        gear.weapons = Many(Globals.maxEquipClass, k => Tex(name + "Weapon" + (k + 1)));
        gear.unlockCurrency = Currency.gold;
        // The unlock price in gold grows with the character's index: character 0 costs 0 and
        // character 2 costs 2000.
        gear.unlockAmount = 1000 * c;
        // The Character component is run through Fill. Its body and armor renderer lists are then
        // set to one new renderer each, made as children of the character.
        Character rig = Fill(Add<Character>(go));
        rig.BodyRenderers = new System.Collections.Generic.List<SpriteRenderer> { Make<SpriteRenderer>("Body", go.transform) };
        rig.ArmorRenderers = new System.Collections.Generic.List<SpriteRenderer> { Make<SpriteRenderer>("Armor", go.transform) };
        // The gear component keeps the same Character rig as its dummy.
        gear.dummy = rig;
    }
}
