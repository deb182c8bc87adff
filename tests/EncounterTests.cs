using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9-11: the dungeon's encounters, the watch-ad imp and the artefacts, played from the start.</summary>
public class EncounterTests
{
    // ---- helpers (the shared ones are in Play): put things on tiles of the built floor through the game's own calls ----

    /// <summary>An encounter of that type on a free tile, drawn by the game from the area's table cut down to that type.</summary>
    static Location PlaceEncounter(SpecialEncounterType type)
    {
        Globals.actualMenuArea.area.specialEncounterInArea = new[] { new Area.SpecialEncountersInArea {
            specialEncounter = SceneData.encounters.First(e => e.type == type), minDungNo = 1 } };
        Location tile = Play.FreeTile();
        tile.contains = Location.Contains.specialEncounter;
        tile.CreateSpecialEncounter();
        return tile;
    }

    /// <summary>An encounter of that type placed on a free tile, revealed, then tapped again to meet it.</summary>
    static Location Meet(SpecialEncounterType type)
    {
        Location tile = PlaceEncounter(type);
        Play.TapTile(tile);   // reveal
        Play.TapTile(tile);   // meet: its window opens
        return tile;
    }

    /// <summary>Fights: taps the monster in sight, or places and reveals a new one when it is gone, until done.</summary>
    static void FightUntil(System.Func<bool> done)
    {
        Location tile = null;
        for (int i = 0; i < 30 && !done(); i++)
        {
            if (tile == null || tile.contains != Location.Contains.monster) { tile = Play.PlaceMonster(); Play.TapTile(tile); }
            Play.TapTile(tile);
        }
        Assert.True(done());
    }

    /// <summary>The dungeon message shown last (it slides away after two seconds).</summary>
    static string LastMessage() { return ObjectLinks.instance.dungeonMessage.messageText.text; }

    /// <summary>Starts the game again on the prefs file saved so far, as a player reopening it, then drops the file.</summary>
    static void Restart(string path)
    {
        Play.Start(1, path);
        System.IO.File.Delete(path);
    }
    // ---- job 9: encounters ----

    [Fact]
    public void Job9_CardOffer_FlipOneCardForItsReward_ClosingWithoutAPickKeepsTheMerchant()
    {
        Play.Enter();
        Location tile = Meet(SpecialEncounterType.specialOffer);   // the merchant: three face-down cards
        Assert.True(Play.CanTap("Card1") && Play.CanTap("Card2") && Play.CanTap("Card3"));
        SpecialOfferSlot[] cards = AreaManager.instance.specialOffer.slots;
        Assert.All(cards, c => Assert.True(c.cardImage.sprite.name == "cardBack" && !c.amountText.enabled));
        Play.Tap("CloseCardOffer");
        Assert.True(Play.Tappable(tile));                // no card taken: the merchant waits

        Play.TapTile(tile);
        int before = Balance(cards[0].treasure);
        Play.Tap("Card1");
        Assert.Equal(before + cards[0].amount, Balance(cards[0].treasure));
        Assert.Equal(cards[0].amount.ToString("n0"), Play.Text("Card1AmountText"));   // face up
        Assert.False(Play.CanTap("Card2") || Play.CanTap("Card3"));   // the others are greyed
        Assert.Equal(Color.gray, cards[1].bgrImage.color);
        Play.Tap("CloseCardOffer");
        Assert.False(Play.Tappable(tile));               // one card per merchant
    }

    [Fact]
    public void Job9_Wizard_SellsOneLevelForGems_OnlyWhenThePlayerHasEnough()
    {
        string prefs = System.IO.Path.GetTempFileName();
        Play.Enter(1, prefs);
        Location tile = Meet(SpecialEncounterType.wizard);
        Assert.Equal("2", Play.Text("priceText"));       // level 1: 100 gold / 50 a gem * 0.55, rounded, + 1
        Assert.False(Play.CanTap("BuyLevel"));           // no gems yet
        Play.Tap("CloseWizard");

        RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, 5);
        Play.TapTile(tile);
        Assert.Equal("You have\n5 gems.", Play.Text("gemsText"));
        Play.Tap("BuyLevel");
        Assert.Equal(2, (int)Globals.playerStats.level[0]);
        Assert.Equal(3, Globals.playerStats.gems[0]);
        Assert.False(Play.Tappable(tile));
        Restart(prefs);                                   // both were saved
        Assert.Equal(2, (int)Globals.playerStats.level[0]);
        Assert.Equal(3, Globals.playerStats.gems[0]);
    }

    [Fact]
    public void Job9_Well_DrinkingHealsOrHurts()
    {
        Play.Enter();
        Location tile = Meet(SpecialEncounterType.well);
        int hp = Player.instance.HP;
        Play.Tap("Drink");
        int change = Player.instance.HP - hp;            // of the Knight's 45 HP: heal 5 to 9, or hurt 2 to 4
        Assert.True((change >= 5 && change <= 9) || (change >= -4 && change <= -2), "HP change " + change);
        Assert.False(Play.Tappable(tile));
    }

    [Fact]
    public void Job9_Fountain_InvincibleForThreeBlows()
    {
        Play.Enter();
        Location tile = Meet(SpecialEncounterType.fountain);
        Assert.Equal("invincible 3x", Play.Text("Invincible"));
        Assert.Equal("Fruit of the tree of invulnerability", LastMessage());
        Assert.False(Play.Tappable(tile));

        int hp = Player.instance.HP;
        FightUntil(() => Player.instance.invincibleFor < 3);
        Assert.Equal("invincible 2x", Play.Text("Invincible"));
        Assert.Equal(hp, Player.instance.HP);             // the blow was blocked
    }

    [Fact]
    public void Job9_Teleports_TwoFloorsDownOrToTheBottom_NeverPastTheLastFloor()
    {
        Play.Enter();
        Location tile = Meet(SpecialEncounterType.teleport2floors);
        Assert.Equal("A portal two floors down. Step in?", Play.Text("teleportText"));
        Play.Tap("Teleport");
        Assert.Equal(3, Globals.actualDungeonFloor);

        tile = Meet(SpecialEncounterType.teleportToBottom);
        Play.Tap("Teleport");
        Assert.Equal(Globals.floorsInDungeon, Globals.actualDungeonFloor);

        // the bottom floor draws no portal: a tile meant for one stays empty
        Assert.Equal(Location.Contains.nothing, PlaceEncounter(SpecialEncounterType.teleport2floors).contains);
        Assert.Equal(Location.Contains.nothing, PlaceEncounter(SpecialEncounterType.teleportToBottom).contains);
    }

    [Fact]
    public void Job9_QuestGiver_AcceptCountKillsOrPickupsThenTheRewardFreesTheSlot()
    {
        Play.Enter();
        Location tile = Meet(SpecialEncounterType.quest);
        Assert.Equal("New quest", Play.Text("titleText"));
        string reward = Play.Text("rewardText");
        Play.Tap("AcceptQuest");
        LocalQuestInGame slot = LocalQuestManager.instance.localQuestsInGame[0];
        LocalQuest quest = slot.localQuest;
        Assert.True(quest.active);
        Assert.InRange((quest.expires - System.DateTime.Now).TotalMinutes, 59, 60);
        Assert.Equal(reward, quest.rewardAmount.ToString("n0"));
        Assert.Equal("0/" + quest.amount, Play.Text("LocalQuest1Progress"));
        Assert.False(Play.Tappable(tile));

        // one kill of that monster, or one pickup of that treasure, played on the floor
        bool kill = quest.type == LocalQuestType.kill;
        Treasure wanted = kill ? null : LocalQuestManager.instance.treasuresForLocalQuests[quest.treasureToCollectIndex];
        if (kill)
        {
            foreach (Monster m in MonstersManager.instance.monsterPrefabs) if (m.monsterIndex != quest.monsterToKillIndex) m.minDungeon = 99;
            FightUntil(() => quest.completed == 1);
        }
        else
        {
            Area.TreasuresInArea[] only = { new Area.TreasuresInArea { treasure = wanted, weight = 100 } };
            Area area = Globals.actualMenuArea.area;
            area.goldHealthStrengthInArea = area.gemsInArea = area.materialsInArea = only;
            Location loot = Play.FreeTile();
            loot.contains = Location.Contains.treasure;
            loot.CreateTreasure(false, false, false);
            Play.TapTile(loot);
            Play.TapTile(loot);
        }
        Assert.Equal("1/" + quest.amount, Play.Text("LocalQuest1Progress"));
        Assert.Equal(1, LoadSave.LoadLocalQuest(1).completed);

        // the rest in one go, as the game counts them
        int gold = Globals.playerStats.gold;
        LocalQuestManager.instance.EvaluateQuests(kill ? quest.monsterToKillIndex : -1, wanted, quest.amount - 1);
        Play.Wait(1f);
        Assert.Equal("Quest accomplished!", LastMessage());
        Assert.Equal(gold + quest.rewardAmount, (int)Globals.playerStats.gold);
        Assert.False(LoadSave.LoadLocalQuest(1).active);
        Assert.Same(slot, LocalQuestManager.instance.FindSlotForQuest());
    }

    // ---- job 10: the watch-ad imp ----

    [Fact]
    public void Job10_Imp_WatchingItsAdCreditsTheGoldOnce()
    {
        string prefs = System.IO.Path.GetTempFileName();
        Play.Enter(1, prefs);
        Location tile = Play.FreeTile();
        tile.contains = Location.Contains.watchAd;
        Play.TapTile(tile);
        Play.TapTile(tile);
        int offer = Calculations.WatchAdInGameGold();
        Assert.Contains("<color=#ff0>" + offer.ToString("n0") + "</color> gold", Play.Text("ImpText"));
        int gold = Globals.playerStats.gold;
        Play.Tap("WatchAdImp");
        Play.Wait(3f);
        Assert.Equal(gold + offer, (int)Globals.playerStats.gold);
        Assert.False(Play.Tappable(tile));
        Assert.Equal(1, PlayerPrefs.GetInt("WatchedAdInGame"));
        Restart(prefs);
        Assert.True(Globals.playerStats.watchedAdInGame);
    }

    // ---- job 11: artefacts ----

    [Fact]
    public void Job11_Artefacts_SlotsOpenWithLevels_TappedFireballHitsTheNextTappedMonster_ThenCoolsDown()
    {
        Play.Enter();
        ArtefactSlot[] slots = Player.instance.artefactSlots;
        Assert.All(slots, s => Assert.True(s.lockObject.activeSelf));   // level 1: all four locked
        Assert.False(Play.CanTap("Artefact1"));

        Player.instance.IncreaseLevel(true, 4);          // level 5 opens the first slot: the Knight's fireball
        Assert.False(slots[0].lockObject.activeSelf);
        Assert.True(slots[1].lockObject.activeSelf);
        Assert.Equal("Fireball", slots[0].artefactImage.sprite.name);
        Location monster = Play.PlaceMonster();
        Play.TapTile(monster);
        Play.Tap("Artefact1");
        Assert.Equal("Select target monster", LastMessage());
        Assert.Equal("8", Play.Text("Artefact1CoolDownText"));
        Assert.False(Play.CanTap("Artefact1"));
        Play.TapTile(monster);                            // 21 damage: more than a first-dungeon monster has
        Assert.NotEqual(Location.Contains.monster, monster.contains);

        for (int turn = 7; turn >= 1; turn--)             // each revealed tile is a turn
        {
            Play.TapTile(Play.FreeTile());
            Assert.Equal(turn.ToString(), Play.Text("Artefact1CoolDownText"));
        }
        Play.TapTile(Play.FreeTile());
        Assert.True(Play.CanTap("Artefact1"));

        Player.instance.IncreaseLevel(true, 25);          // level 30: slots 2 and 3, critical strike and healing
        Assert.Equal(new[] { false, false, false, true }, slots.Select(s => s.lockObject.activeSelf).ToArray());
        int hp = Player.instance.HP;
        Play.Tap("Artefact3");
        Assert.Equal(hp + 16, Player.instance.HP);        // healing: 15 + 1 a level
        Assert.Equal("10", Play.Text("Artefact3CoolDownText"));
    }

    // ---- the rules these jobs rest on ----

    [Fact]
    public void CardOffer_GemCardsGiveAreaPlusThreeOrFour_MaterialCardsAreaPlusTwoToFour_OthersTwiceATreasure()
    {
        Play.Enter();
        Location tile = PlaceEncounter(SpecialEncounterType.specialOffer);
        SpecialOffer offer = AreaManager.instance.specialOffer;
        for (int i = 0; i < 20; i++)
        {
            offer.Show(tile, null);
            foreach (SpecialOfferSlot card in offer.slots)
                if (card.treasure.treasureType == Treasure.TreasureType.gems) Assert.InRange(card.amount, 4, 5);   // area 1
                else if (card.treasure.treasureType == Treasure.TreasureType.material) Assert.InRange(card.amount, 3, 5);
                else Assert.True(card.amount % 2 == 0 && card.amount >= 2, card.treasure.treasureName + " " + card.amount);
        }
    }

    [Fact]
    public void Well_HealsTenToTwentyPercentButAtLeastFive_OrHurtsFourToEightPercent()
    {
        Play.Enter();
        Globals.playerStats.HP[0] = 30;                   // 10 % of it is under the floor of 5
        Location tile = PlaceEncounter(SpecialEncounterType.well);
        SpecialEncounterWell well = AreaManager.instance.specialEncounterWell;
        bool healed = false, hurt = false;
        for (int i = 0; i < 30; i++)
        {
            well.Show(tile);
            int hp = Player.instance.HP;
            well.DrinkFormTheWell();
            Play.Wait(1f);
            int change = Player.instance.HP - hp;
            if (change > 0) { healed = true; Assert.InRange(change, 5, 6); }
            else { hurt = true; Assert.InRange(change, -2, -1); }
        }
        Assert.True(healed && hurt);
    }

    [Fact]
    public void QuestGiver_RejectTakesNoSlot_OtherKillsDoNotCount_NoGiverWhenSlotsAreFull_AnExpiredQuestFreesItsSlot()
    {
        Play.Enter();
        Location tile = Meet(SpecialEncounterType.quest);
        Play.Tap("RejectQuest");
        Assert.All(LocalQuestManager.instance.localQuestsInGame, q => Assert.False(q.localQuest.active));
        Assert.False(Play.Tappable(tile));

        for (int n = 0; n < 2; n++)
        {
            tile = PlaceEncounter(SpecialEncounterType.quest);
            Play.TapTile(tile);
            Play.TapTile(tile);
            Play.Tap("AcceptQuest");
        }
        LocalQuestInGame slot = LocalQuestManager.instance.localQuestsInGame[0];
        LocalQuest quest = slot.localQuest;
        Assert.True(quest.active && LocalQuestManager.instance.localQuestsInGame[1].localQuest.active);
        LocalQuestManager.instance.EvaluateQuests(quest.monsterToKillIndex == 1 ? 2 : 1, SceneData.gold, 1);
        Assert.Equal(0, quest.completed);                 // another monster, or gold, is not what was asked
        Assert.Equal(Location.Contains.nothing, PlaceEncounter(SpecialEncounterType.quest).contains);   // no free slot

        quest.expires = System.DateTime.Now.AddSeconds(30);   // the hour has run out but for half a minute
        Play.Wait(1f);
        Assert.Equal("Quest expired.", LastMessage());
        Assert.False(LoadSave.LoadLocalQuest(1).active);
        Assert.Same(slot, LocalQuestManager.instance.FindSlotForQuest());
    }

    [Fact]
    public void ArtefactChanceAndStrength_GrowWithLevel_UpToTheirCaps_AndTheWizardsStaffAdds()
    {
        Play.Start();
        Artefact critical = ArtefactsManager.instance.FindArtefactByIndex(4);   // up to 10 + 50 %; strength 2 + 0.04 a level
        Globals.playerStats.artefacts[3] = 1;
        Assert.Equal(10f, Calculations.ArtefactProbability(critical));
        Globals.playerStats.artefacts[3] = 26;
        Assert.Equal(35f, Calculations.ArtefactProbability(critical), 3);        // the curve runs straight from 0 to 1
        Globals.playerStats.artefacts[3] = 60;
        Assert.Equal(10f + 50f * 49 / 50, Calculations.ArtefactProbability(critical), 3);
        Assert.Equal(2 + 2, Calculations.ArtefactStrength(critical));            // level counted up to 50

        Artefact shield = ArtefactsManager.instance.FindArtefactByIndex(17);     // the Wizard's, who holds the staff
        Globals.playerStats.artefacts[16] = 1;
        Globals.playerStats.equipmentLevels[16] = 3;                             // staff level 4: + 4 * 0.5
        Assert.Equal(2 + 2, Calculations.ArtefactStrength(shield));
    }

    /// <summary>
    /// Puts artefact n, owned, in the Knight's first slot and the fireball (tapped only) in the other three; a chance
    /// given replaces the one of its level.
    /// </summary>
    static Artefact Equip(int index, float chance = -1f)
    {
        Globals.playerStats.equippedArtefact1[0] = (byte)index;
        Globals.playerStats.equippedArtefact2[0] = Globals.playerStats.equippedArtefact3[0] = Globals.playerStats.equippedArtefact4[0] = 1;
        EquipmentManager.instance.EnableArtefact((byte)index);
        Artefact a = ArtefactsManager.instance.FindArtefactByIndex(index);
        a.Refresh();
        if (chance >= 0f) a.probability = chance;
        Player.instance.RefreshArtefactSlots();
        ArtefactsManager.instance.RefreshArtefactsStates();
        return a;
    }

    [Fact]
    public void PassivePowers_FireByTheirChance_AtTheirPointOfTheFight()
    {
        Play.Enter();
        Location near = Play.PlaceMonster();
        Play.TapTile(near);                               // a second monster in sight, for Thor's hammer
        Location tile = Play.PlaceMonster();
        ArtefactsManager am = ArtefactsManager.instance;
        Player p = Player.instance;
        System.Func<MonsterLocation, bool>[] powers = {
            m => { Globals.actualPlayersStrength = 4; am.CheckArtefactsBeforePlayersAttack(m); return Globals.actualPlayersStrength == 8; },
            m => { m.monsterStrength = 3; am.CheckArtefactsBeforePlayersAttack(m); return m.monsterStrength == 2; },
            m => { am.CheckArtefactsBeforePlayersAttack(m); return p.artefactShield == 3 && Play.Text("Shield") == "2"; },
            m => { int hp = near.monsterLocation.monsterHP; am.CheckArtefactsBeforePlayersAttack(m); Play.Wait(1f); return near.monsterLocation.monsterHP < hp; },
            m => { int hp = p.HP; am.CheckArtefactsAfterPlayersAttack(m); return p.HP == hp + 3; },
            m => { am.CheckArtefactsAfterPlayersAttack(m); return m.poisoned && m.redText.text == "poisoned"; },
            m => { am.CheckArtefactsAfterPlayersAttack(m); return m.stunnedFor == 4; },
            m => { p.attackBlocked = false; am.CheckArtefactsBeforePlayersBeingHit(m); return p.attackBlocked; },
            m => { int hp = m.monsterHP; am.CheckArtefactsAfterPlayersBeingHit(m); Play.Wait(1f); return m.monsterHP < hp; },
            m => { int hp = m.monsterHP; am.CheckArtefactsAfterPlayersBeingHit(m); Play.Wait(1f); return m.monsterHP < hp; },
            m => { int str = p.strength; am.CheckArtefactsAfterMonsterDies(m); Play.Wait(2f); return p.strength == 2 * str; },
        };
        // critical x2, strength drain 1, shield 2, Thor's hammer, heal 5 % of 60, poison, stun, block, reflect, double hit, Loki's spell
        int[] artefacts = { 4, 3, 17, 7, 15, 5, 8, 14, 9, 2, 19 };
        for (int i = 0; i < powers.Length; i++)
            foreach (float chance in new[] { 0f, 100f })
            {
                Equip(artefacts[i], chance);
                tile.contains = Location.Contains.monster;
                tile.monsterLocation.InitForGame(tile, true, false);   // a fresh monster each time
                am.addedStrengthToPlayer = 0;
                Assert.True(powers[i](tile.monsterLocation) == (chance > 0f), "artefact " + artefacts[i] + " at " + chance + " %");
            }
    }

    [Fact]
    public void MagicShield_KeepsItsBlowsBesideTheLastStand_AboveAQuarterOfHP()
    {
        Play.Enter();
        Equip(17, 100f);                                  // the magic shield on every blow of the player
        Globals.playerStats.equippedArtefact2[0] = 20;    // and the last stand, which gives no shield of its own here
        EquipmentManager.instance.EnableArtefact(20);
        FightUntil(() => Player.instance.artefactShield == 2);   // a blow taken on it; two are left
        Assert.Equal("2", Play.Text("Shield"));
    }

    [Fact]
    public void Reincarnation_RevivesOnceADungeonWithItsShareOfHP_TheNextDeathIsGameOver()
    {
        Play.Enter();
        Equip(13);                                        // the phoenix: 40 % of HP
        Player.instance.HP = 1;                           // one blow from death
        FightUntil(() => Player.instance.revivedByArtefact == 1);
        Assert.Equal(24, Player.instance.HP);             // 40 % of 45 + 15
        Player.instance.HP = 1;
        FightUntil(() => Play.CanTap("BackToMenu"));
        Assert.Equal(1, Player.instance.revivedByArtefact);
        Assert.True(Play.CanTap("BackToMenu"));
    }

    [Fact]
    public void TappedPowers_InstantDeathOnTheNextTappedMonster_DemoralizeMassAttackAndSeeingEyeAtOnce_AnotherTapDisarms()
    {
        Play.Enter();
        Location a = Play.PlaceMonster();
        Play.TapTile(a);
        Equip(1);                                         // a fireball armed, then a tap on another tile
        Play.Tap("Artefact1");
        int hpA = a.monsterLocation.monsterHP;
        Play.TapTile(Play.FreeTile());
        Assert.Null(ArtefactsManager.instance.artefactReadyToFire);
        Assert.Equal(hpA, a.monsterLocation.monsterHP);
        Location b = Play.PlaceMonster();
        Play.TapTile(b);
        Location hidden = Play.PlaceMonster();

        Equip(10);                                        // war cry: every monster in sight loses 2 strength
        int strA = a.monsterLocation.monsterStrength, strB = b.monsterLocation.monsterStrength;
        Play.Tap("Artefact1");
        Assert.Equal(System.Math.Max(1, strA - 2), a.monsterLocation.monsterStrength);
        Assert.Equal(System.Math.Max(1, strB - 2), b.monsterLocation.monsterStrength);

        Equip(12);                                        // seeing eye: the hidden monster's shadow, for 5 turns
        Assert.False(hidden.monsterLocation.monster.gameObject.activeSelf);
        Play.Tap("Artefact1");
        Assert.True(hidden.monsterLocation.monster.gameObject.activeSelf);
        Assert.False(hidden.monsterLocation.statsRoot.activeSelf);
        Assert.Equal(5, ArtefactsManager.instance.seeingEyeCountDown);

        Equip(16);                                        // whirlwind: 21 to every monster in sight
        Play.Tap("Artefact1");
        Assert.NotEqual(Location.Contains.monster, a.contains);
        Assert.NotEqual(Location.Contains.monster, b.contains);
        Assert.Equal(Location.Contains.monster, hidden.contains);

        Equip(6);                                         // death touch: the next tapped monster dies
        Play.TapTile(hidden);
        Play.Tap("Artefact1");
        Assert.Equal("Select target monster", LastMessage());
        Play.TapTile(hidden);
        Assert.NotEqual(Location.Contains.monster, hidden.contains);
    }

    static int Balance(Treasure t)
    {
        switch (t.treasureType)
        {
            case Treasure.TreasureType.gold: return Globals.playerStats.gold;
            case Treasure.TreasureType.health: return Player.instance.HP;
            case Treasure.TreasureType.strength: return Player.instance.strength;
            case Treasure.TreasureType.gems: return Globals.playerStats.gems[t.index - 1];
            default: return Globals.playerStats.materials[t.index - 1];
        }
    }
}
