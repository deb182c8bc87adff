using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes afresh and plays them tap by tap, as a player at the console does.</summary>
public static class Play
{
    /// <summary>A fresh world (prefs in memory, unless a file is given), seeded, run to the title screen.</summary>
    public static void Start(int seed = 1, string prefsPath = null)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Globals.playerStats = new PlayerStats();
        Globals.usedLoadingScreen = false;
        Globals.infiniteDungeon = false;
        Random.InitState(seed);
        Host.Start(prefsPath);
    }

    public static void Tap(string target)
    {
        Assert.True(Host.Tap(target), "no tap target " + target + " among: " + string.Join(", ", Host.Targets().Select(t => t.name)));
        Engine.Run(Host.SettleSeconds);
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
}
