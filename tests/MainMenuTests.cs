/*
 * Tests that drive the main menu as a player would. Each test starts a fresh, seeded world through
 * Play.ToMenu, taps named targets, reads visible texts, and checks Globals.playerStats and
 * PlayerPrefs. Tests of kept progress write to a temporary prefs file, start twice with that same
 * path, and delete the file in finally. Globals and the engine state are static, so the assembly
 * runs tests one at a time and each test resets what it changes outside playerStats.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's own jobs: daily chest, quests, options, cloud save, links and Escape, the Easter offer, progress kept.</summary>
public class MainMenuTests
{
    /// <summary>
    /// Looked up again on every call, so after a new start the check sees that scene's music
    /// source.
    /// </summary>
    static AudioSource Music() { return GameObject.FindGameObjectWithTag("MusicAudioSource").GetComponent<AudioSource>(); }

    /// <summary>
    /// Only tappable targets are searched, so the options or pause panel holding the toggle must be
    /// open. Single fails if the name is missing or appears twice.
    /// </summary>
    static bool IsOn(string toggle) { return Host.Targets().OfType<Toggle>().Single(t => t.name == toggle).isOn; }

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so each test gets its own file name. The
    /// file is not created here; callers delete it in finally.
    /// </summary>
    static string TempPrefs() { return Path.Combine(Path.GetTempPath(), "mainmenu-" + Guid.NewGuid().ToString("N") + ".txt"); }

    // Job 14
    [Fact]
    public void DailyChestPaysOnceThenLocksForFourHours()
    {
        Play.ToMenu(3);
        int gold = Globals.playerStats.gold;
        Assert.True(Play.CanTap("DailyChest"));
        // A fresh world has no saved chest time, so the chest starts unlocked.
        Assert.Equal("", PlayerPrefs.GetString("LastTreasureGeneration"));

        Play.OpenDailyChest();

        int paid = Globals.playerStats.gold - gold;
        // Unity's integer Range excludes its maximum, so the base is 30..69 and the factor is 2 or
        // 3. That bounds the pay between 43*2=86 and 82*3=246.
        Assert.InRange(paid, (30 + 13) * 2, (69 + 13) * 3);   // dungeon 1, daily: (Range(30, 70) + 13) * Range(2, 4)
        Assert.Equal(Globals.playerStats.gold.ToString(), Play.Text("Gold"));
        Assert.True(Globals.playerStats.totalRecourcesCollected > 0);   // a gem and/or a material
        // The pref holds DateTime.ToBinary as a decimal string, so parsing it back gives the local
        // time of the opening.
        DateTime saved = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("LastTreasureGeneration")));
        Assert.InRange(DateTime.Now - saved, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        // The timer reads as h:mm:ss, so it parses as a TimeSpan just under four hours.
        Assert.InRange(TimeSpan.Parse(Play.Text("DailyChestTimer")), new TimeSpan(3, 59, 0), new TimeSpan(4, 0, 0));

        // Host.Tap returns false rather than failing when the target is not tappable, so a refused
        // tap can be asserted.
        Assert.False(Host.Tap("DailyChest"));
        Play.Wait(3f);
        // After three seconds the gold is unchanged: no second payment arrived late.
        Assert.Equal(gold + paid, (int)Globals.playerStats.gold);
        Assert.False(Play.CanTap("OpenChest"));
    }

    [Fact]
    public void ChestRewardsFollowTheDailyMultiplier()
    {
        Play.ToMenu();
        TreasureManager tm = TreasureManager.instance;
        tm.dailyReward = true;
        Globals.actualDungeon = 0;
        // Without the daily flag, finishedDungeon would not raise these bounds.
        Globals.playerStats.finishedDungeon = 2;   // a daily chest pays as dungeon 3 not yet reached
        // Rewards are random, so 200 draws are checked against the bounds.
        for (int i = 0; i < 200; i++)
        {
            Assert.InRange(Calculations.GoldFromChest(tm.goldTreasure), 90 + 13, 209 + 13);
            Assert.InRange(Calculations.MaterialFromChest(null), 3, 5);
            int gems = Calculations.GemsFromChest(null);
            // A gem count is either 5 to 9 or a multiple of 5 up to 45.
            Assert.True(gems >= 5 && gems <= 9 || gems % 5 == 0 && gems <= 45, "gems " + gems);
        }
        Globals.playerStats.doubleGold = true;
        int doubled = Calculations.GoldFromChest(tm.goldTreasure);
        // Doubling the single range 103..222 gives an even number in 206..444.
        Assert.True(doubled % 2 == 0 && doubled >= 206 && doubled <= 444, "doubled " + doubled);

        tm.dailyReward = false;   // a dungeon chest of a finished dungeon: no multiplier
        Globals.playerStats.doubleGold = false;
        Globals.actualDungeon = 1;
        // With actualDungeon 1 and no daily flag, gold is 16..19.
        Assert.InRange(Calculations.GoldFromChest(tm.goldTreasure), 3 + 13, 6 + 13);
        Assert.Equal(1, Calculations.MaterialFromChest(null));
        // Play.Start resets playerStats but not actualDungeon, so the next test would inherit a
        // changed value.
        Globals.actualDungeon = 0;
    }

    [Fact]
    public void DailyChestUnlocksFourHoursAfterTheLastOne()
    {
        string path = TempPrefs();
        try
        {
            // 239 and 241 minutes fall on either side of the 240-minute lock.
            foreach (int minutesAgo in new[] { 239, 241 })
            {
                // Writes the same key-tab-value line format that Play.Saved produces from
                // "key=value".
                File.WriteAllText(path, "LastTreasureGeneration\t" + DateTime.Now.AddMinutes(-minutesAgo).ToBinary() + "\n");
                Play.ToMenu(1, path);
                bool locked = minutesAgo < 240;
                Assert.Equal(!locked, Play.CanTap("DailyChest"));
                Assert.Equal(locked, DailyReward.instance.counterText.enabled);
                // With less than a minute left, the hours and minutes read 0:00.
                if (locked) Assert.StartsWith("0:00:", Play.Text("DailyChestTimer"));
            }
        }
        finally { File.Delete(path); }
    }

    // Job 15
    [Fact]
    public void QuestsShowTheStatisticsAndPayAReachedLevelOnce()
    {
        Play.ToMenu();
        Globals.playerStats.totalMonstersKilled = 12;   // kills of earlier fights
        int gold = Globals.playerStats.gold;
        Play.Tap("Quests");
        Assert.Equal("Kill 10 monsters", Play.Text("Quest1DescriptionText"));
        // The 12 kills already exceed the first level's 10, so Claim1 is tappable and Claim2 is
        // not.
        Assert.Equal("12 / 10", Play.Text("Quest1ActualStatus"));
        Assert.Equal("100", Play.Text("Quest1RewardText"));
        Assert.Equal("0 / 50", Play.Text("Quest2ActualStatus"));
        Assert.False(Play.CanTap("Claim2"));

        Play.Tap("Claim1");
        Assert.Equal(gold + 100, (int)Globals.playerStats.gold);
        // The pref counts claimed levels. After one claim, the target moves to 50 while the kill
        // count stays 12.
        Assert.Equal(1, PlayerPrefs.GetInt("QuestMonstersKilled"));
        Assert.Equal("Kill 50 monsters", Play.Text("Quest1DescriptionText"));
        Assert.Equal("12 / 50", Play.Text("Quest1ActualStatus"));
        Assert.False(Play.CanTap("Claim1"));
        Play.Tap("CloseQuests");
        // The gold label updates only on screen, after the quests panel closes.
        Assert.Equal((gold + 100).ToString(), Play.Text("Gold"));
    }

    [Fact]
    public void QuestLevelsPayByLevelEndInCompletedAndRaiseTheWarning()
    {
        Play.ToMenu();
        Assert.False(ObjectLinks.instance.questsWarning.activeInHierarchy);
        // Quest level 5 is past the last level, so quest 1 shows "Completed." and cannot be
        // claimed.
        Globals.playerStats.questMonstersKilled = 5;   // past the fifth level
        Globals.playerStats.totalMonstersKilled = 2000;
        Globals.playerStats.questHPHealed = 3;
        Globals.playerStats.totalHPHealed = 20000;
        Assert.True(QuestsManager.instance.ExistsClaimableQuest());
        int gold = Globals.playerStats.gold;
        Play.Tap("Quests");
        Assert.Equal("Completed.", Play.Text("Quest1DescriptionText"));
        // Play.Start sets the invariant culture, so thousands use a comma.
        Assert.Equal("2,000", Play.Text("Quest1ActualStatus"));
        Assert.False(Play.CanTap("Claim1"));
        Play.Tap("Claim2");   // level 3 of 0-4 pays goldRewards[3]
        Assert.Equal(gold + 1000, (int)Globals.playerStats.gold);
        Play.Tap("Claim2");   // 20,000 reaches level 4 too
        // The second claim adds 2,500, for 3,500 in total. One tap pays one level even when the
        // statistic has reached several.
        Assert.Equal(gold + 3500, (int)Globals.playerStats.gold);
        Assert.Equal("20,000", Play.Text("Quest2ActualStatus"));
        Assert.Equal("Completed.", Play.Text("Quest2DescriptionText"));
        Assert.False(QuestsManager.instance.q_HPHealed.ClaimableQuest(5, 1000000));
        Play.Tap("CloseQuests");   // the 3,500 gold claimed reach "Collect 500 gold": the warning shows
        Assert.True(ObjectLinks.instance.questsWarning.activeInHierarchy);
    }

    // Job 16
    [Fact]
    public void OptionsSwitchSoundsAndMusicAndKeepThem()
    {
        string path = TempPrefs();
        try
        {
            // The file does not exist yet, so the first run starts without saved settings.
            Play.ToMenu(1, path);
            Assert.True(Music().isPlaying);
            Play.Tap("Options");
            Play.Tap("Music");
            Assert.False(Globals.playerStats.music);
            Assert.False(Music().isPlaying);
            Play.Tap("Sounds");
            Assert.False(Globals.playerStats.sounds);

            // The same path makes the second run read the switches the first run stored.
            Play.ToMenu(2, path);
            Assert.False(Globals.playerStats.sounds);
            Assert.False(Globals.playerStats.music);
            Assert.False(Music().isPlaying);
            Play.Tap("Options");
            Assert.False(IsOn("Sounds"));
            Assert.False(IsOn("Music"));
            Play.Tap("Music");
            Assert.True(Globals.playerStats.music);
            Assert.True(Music().isPlaying);
            Assert.Equal(1, PlayerPrefs.GetInt("Music"));
            // Music was turned back on and sounds were not, so the prefs hold 1 and 0.
            Assert.Equal(0, PlayerPrefs.GetInt("Sounds"));

            // a quick player turns the music off before its first 3-second check has looked for the music source
            Play.Start(3, null, 0f);
            while (GameManager.instance == null || !GameManager.instance.enabled) Engine.Step();   // the loading screen is gone
            // Each target is tapped on the first step it appears, without settling time, with up
            // to 600 steps each.
            foreach (string target in new[] { "Start", "Options", "Music" })
                for (int i = 0; i < 600; i++) { Engine.Step(); if (Host.Tap(target)) break; }
            Assert.False(Globals.playerStats.music);
            Assert.Equal(0, PlayerPrefs.GetInt("Music"));
            // Five seconds later the music is still off, so the check that runs afterwards does
            // not restart it.
            Play.Wait(5f);
            Assert.False(Music().isPlaying);
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void PauseMenuSoundSwitchesAgreeWithTheOptions()
    {
        Play.ToMenu();
        Play.Tap("Play");
        Play.Tap("Enter");
        Play.Tap("Pause");
        Play.Tap("MusicOnOff");
        Play.Tap("SoundsOnOff");
        Assert.False(Globals.playerStats.music);
        Assert.False(Globals.playerStats.sounds);
        Assert.False(Music().isPlaying);
        Assert.Equal("musicOffImage", SoundManager.instance.musicIcon.sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Play.Tap("Leave");
        Play.Tap("LeaveYes");
        Play.Wait(3f);
        // Opening the options must not flip the toggles back to their own state.
        Play.Tap("Options");   // shows the switches as they are, without flipping them back
        Assert.False(IsOn("Music"));
        Assert.False(IsOn("Sounds"));
        Assert.False(Globals.playerStats.music);
        Play.Tap("Sounds");
        Assert.True(Globals.playerStats.sounds);
        Assert.Equal("soundsOnImage", SoundManager.instance.soundsIcon.sprite.name);
    }

    // Job 17
    [Fact]
    public void CloudBackupRestoresGoldAndArtefactsAfterARestartAndAtTheNextStart()
    {
        // The file name is fixed, so a leftover file from an earlier run is overwritten here.
        string prefs = Play.Saved("job17", "Artefacts=001", "Gold=1000");
        try
        {
            Play.ToMenu(1, prefs);
            Play.Tap("Options");
            Play.Tap("CloudSave");
            Assert.True(Play.CanTap("Backup") && Play.CanTap("Restore"));

            // nothing backed up yet (no other test backs up): the save opened is empty, and restoring it fails
            Play.Tap("Restore");
            Play.Tap("Confirm");
            Assert.Equal("Loading backup data failed.", Play.Text("CloudStatus"));
            // The failed restore leaves the gold at the 1000 from the file.
            Assert.Equal(1000, (int)Globals.playerStats.gold);
            Play.Tap("CloseCloud");
            Play.Tap("CloudSave");
            Play.Tap("Backup");
            Play.Tap("Confirm");
            Assert.Equal("Backup was successful.", Play.Text("CloudStatus"));
            // The gold at backup time is the value every later restore must bring back.
            int backedUp = Globals.playerStats.gold;
            Play.Tap("CloseCloud");
            Play.Tap("CloseOptions");

            // after the backup the Fireball is upgraded for gold
            Play.Tap("Inventory");
            Play.Tap("TabArtefacts");
            Play.Tap("Slot(Clone)");
            Play.Tap("UpgradeArtefact");
            // The upgrade raises the first artefact's saved level from 001 to 002 and spends gold.
            Assert.StartsWith("002", Play.Pref("Artefacts"));
            Assert.NotEqual(backedUp, (int)Globals.playerStats.gold);
            Play.Tap("CloseArtefactDetail");
            Play.Tap("CloseInventory");

            Play.Tap("Options");
            Play.Tap("CloudSave");
            Play.Tap("Restore");
            Play.Tap("Confirm");
            Assert.Equal("Loading backup successful.", Play.Text("CloudStatus"));
            Assert.Equal(backedUp, (int)Globals.playerStats.gold);
            // The restored gold is also written to the obscured prefs the game stores gold in.
            Assert.Equal(backedUp, CodeStage.AntiCheat.Storage.ObscuredPrefs.GetInt("Gold", 0));
            Play.Tap("RestartGame");
            Play.Wait(8f);
            Play.Tap("Start");
            Assert.Equal(Helpers.NumberToString(backedUp), Play.Text("Gold"));
            // After the restart the artefact is back at the backed-up level 1.
            Assert.Equal(1, EquipmentManager.instance.artefacts[0].level);

            // the game quits; the next start loads the restored gold and artefact level from the file
            Engine.PressKey(KeyCode.Escape);
            Play.Wait(0.1f);
            Assert.True(Engine.quit);
            // Starting again with the same file shows that the restore reached the file, not only
            // memory.
            Play.ToMenu(1, prefs);
            Assert.Equal(Helpers.NumberToString(backedUp), Play.Text("Gold"));
            Assert.Equal(1, EquipmentManager.instance.artefacts[0].level);
        }
        finally { File.Delete(prefs); }
    }

    // Job 19
    [Fact]
    public void LinksOpenTheirAddressesAndEscapeQuits()
    {
        Play.ToMenu();
        Play.Tap("Options");
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        // Link taps print their address to the console, so output is captured and restored in
        // finally, even when a tap fails.
        Console.SetOut(printed);
        try { foreach (string link in new[] { "SocialPage", "NewsPage", "MoreGames" }) Play.Tap(link); }
        finally { Console.SetOut(console); }
        string[] opened = printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(3, opened.Length);
        // All three links open different addresses.
        Assert.Equal(opened, opened.Distinct());
        Assert.All(opened, line => Assert.StartsWith("OpenURL https://", line));

        Play.Tap("CloseOptions");
        // Closing the options alone does not quit; only Escape in the menu does.
        Assert.False(Engine.quit);
        Engine.PressKey(KeyCode.Escape);
        Play.Wait(0.1f);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EscapeDoesNotQuitInADungeon()
    {
        Play.ToMenu();
        Play.Tap("Play");
        Play.Tap("Enter");
        Engine.PressKey(KeyCode.Escape);
        Play.Wait(0.1f);
        // Inside a dungeon, the same Escape press leaves the game running.
        Assert.False(Engine.quit);
    }

    // Job 20
    [Fact]
    public void EasterOfferStaysHiddenAfterItsEndDate()
    {
        Play.ToMenu();
        // The offer was never bought, so only its end date can be hiding it.
        Assert.Equal(0, PlayerPrefs.GetInt("LimitedOfferEaster2018"));   // never bought: only the date hides it
        Assert.False(LimitedShopOffer.instance.limitedOffer.gameObject.activeInHierarchy);
        Assert.False(Play.CanTap("EasterOffer"));
        Play.Tap("Shop");
        // A tappable material button proves the shop is open, so the missing offer slot is not due
        // to a closed panel.
        Assert.True(Play.CanTap("BuyMaterial1"));
        Assert.False(Play.CanTap("EasterOfferShop"));
        Assert.False(LimitedShopOffer.instance.limitedOfferShopSlot.activeInHierarchy);
    }

    // Job 21
    [Fact]
    public void ProgressSavedInOneRunIsLoadedAtTheNext()
    {
        string path = TempPrefs();
        try
        {
            Play.ToMenu(1, path);
            Play.OpenDailyChest();
            // Level 1 becomes 2, which the second run must show.
            Player.instance.IncreaseLevel(true);   // as the wizard sells it
            Play.Tap("Options");
            Play.Tap("Sounds");
            Play.Tap("CloseOptions");
            int gold = Globals.playerStats.gold, collected = Globals.playerStats.totalGoldCollected;
            // Material types and quantities are joined into one array, so a single comparison
            // checks both.
            int[] materials = Globals.playerStats.shopMaterialsTypes.Concat(Globals.playerStats.shopMaterialsQuantities).ToArray();
            int sale = Globals.playerStats.shopSlotInSale;
            Play.Tap("Shop");
            string material1 = Play.Text("Material1QuantityText");

            Play.ToMenu(2, path);
            Assert.Equal(gold.ToString(), Play.Text("Gold"));
            Assert.Equal("2", Play.Text("Level"));
            Assert.Equal(collected, Globals.playerStats.totalGoldCollected);
            Assert.False(Globals.playerStats.sounds);
            // The chest opened in the first run is still within four hours, so it stays locked.
            Assert.False(Play.CanTap("DailyChest"));
            Assert.Equal(materials, Globals.playerStats.shopMaterialsTypes.Concat(Globals.playerStats.shopMaterialsQuantities));
            Assert.Equal(sale, Globals.playerStats.shopSlotInSale);
            Play.Tap("Shop");
            // The shop text must match what the first run showed after opening the shop.
            Assert.Equal(material1, Play.Text("Material1QuantityText"));
        }
        finally { File.Delete(path); }
    }
}
