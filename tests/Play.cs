using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes afresh and plays them tap by tap, as a player at the console does.</summary>
public static class Play
{
    /// <summary>A fresh world (prefs in memory, unless a file is given), seeded, run to the title screen (or for the seconds given).</summary>
    public static void Start(int seed = 1, string prefsPath = null, float seconds = 8f)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Globals.playerStats = new PlayerStats();
        Globals.usedLoadingScreen = false;
        Globals.infiniteDungeon = false;
        Random.InitState(seed);
        Host.Start(prefsPath, seconds);
    }

    /// <summary>Start, then past the title screen to the main menu.</summary>
    public static void ToMenu(int seed = 1, string prefs = null)
    {
        Start(seed, prefs);
        Tap("Start");
    }

    /// <summary>Start, then into dungeon 1.</summary>
    public static void Enter(int seed = 1, string prefs = null)
    {
        ToMenu(seed, prefs);
        Tap("Play");
        Tap("Enter");
    }

    /// <summary>A prefs file holding saved progress ("key=value" lines), as a player's device keeps it.</summary>
    public static string Saved(string name, params string[] lines)
    {
        string path = Path.Combine(Path.GetTempPath(), "play-saved-" + name + ".txt");
        File.WriteAllLines(path, lines.Select(l => l.Replace('=', '\t')));
        return path;
    }

    public static string Pref(string key) { return PlayerPrefs.GetString(key, ""); }

    public static void Tap(string target)
    {
        Assert.True(Host.Tap(target), "no tap target " + target + " among: " + string.Join(", ", Host.Targets().Select(t => t.name)));
        Engine.Run(Host.SettleSeconds);
    }

    /// <summary>Taps that button or tile trigger, which must be within reach.</summary>
    public static void Tap(Behaviour target, float wait = Host.SettleSeconds)
    {
        Assert.True(Host.Tap(Host.Targets().IndexOf(target) + 1 + ""), target.name + " is not tappable");
        Wait(wait);
    }

    public static bool CanTap(string target) { return Host.Targets().Any(t => t.name == target); }

    /// <summary>The text of the visible Text object of that name.</summary>
    public static string Text(string name)
    {
        Text text = Engine.AllObjects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Text>()).FirstOrDefault(t => t != null);
        Assert.True(text != null, "no visible text " + name);
        return text.text;
    }

    public static void Wait(float seconds) { Engine.Run(seconds); }

    /// <summary>The tiles of the floor built now.</summary>
    public static Location[] Tiles()
    {
        return Engine.AllObjects.Select(o => o.GetComponent<Location>())
            .Where(l => l != null && l.gameObject.activeInHierarchy && l.transform.parent.name == "Tiles").ToArray();
    }

    public static bool Tappable(Location tile) { return Host.Targets().Contains(tile.eventTrigger); }

    public static void TapTile(Location tile, float wait = Host.SettleSeconds)
    {
        Assert.True(Tappable(tile), "tile not tappable: " + tile.state + ", " + tile.contains);
        Tap(tile.eventTrigger, wait);
    }

    /// <summary>An unrevealed tile the player can tap now, emptied; an empty one first, a monster's only when there is no other.</summary>
    public static Location FreeTile()
    {
        Location tile = Tiles().Where(l => l.state == Location.State.enabled && Tappable(l) && l.contains != Location.Contains.stairsOrChest)
            .OrderBy(l => l.contains == Location.Contains.monster ? 2 : l.contains == Location.Contains.nothing ? 0 : 1).First();
        if (tile.contains == Location.Contains.monster) AreaManager.instance.monstersInDungeon--;
        tile.Clear(false);
        tile.EnableLocation(true);
        return tile;
    }

    /// <summary>A monster on a free tile, made and counted as the floor's generator does; the only key holder if asked.</summary>
    public static Location PlaceMonster(bool key = false)
    {
        Location tile = FreeTile();
        tile.contains = Location.Contains.monster;
        tile.monsterLocation.InitForGame(tile, true, false);
        AreaManager.instance.monstersInDungeon++;
        if (key) foreach (Location l in Tiles()) l.monsterLocation.holdsKey = l == tile;
        return tile;
    }

    /// <summary>Taps the menu's daily chest open, then shut step by step (gem, material, gold, close); the piece it raised, if any.</summary>
    public static Equipment OpenDailyChest()
    {
        Tap("DailyChest");
        string piece = Engine.AllObjects.Any(o => o.name == "EquipmentReward" && o.activeInHierarchy) ? Text("EquipmentReward") : null;
        for (int i = 0; i < 6 && CanTap("OpenChest"); i++) Tap("OpenChest");
        Assert.False(CanTap("OpenChest"));
        return piece == null ? null : SceneData.equipment.Single(e => e.description == piece);
    }
}
