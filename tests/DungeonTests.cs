/*
 * Plays the dungeon game from its start screen through a test harness: it taps named buttons and
 * grid tiles, lets simulated seconds pass, and checks tile states, on-screen texts and saved
 * preferences. The helpers find tiles by grid position and plant monsters, treasures and spells
 * through the game's own creation calls, so a test taps a known thing instead of searching a
 * random floor. PlayFloor instead plays a whole floor the way a player would. The later tests call
 * the calculation and manager methods directly, after setting the globals those methods read, such
 * as the dungeon number, the floor and the endless flag. Stats, globals and singletons are shared
 * static state, and every test begins with Play.Start or Play.Enter before touching them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 2-8 and 18 (enter a dungeon, explore, fight, treasure, key and stairs, the chest, spells, game over,
/// leaving), played from the start tap by tap; then the rules they rest on.</summary>
public class DungeonTests
{
    // ---- helpers (the shared ones are in Play): find tiles, put things on tiles through the game's calls ----

    static PlayerStats S { get { return Globals.playerStats; } }
    static Player P { get { return Player.instance; } }

    /// <summary>
    /// Single fails the test when no tile, or more than one, sits at that row and column, so asking
    /// for a spot off the grid is an error rather than a null.
    /// </summary>
    static Location At(int row, int column) { return Play.Tiles().Single(l => l.row == row && l.column == column); }

    /// <summary>
    /// Neighbours are the tiles at a row-plus-column distance of exactly 1, so diagonals (distance
    /// 2) are left out: for (2,1) they are (1,1), (3,1), (2,0) and (2,2), and there are fewer on
    /// the grid's edge.
    /// </summary>
    static Location[] Around(Location t)
    {
        return Play.Tiles().Where(l => System.Math.Abs(l.row - t.row) + System.Math.Abs(l.column - t.column) == 1).ToArray();
    }

    /// <summary>
    /// The start tile is the one marked first; Single fails if a floor has none or several.
    /// </summary>
    static Location StartTile() { return Play.Tiles().Single(l => l.contains == Location.Contains.first); }

    /// <summary>A revealed monster that kills with one blow and does not die.</summary>
    static Location Killer()
    {
        Location tile = Play.PlaceMonster();
        Play.TapTile(tile);
        // The values are raised only after the revealing tap, and 1000 is far above the player's
        // HP and strength here. So each returned blow takes the player to 0 HP while the monster
        // outlives every player blow, letting one Killer serve several deaths.
        tile.monsterLocation.monsterStrength = tile.monsterLocation.monsterHP = 1000;
        return tile;
    }

    static Location PlaceTreasure(Treasure treasure)
    {
        Location tile = Play.FreeTile();
        tile.contains = Location.Contains.treasure;
        tile.CreateTreasure(false, false, false);
        // The treasure is set after CreateTreasure, so the tap gives the requested treasure
        // whatever CreateTreasure stored on the tile.
        tile.treasure = treasure;
        return tile;
    }

    /// <summary>A spell of that power on a free tile, drawn by the game from the area's table cut down to it.</summary>
    static Location PlaceSpell(ArtefactPower power)
    {
        Area area = Globals.actualMenuArea.area;
        Area.SpellsInArea[] all = area.spellsInArea;
        // The area's spell table is narrowed to entries of the wanted power, so CreateSpell can
        // only draw that power.
        area.spellsInArea = all.Where(s => s.spell.spellPower == power).ToArray();
        Location tile = Play.FreeTile();
        tile.contains = Location.Contains.spell;
        tile.CreateSpell();
        // Restoring the full table keeps later placements, and the game's own floors, drawing from
        // every spell of the area.
        area.spellsInArea = all;
        return tile;
    }

    /// <summary>Reveals a placed spell, then taps it (messages stay up for 2 s, hit numbers for 0.3 s).</summary>
    static void Fire(ArtefactPower power, float wait)
    {
        Location tile = PlaceSpell(power);
        Play.TapTile(tile);
        // The second tap, after the wait, uses the revealed spell; the tile being empty afterwards
        // shows that it was used up.
        Play.TapTile(tile, wait);
        Assert.Equal(Location.Contains.nothing, tile.contains);
    }

    /// <summary>Taps a shown monster until the exchange that kills it (or the player) is over.</summary>
    static void FightToEnd(Location tile)
    {
        // At most 40 rounds, so a fight that cannot end does not hang the test. When the tile is
        // not tappable, as while a blow plays out, it waits 0.5 s and checks again; the worst case
        // is 40 × 1.5 = 60 simulated seconds.
        for (int i = 0; i < 40 && tile.contains == Location.Contains.monster && P.HP > 0; i++)
            if (Play.Tappable(tile)) Play.TapTile(tile, 1.5f); else Play.Wait(0.5f);
    }

    static void Die(Location killer)
    {
        // One returned blow from the 1000-strength killer is enough, and the 2 s wait lets the
        // death text appear.
        Play.TapTile(killer, 2f);
        Assert.Equal(0, P.HP);
        Assert.True(Showing("You died!"));
    }

    static void Leave()
    {
        Play.Tap("Pause");
        Play.Tap("Leave");
        Play.Tap("LeaveYes");
    }

    static DungeonsListItem[] ListItems()
    {
        // Items on inactive objects are skipped, so only the list now on screen counts; objects
        // without the component give null and are filtered out.
        return Engine.AllObjects.Select(o => o.GetComponent<DungeonsListItem>()).Where(d => d != null && d.gameObject.activeInHierarchy).ToArray();
    }

    static bool Showing(string text)
    {
        // The match is on a substring of any enabled Text on an active object, so a search for -21
        // would also be met by -210.
        return Engine.AllObjects.Any(o => o.activeInHierarchy && o.GetComponent<Text>() is Text t && t.enabled && t.text.Contains(text));
    }

    /// <summary>
    /// Plays the floor as a player does: reveals what can be revealed, taps the locked stairs or chest once it shows
    /// (returns the message then shown), fights the shown monsters (the key holder last), picks up the key.
    /// Ends when the stairs are open or the chest window is up.
    /// </summary>
    static string PlayFloor()
    {
        // Stays null until the locked stairs or chest has been tapped once; it is both the return
        // value and the guard against a second tap.
        string lockedMessage = null;
        // 400 steps bound the walk; a floor that never opens ends in Assert.Fail.
        for (int step = 0; step < 400; step++)
        {
            // Done once the key has opened the stairs, or once the chest window's OpenChest button
            // can be tapped.
            if (AreaManager.instance.stairsOrChestUnlocked || Play.CanTap("OpenChest")) return lockedMessage;
            Location[] open = Play.Tiles().Where(Play.Tappable).ToArray();
            Location stairs = open.FirstOrDefault(l => l.contains == Location.Contains.stairsOrChest);
            // An enabled tile is a reachable one not yet revealed; revealing comes before anything
            // else.
            Location next = open.FirstOrDefault(l => l.state == Location.State.enabled);
            // The locked stairs are tapped only when nothing is left to reveal, and only once;
            // continue rescans the grid after the message appears.
            if (next == null && stairs != null && lockedMessage == null)
            {
                Play.TapTile(stairs, 0.5f);
                lockedMessage = Play.Text("Message");
                continue;
            }
            // With nothing to reveal, monsters are fought next. The ordering key is 0 for the
            // others and 1 for the key holder, so the key holder comes last. The dropped key is
            // picked up after that.
            next = next ?? open.Where(l => l.contains == Location.Contains.monster).OrderBy(l => l.monsterLocation.holdsKey ? 1 : 0).FirstOrDefault()
                        ?? open.FirstOrDefault(l => l.contains == Location.Contains.key);
            // When nothing is tappable, for instance while a blow plays out, the walk waits 1 s
            // and looks again.
            if (next != null) Play.TapTile(next, 1.5f); else Play.Wait(1f);
        }
        Assert.Fail("the floor did not open");
        return null;
    }

    // ---- the jobs ----

    [Fact]
    public void Job2_TheListShowsDungeon1_EnteringFadesInFloor1WithItsStartAndHUD()
    {
        Play.Start(1);
        Play.Tap("Start");
        Play.Tap("Play");
        // Exactly one Enter button can be tapped: only dungeon 1 is open on a fresh start.
        Assert.Single(Host.Targets(), t => t.name == "Enter");
        Assert.Equal("1", ListItems().Single(d => !d.locked).text.text);
        DungeonsListItem[] locked = ListItems().Where(d => d.locked).ToArray();
        Assert.Equal(2, locked.Length);
        // The buttons of the two locked entries are not among the tap targets at all.
        Assert.All(locked, d => Assert.DoesNotContain(d.button, Host.Targets()));

        Assert.True(Host.Tap("Enter"));
        // After 1.2 s the floor banner reads Floor 1; the further 2 s let the grid appear before
        // it is counted.
        Play.Wait(1.2f);
        Assert.Equal("Floor 1", Play.Text("FloorInfo"));
        Play.Wait(2f);
        Assert.Equal(30, Play.Tiles().Length);
        Assert.Equal(6, Play.Tiles().Select(l => l.row).Distinct().Count());
        Location start = StartTile();
        Assert.Equal(Location.State.shown, start.state);
        Assert.Equal("stairsUp", start.buttonImage.sprite.name);
        // Both sides are sorted by row × 10 + column, which is unique while columns stay below 10
        // (e.g. (2,3) gives 23). So the tappable tiles must be exactly the start's neighbours.
        Assert.Equal(Around(start).OrderBy(l => l.row * 10 + l.column), Play.Tiles().Where(Play.Tappable).OrderBy(l => l.row * 10 + l.column));
        // The HUD HP is the base HP plus the armour total, and the strength is the base plus the
        // weapons' power, both from index 0 of the stats arrays.
        Assert.Equal((S.HP[0] + EquipmentManager.instance.ArmorPowerTotal()).ToString(), Play.Text("HP"));
        Assert.Equal((S.strength[0] + EquipmentManager.instance.WeaponsPower()).ToString(), Play.Text("Strength"));
        Assert.Equal("50", Play.Text("Gold"));
        Assert.Equal("1", Play.Text("Level"));
    }

    [Fact]
    public void Job3_ATapRevealsAnOpenTileAndOpensItsNeighbours_AShownMonsterLocksItsNeighboursUntilItDies()
    {
        Play.Enter();
        Location empty = Play.FreeTile();
        // The hidden neighbours of an unrevealed free tile start out untappable.
        Location[] beyond = Around(empty).Where(l => l.state == Location.State.hidden).ToArray();
        Assert.NotEmpty(beyond);
        Assert.All(beyond, l => Assert.False(Play.Tappable(l)));
        Play.TapTile(empty);
        // A revealed tile can no longer be tapped, and its hidden neighbours turn enabled.
        Assert.True(empty.state == Location.State.shown && !Play.Tappable(empty));
        Assert.All(beyond, l => Assert.True(l.state == Location.State.enabled && Play.Tappable(l)));

        Location monster = Play.PlaceMonster();
        Play.TapTile(monster);
        // Only neighbours not yet shown are locked by the monster.
        Location[] near = Around(monster).Where(l => l.state != Location.State.shown).ToArray();
        Assert.NotEmpty(near);
        Assert.All(near, l => Assert.True(l.state == Location.State.locked && l.lockImage.activeSelf && !Play.Tappable(l)));
        FightToEnd(monster);
        Assert.NotEqual(Location.Contains.monster, monster.contains);
        Assert.All(near, l => Assert.True(l.state != Location.State.locked && !l.lockImage.activeSelf));
        // All of them lose the lock, but only some need to be tappable again, hence Contains
        // rather than All.
        Assert.Contains(near, l => l.state == Location.State.enabled && Play.Tappable(l));
    }

    [Fact]
    public void Job4_BlowsBothWays_TheKillGivesExperienceALevelUpBonesAndTheKey()
    {
        Play.Enter(1, Play.Saved("job4", "Level1=2", "EXP1=32"));
        Location tile = Play.PlaceMonster(key: true);
        Play.TapTile(tile);
        MonsterLocation m = tile.monsterLocation;
        Monster beast = m.monster;
        int str = P.strength, hp = P.HP, blow = m.monsterStrength;
        // HP of twice the strength plus one makes the third blow the kill: with strength 10 the
        // monster goes 21, 11, 1, dead.
        m.monsterHP = m.monsterInitialHP = 2 * str + 1;

        Play.TapTile(tile, 1.5f);
        // Each tap is one exchange: the player's blow, and the monster's answer at its full
        // strength.
        Assert.Equal(hp - blow, P.HP);
        Assert.Equal(str + 1, m.monsterHP);
        Play.TapTile(tile, 1.5f);
        Assert.Equal(1, m.monsterHP);
        Play.TapTile(tile);

        Assert.Equal(Location.Contains.key, tile.contains);
        Assert.True(tile.locTreasurePrefab.gameObject.activeSelf && tile.locTreasurePrefab.image.sprite.name == "key");
        Assert.True(tile.locationFgrImage.enabled && tile.locationFgrImage.sprite.name == "bones");
        Assert.False(beast.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1, S.totalMonstersKilled);
        // Damage dealt counts each blow at full strength, not the HP actually removed: with
        // strength 10 it records 30, though the monster had 21 HP.
        Assert.Equal(3 * str, S.totalDamageDealt);
        // 32 + 3 blows = 35 of the 33 that level 2 needs: level 3, 2 left over; every 3rd level adds strength.
        Assert.Equal("3", Play.Text("Level"));
        Assert.Equal("2 / 42", Play.Text("Exp"));
        Assert.Equal(str + 1, P.strength);
        Assert.Equal("3", Play.Pref("Level1"));
        // The saved HP and strength are the initial values plus one level's gain each, for the
        // single level reached in this run.
        Assert.Equal((Globals.InitialHP[0] + P.equipCharacters[0].HPperLevel).ToString(), Play.Pref("HP1"));
        Assert.Equal((Globals.initialStrength[0] + 1).ToString(), Play.Pref("STR1"));
    }

    [Fact]
    public void Job5_TreasuresCreditGoldGemsMaterialsHealthAndStrength_ACrateMayHoldMore()
    {
        Play.Enter();
        Treasure material = Globals.actualMenuArea.area.materialsInArea[0].treasure;
        // Material counts are indexed from 0 while a treasure's index starts at 1, hence the -1.
        int gold = S.gold, gems = S.gems[0], parts = S.materials[material.index - 1], hp = P.HP, str = P.strength;
        foreach (Treasure t in new[] { SceneData.gold, SceneData.gem, material, SceneData.potion, SceneData.strength })
        {
            Location tile = PlaceTreasure(t);
            // The first tap reveals the tile, the second takes the treasure.
            Play.TapTile(tile);
            Play.TapTile(tile);
            Assert.Equal(Location.Contains.nothing, tile.contains);
        }
        Assert.InRange(S.gold - gold, 4, 5);  // 1 x (1.35 to 1.65), rounded, + 3
        Assert.Equal(((int)S.gold).ToString(), Play.Pref("Gold"));
        Assert.Equal(((int)S.gold).ToString(), Play.Text("Gold"));
        // Gems are saved as five zero-padded digits, e.g. 1 as 00001.
        Assert.Equal((gems + 1).ToString("D5"), Play.Pref("Gems"));
        Assert.Equal(parts + 1, S.materials[material.index - 1]);
        // The Materials preference holds five digits per material in index order, so material
        // index 3 sits in characters 10 to 14.
        Assert.Equal((parts + 1).ToString("D5"), Play.Pref("Materials").Substring((material.index - 1) * 5, 5));
        Assert.Equal(hp + 4, P.HP);  // 1 x (0.85 to 1.35), rounded, + 3
        Assert.Equal(str + 1, P.strength);

        bool more = false;
        // A crate only sometimes holds a further treasure, so up to five crates are tried, and the
        // test relies on one of them doing so.
        for (int i = 0; i < 5 && !more; i++)
        {
            Location crate = PlaceTreasure(SceneData.crate);
            Play.TapTile(crate);
            Play.TapTile(crate);
            more = crate.contains == Location.Contains.treasure;
            if (more)
            {
                Assert.NotEqual(Treasure.TreasureType.crate, crate.treasure.treasureType);
                // The inner treasure is of another type and is taken with a third tap.
                Play.TapTile(crate);
                    }
        }
        Assert.True(more);
    }

    [Fact]
    public void Job6_TheKeyFromItsMonsterOpensTheStairs_DownToFloor2()
    {
        Play.Enter(2);
        // Before the key is picked up, the stairs answer a tap with this message; PlayFloor then
        // fights on until they open.
        Assert.Equal("One of the monsters holds key to the door.", PlayFloor());
        Location stairs = AreaManager.instance.stairsOrChestLocation;
        Assert.Equal("stairsOpen", stairs.buttonImage.sprite.name);
        // The 1.2 s wait covers the step down to floor 2, and the further 2 s the build of its
        // grid.
        Play.TapTile(stairs, 1.2f);
        Assert.Equal(2, Globals.actualDungeonFloor);
        Assert.Equal("Floor 2", Play.Text("FloorInfo"));
        Play.Wait(2f);
        Assert.Equal(Location.State.shown, StartTile().state);
    }

    [Fact]
    public void Job6_OnFloor10TheChestOpensInSteps_TheDungeonIsFinishedAndDungeon2Listed()
    {
        Play.Enter(3);
        Area area = Globals.actualMenuArea.area;
        // The area's special encounters are cut to teleports to the bottom, so
        // CreateSpecialEncounter can only make that one; the table is not put back.
        area.specialEncounterInArea = area.specialEncounterInArea.Where(e => e.specialEncounter.type == SpecialEncounterType.teleportToBottom).ToArray();
        Location portal = Play.FreeTile();
        portal.contains = Location.Contains.specialEncounter;
        portal.CreateSpecialEncounter();
        Play.TapTile(portal);
        Play.TapTile(portal);
        // Revealing the portal, tapping it and confirming Teleport takes the run straight to floor
        // 10, where the chest stands in place of stairs.
        Play.Tap("Teleport");
        Assert.Equal(10, Globals.actualDungeonFloor);

        // The copy is taken before the floor is played, so the one equipment level raised by the
        // chest can be found; Single below also asserts that exactly one level rose, and by
        // exactly one.
        int[] levels = (int[])S.equipmentLevels.Clone();
        Assert.Equal("Get the key from one of the monsters.", PlayFloor());
        int gems = S.gems[0], gold = S.gold, parts = S.materials.Sum();
        int found = Enumerable.Range(0, levels.Length).Single(i => S.equipmentLevels[i] == levels[i] + 1);
        Assert.Equal(SceneData.equipment[found].description, Play.Text("EquipmentReward"));
        // Each OpenChest tap pays one reward: gems, then materials, then gold. The fourth closes
        // the chest, and after 2 s the dungeon counts as finished and is saved.
        Play.Tap("OpenChest");
        Assert.True(S.gems[0] > gems);
        Play.Tap("OpenChest");
        Assert.True(S.materials.Sum() > parts);
        Play.Tap("OpenChest");
        Assert.True(S.gold > gold);
        Assert.Equal(0, (int)S.finishedDungeon);
        Play.Tap("OpenChest");
        Play.Wait(2f);
        Assert.Equal(1, (int)S.finishedDungeon);
        Assert.Equal("1", Play.Pref("LocationsFinished"));
        Play.Tap("Play");
        // Finishing dungeon 1 opens dungeon 2 in the list.
        Assert.Equal(new[] { "1", "2" }, ListItems().Where(d => !d.locked).Select(d => d.text.text).OrderBy(x => x));
    }

    [Fact]
    public void Job7_BombPoisonTrapRagesAndFrostShield_EachWithItsEffectAndMessage()
    {
        Play.Enter();
        Location monster = Play.PlaceMonster();
        Play.TapTile(monster);
        MonsterLocation m = monster.monsterLocation;
        m.monsterHP = m.monsterInitialHP = 100;
        // The 0.1 s wait keeps the hit number, shown for 0.3 s, on screen for the check below.
        Fire(ArtefactPower.p10_hitMonstersAround, 0.1f);
        Assert.InRange(m.monsterHP, 1, 99);
        // The hit number is the damage with a minus sign, e.g. -21 when the monster's HP dropped
        // to 79.
        Assert.True(Showing("-" + (100 - m.monsterHP)));

        int hp = P.HP;
        Play.TapTile(PlaceSpell(ArtefactPower.malus01_poisonCloud), 0.1f);  // it goes off as it shows
        Assert.True(Showing("poison trap"));
        Assert.InRange(hp - P.HP, 3, 4);  // 6% to 9% of 45
        // Three seconds let the trap's message, up for 2 s, clear before the next message is read.
        Play.Wait(3f);

        int str = P.strength;
        Fire(ArtefactPower.spell_rage1, 0.5f);
        Assert.Equal("Zombie rage: strength +50% for 10 turns", Play.Text("Message"));
        // The rage adds half the strength, rounded: 10 becomes 15.
        Assert.Equal(str + Mathf.RoundToInt(str * 0.5f), P.strength);
        Assert.Equal(P.strength.ToString(), Play.Text("Strength"));
        Play.Wait(3f);
        // Strength is read again, so the second rage is measured on top of the first: 15 plus 75%
        // (11.25, rounded to 11) gives 26.
        str = P.strength;
        Fire(ArtefactPower.spell_rage2, 0.5f);
        Assert.Equal("Berserk rage: strength +75% for 20 turns", Play.Text("Message"));
        Assert.Equal(str + Mathf.RoundToInt(str * 0.75f), P.strength);
        Play.Wait(3f);

        Fire(ArtefactPower.spell_shield1, 0.5f);
        Assert.Equal("Frost armor: shield 2 for 15 turns", Play.Text("Message"));
        Assert.Equal("2", Play.Text("Shield"));
        m.monsterStrength = 5;
        // A stun of 0 makes the monster strike back rather than skip its blow.
        m.stunnedFor = 0;
        hp = P.HP;
        Play.TapTile(monster, 1.5f);
        Assert.Equal(hp - 3, P.HP);  // 5 less the shield's 2
    }

    [Fact]
    public void Job8_AtZeroHPTheGameOverWindow_ReviveForGems5Then10_ReviveByAdOnce_BackToTheMenu()
    {
        Play.Enter(1, Play.Saved("job8", "Gems=00015"));
        // Revives give back half the HP the run started with, rounded: 45 gives 22, as
        // Mathf.RoundToInt rounds halves to even.
        int half = Mathf.RoundToInt(P.HP * 0.5f);
        Location killer = Killer();
        Die(killer);
        // The gems text is the price followed by the gems owned, in green: 5 of 15 now, 10 of 10
        // the next time.
        Assert.Equal("5 (<color=#0F0>15</color>)", Play.Text("gemsText"));
        Play.Tap("ReviveForGems");
        // Gems are saved as soon as they are paid: 15 less 5 is 00010.
        Assert.Equal("00010", Play.Pref("Gems"));
        Assert.Equal(half, P.HP);

        Die(killer);
        Assert.Equal("10 (<color=#0F0>10</color>)", Play.Text("gemsText"));
        Play.Tap("ReviveForGems");
        Assert.Equal(0, S.gems[0]);
        Assert.Equal(half, P.HP);

        Die(killer);
        Assert.False(Play.CanTap("ReviveForGems"));
        Assert.Equal("You can watch ad to revive with 50% of initial HP.", Play.Text("adText"));
        Play.Tap("ReviveByAd");
        Assert.Equal(half, P.HP);

        Die(killer);
        // The ad revive works once per run, so after it neither revive is offered.
        Assert.False(Play.CanTap("ReviveForGems") || Play.CanTap("ReviveByAd"));
        Assert.Equal("Sorry, no more revives available.", Play.Text("adText"));
        Play.Tap("BackToMenu");
        Assert.True(Play.CanTap("Play"));
        // Back in the menu, the floor's tiles are gone.
        Assert.Empty(Play.Tiles());
    }

    [Fact]
    public void Job18_LeavingSavesStatisticsAndReturnsToTheMenu_TheReviewRewardGives5000GoldOnce()
    {
        Play.Enter(1, Play.Saved("job18", "LocationsFinished=" + Dungeon.SSBOARD));
        Location monster = Play.PlaceMonster();
        Play.TapTile(monster);
        FightToEnd(monster);
        // Statistics are not saved during play: the kill is written only when leaving.
        Assert.Equal("", Play.Pref("TotalMonstersKilled"));
        Leave();
        Assert.Equal("1", Play.Pref("TotalMonstersKilled"));
        Assert.True(Play.CanTap("Play"));
        Assert.Empty(Play.Tiles());

        for (int i = 0; i < 40 && !Play.CanTap("Rate"); i++)  // about one exit in seven
        {
            Play.Tap("Play");
            Play.Tap("Enter");
            Leave();
        }
        int gold = S.gold;
        Play.Tap("Rate");
        // The review reward is 5000 gold, saved along with Reviewed set to 1.
        Assert.Equal(gold + 5000, (int)S.gold);
        Assert.Equal("1", Play.Pref("Reviewed"));
        // Fifteen more exits, about twice the usual spacing of the prompt, must never show Rate
        // again once the game is reviewed.
        for (int i = 0; i < 15; i++)
        {
            Play.Tap("Play");
            Play.Tap("Enter");
            Leave();
            Assert.False(Play.CanTap("Rate"));
        }
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void DungeonList_EndlessAfterEveryFifth_LockedNumberedAfter_ShownAgainAddsNone_EndlessHasNoFloorBar()
    {
        // With six dungeons finished, dungeons 1 to 7 are open, with an Endless entry after the
        // fifth.
        Play.Start(1, Play.Saved("list", "LocationsFinished=6"));
        Play.Tap("Start");
        Play.Tap("Play");
        Transform root = SelectDungeon.instance.listRoot;
        DungeonsListItem[] items = Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).GetComponent<DungeonsListItem>()).ToArray();
        // Endless entries carry their label in titleText and numbered ones in text, hence the two
        // fields picked here.
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "Endless", "6", "7" },
            items.Where(d => !d.locked).Select(d => d.infinite ? d.titleText.text : d.text.text));
        // The locked entries 9 and 10 follow, making ten children in all.
        Assert.Equal(new[] { 9, 10 }, items.Where(d => d.locked).Select(d => d.index));
        Assert.Equal(8, Host.Targets().Count(t => t.name == "Enter"));
        Play.Tap("CloseDungeons");
        Play.Tap("Play");
        // Closing and reopening the list adds nothing: there are still ten children.
        Assert.Equal(10, root.childCount);

        Play.Tap(items.Single(d => d.infinite).button);
        Play.Tap("EnterEndless");
        Assert.True(Globals.infiniteDungeon);
        // The endless run enters as dungeon 6 and shows no floor bar; its stairs start locked.
        Assert.Equal(6, Globals.actualDungeon);
        Assert.False(InGameMenu.instance.dungeonInfo.enabled);
        Assert.Equal("stairsLocked", AreaManager.instance.stairsOrChestLocation.locationSprite.name);
    }

    [Fact]
    public void Floor_StartOffTheEdge_StairsTwoRowsAndColumnsAway_OneKeyHolder_AHiddenTileTappedOpens_LocksNest()
    {
        // Six runs, with Play.Enter given 1 to 6, so several layouts are checked.
        for (int seed = 1; seed <= 6; seed++)
        {
            Play.Enter(seed);
            Location start = StartTile(), stairs = AreaManager.instance.stairsOrChestLocation;
            // Rows 1 to 4 and columns 1 to 3 keep the start off the outermost rows and columns.
            Assert.True(start.row >= 1 && start.row <= 4 && start.column >= 1 && start.column <= 3);
            // The stairs must differ by at least 2 in both row and column: a start at (2,1) allows
            // stairs at (4,3) but not at (4,2).
            Assert.True(System.Math.Abs(stairs.row - start.row) >= 2 && System.Math.Abs(stairs.column - start.column) >= 2);
            Assert.Single(Play.Tiles(), l => l.contains == Location.Contains.monster && l.monsterLocation.holdsKey);
            // The manager's monster count must match the monsters on the grid.
            Assert.Equal(Play.Tiles().Count(l => l.contains == Location.Contains.monster), AreaManager.instance.monstersInDungeon);
        }

        Location hidden = Play.Tiles().First(l => l.state == Location.State.hidden);
        hidden.eventTrigger.onClick.Invoke();  // its tap listener, as if it could be reached
        Assert.True(hidden.state == Location.State.enabled && Play.Tappable(hidden));
        hidden.LockLoc();
        // Locks nest: two LockLoc calls need two UnlockLoc calls before the tile is enabled again.
        hidden.LockLoc();
        hidden.UnlockLoc();
        Assert.True(hidden.state == Location.State.locked && !Play.Tappable(hidden));
        hidden.UnlockLoc();
        Assert.True(hidden.state == Location.State.enabled && Play.Tappable(hidden));
        StartTile().LockLoc();  // a shown tile is never locked
        Assert.Equal(Location.State.shown, StartTile().state);
    }

    [Fact]
    public void Fight_AStunnedMonsterSkipsItsBlow_ATrapAfterAKillGivesNoExperience_OneLevelAtATime_EnemyStats()
    {
        Play.Enter();
        Location tile = Play.PlaceMonster();
        Play.TapTile(tile);
        MonsterLocation m = tile.monsterLocation;
        m.monsterHP = m.monsterInitialHP = 100;
        m.stunnedFor = 3;
        // The red text shows one turn fewer than stunnedFor: 3 reads stunned 2.
        Assert.Equal("stunned 2", m.redText.text);
        int hp = P.HP;
        Play.TapTile(tile, 1.5f);
        // A stunned monster gives no blow back, yet takes the player's full strength.
        Assert.Equal(hp, P.HP);
        Assert.Equal(100 - P.strength, m.monsterHP);
        m.monsterHP = 1;
        FightToEnd(tile);
        int exp = S.exp[0];
        Play.TapTile(PlaceSpell(ArtefactPower.malus01_poisonCloud));
        // The poison trap set off after the kill adds no experience.
        Assert.Equal(exp, (int)S.exp[0]);

        S.exp[0] = 0;
        P.GainExperience(60);  // level 1 needs 24: one level, 36 carried over
        Assert.Equal(2, (int)S.level[0]);
        Assert.Equal(36, (int)S.exp[0]);
        // Level 2 needs 33 experience to reach the next level.
        Assert.Equal(33, P.expForNextLevel);
        Assert.Equal(1, Calculations.GainPerLevelStrength(1, 2, 4));  // levels 2-5: every 3rd adds one
        Assert.Equal(2, Calculations.GainPerLevelStrength(1, 3, 4));
        Assert.True(Calculations.MonsterDiedShowTreasure(SceneData.monsters.Single(b => b.boss)));

        Globals.actualDungeon = 2;
        Globals.actualDungeonFloor = 10;
        Monster rat = SceneData.monsters[0];
        // 200 draws exercise the random factor, so the whole range is checked.
        for (int i = 0; i < 200; i++)
        {
            Assert.InRange(Calculations.EnemyHP(rat, 0, 0, false), 8, 14);  // 13.9 x 0.8 x (0.75 to 1.25)
            Assert.InRange(Calculations.EnemyStrength(rat, 0, 0, false), 2, 4); // 3.55 x 0.8 x (0.75 to 1.25)
            // Initiative has no random part here: every draw is 1.
            Assert.Equal(1, Calculations.EnemyInitiative(rat, 0, 0, false));
        }
    }

    [Fact]
    public void TreasureAmounts_GoldByDungeonDoubledAndUpInEndlessFloors_AtLeastTheBasicAmount_ChestPaysMoreUnfinished()
    {
        Play.Start();
        Globals.actualDungeon = 4;
        Globals.actualDungeonFloor = 4;
        for (int i = 0; i < 200; i++)
        {
            Assert.InRange(Calculations.GetTreasureAmount(SceneData.goldPile), 30, 36);  // 5 x 4 x (1.35 to 1.65) + 3
            Assert.Equal(1, Calculations.GetTreasureAmount(SceneData.gem));
            Assert.InRange(Calculations.GetTreasureAmount(SceneData.potion), 6, 8);  // 4 x (0.85 to 1.35) + 3
            Assert.Equal(1, Calculations.GetTreasureAmount(SceneData.strength));  // 0.4 x (0.8 to 1.5), at least 1
            Assert.InRange(Calculations.GoldFromChest(SceneData.gold), 133, 292);  // never finished: ten times
            Assert.InRange(Calculations.MaterialFromChest(null), 3, 5);
            Assert.Contains(Calculations.GemsFromChest(null), new[] { 5, 6, 7, 8, 9, 25, 30, 35, 40, 45 });
        }
        // Dungeon 4 finished, double gold on and an endless run: gold piles rise, chests pay less
        // gold, and chest materials and gems fall.
        S.finishedDungeon = 4;
        S.doubleGold = true;
        Globals.infiniteDungeon = true;
        for (int i = 0; i < 200; i++)
        {
            Assert.InRange(Calculations.GetTreasureAmount(SceneData.goldPile), 73, 89); // x 2 x 1.3 (floor 4 of endless)
            Assert.InRange(Calculations.GoldFromChest(SceneData.gold), 50, 80);  // (12 to 27 + 13) x 2
            Assert.Equal(1, Calculations.MaterialFromChest(null));
            Assert.Contains(Calculations.GemsFromChest(null), new[] { 1, 5 });
        }
    }

    [Fact]
    public void FinishingADungeon_CountsOnlyANewOneAndOneAtATime_SavedFromTheLastFloor()
    {
        Play.Start();
        S.finishedDungeon = 2;
        // Dungeon 2 on floor 10 is already counted, so the count stays 2 and is saved. Dungeon 5
        // on floor 10 raises it by one only, to 3, and saves it. Dungeon 6 on floor 9 raises the
        // count to 4 but leaves the saved 3, as only floor 10 saves.
        foreach ((int dungeon, int floor, int finished, string saved) in new[] { (2, 10, 2, "2"), (5, 10, 3, "3"), (6, 9, 4, "3") })
        {
            Globals.actualDungeon = dungeon;
            Globals.actualDungeonFloor = floor;
            AreaManager.instance.SaveFinishInfo();
            Assert.Equal(finished, (int)S.finishedDungeon);
            Assert.Equal(saved, Play.Pref("LocationsFinished"));
        }
    }

    [Fact]
    public void Spells_RagesGiveBackAfter10And20Turns_TheShieldLasts15AndAHitStillCosts1_TheBombReachesTwoSteps()
    {
        Play.Enter();
        int str = P.strength;
        foreach ((ArtefactPower power, int turns) in new[] { (ArtefactPower.spell_rage1, 10), (ArtefactPower.spell_rage2, 20) })
        {
            Fire(power, Host.SettleSeconds);
            // Each rage is followed by turns - 1 ticks with strength still raised; one more tick
            // restores exactly the strength from before the rage.
            for (int i = 1; i < turns; i++) ArtefactsManager.instance.ActionsPerTurn(false);
            Assert.True(P.strength > str);
            ArtefactsManager.instance.ActionsPerTurn(false);
            Assert.Equal(str, P.strength);
        }

        Fire(ArtefactPower.spell_shield1, Host.SettleSeconds);  // turn 0 of 15
        Location tile = Play.PlaceMonster();
        Play.TapTile(tile);  // turn 1
        MonsterLocation m = tile.monsterLocation;
        m.monsterStrength = 1;
        int hp = P.HP;
        // A shield of 2 would cover a blow of 1, yet the hit still costs 1 HP.
        P.WasHit(m, null);
        Play.Wait(1.5f);
        Assert.Equal(hp - 1, P.HP);
        // Turns 2 to 14 are thirteen ticks; the shield stays up until the 15th.
        for (int i = 2; i < 15; i++) ArtefactsManager.instance.ActionsPerTurn(false);
        Assert.True(P.shieldIcon.enabled);
        ArtefactsManager.instance.ActionsPerTurn(false);
        Assert.False(P.shieldIcon.enabled || P.shieldText.enabled);
        m.monsterStrength = 5;
        P.WasHit(m, null);
        Play.Wait(1.5f);
        // The 6 is the earlier 1 plus the full 5, now that the shield is gone.
        Assert.Equal(hp - 6, P.HP);
        // The shield's size depends on the dungeon: 2 in dungeon 1, 4 in dungeon 9.
        Assert.Equal(2, Calculations.Shield());
        Globals.actualDungeon = 9;
        Assert.Equal(4, Calculations.Shield());
        Globals.actualDungeon = 1;
        for (int i = 0; i < 100; i++) Assert.InRange(Calculations.BombPower(), 5, 7);  // 5.625 x (0.85 to 1.3)

        // A fresh run for the bomb, with the start tile as its centre.
        Play.Enter(2);
        Location c = StartTile();
        // Go down from a start in rows 1 or 2 and up from rows 3 or 4, so the rows two and three
        // away stay on the grid: row 1 uses rows 3 and 4, row 4 uses rows 2 and 1.
        int down = c.row <= 2 ? 1 : -1;
        // Targets one, two and three steps from the centre.
        Location[] hit = { At(c.row, c.column + 1), At(c.row + 2 * down, c.column), At(c.row + 3 * down, c.column) };
        foreach (Location l in hit)
        {
            // Each target is turned straight into a revealed monster with 100 HP.
            l.Clear();
            l.contains = Location.Contains.monster;
            l.monsterLocation.InitForGame(l, true, false);
            l.EnableLocation(false);
            l.ShowLocation(0f);
            l.monsterLocation.monsterHP = l.monsterLocation.monsterInitialHP = 100;
        }
        AreaManager.instance.HitMonstersAround(c, 40);  // half of 40 is 20% of 100 (+1), half that two steps away
        Play.Wait(0.5f);
        // One step away: 100 less 21 is 79; two steps away: less 11 is 89; the tile three steps
        // away is out of reach.
        Assert.Equal(new[] { 79, 89, 100 }, hit.Select(l => l.monsterLocation.monsterHP));
    }

    [Fact]
    public void GameOver_WithoutGemsNoGemRevive_ASkippedAdStillRevives_PriceAndAdReviveRenewWithTheNextRun()
    {
        Play.Enter(1, Play.Saved("over", "Gems=00005"));
        int half = Mathf.RoundToInt(P.HP * 0.5f);
        Location killer = Killer();
        Die(killer);
        // The 5 gems pay for the first revive, leaving none.
        Play.Tap("ReviveForGems");
        Die(killer);
        // Calling the revive with a skipped ad still brings the player back at half HP.
        GameOverMenu.instance.RevivePlayer(UnityEngine.Advertisements.ShowResult.Skipped);
        Play.Wait(1f);
        Assert.Equal(half, P.HP);
        Assert.Equal(Player.LifeState.live, P.lifeState);
        Die(killer);
        Play.Tap("BackToMenu");

        // In a new run the price is back to 5, shown in red since 0 gems are owned, and the ad
        // revive is offered again.
        Play.Tap("Play");
        Play.Tap("Enter");
        Die(Killer());
        Assert.Equal("5 (<color=#F00>0</color>)", Play.Text("gemsText"));
        Assert.True(Play.CanTap("ReviveByAd"));
    }
}
