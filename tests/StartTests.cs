/*
 * Launches the game through Play, passes the title screen, and checks that the main menu shows its
 * buttons and a level-one character with 50 gold.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Job1_LoadingThenTitleThenMainMenuWithTheCharacterPanel()
    {
        Play.Start();
        Assert.True(GameManager.instance.enabled);
        Assert.True(Play.CanTap("Start"));
        Assert.False(Play.CanTap("Play"));   // the title screen covers the menu

        // Every check below needs the title screen dismissed first.
        Play.Tap("Start");

        foreach (string button in new[] { "Play", "Shop", "Inventory", "Quests", "Options", "DailyChest" })
            Assert.True(Play.CanTap(button), button);
        Assert.Equal("1", Play.Text("Level"));
        // Expected HP is the first InitialHP entry plus the armor total, and Strength on the next
        // line is built the same way from the weapons total.
        Assert.Equal((Globals.InitialHP[0] + EquipmentManager.instance.ArmorPowerTotal()).ToString(), Play.Text("HP"));
        Assert.Equal((Globals.initialStrength[0] + EquipmentManager.instance.WeaponsPower()).ToString(), Play.Text("Strength"));
        Assert.Equal("50", Play.Text("Gold"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("MusicAudioSource"));   // kept when the loading scene went
        Assert.DoesNotContain(Engine.AllObjects, o => o.name == "Loading");
    }
}
