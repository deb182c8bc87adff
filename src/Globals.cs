/*
 * Defines the serializable player progress record and the static game-wide state and constants.
 * Globals.playerStats holds the one live PlayerStats that other code reads and writes, and its
 * per-character arrays are sized by NumberOfCharacters. The gem and gold properties read their
 * amounts from ObjectLinks on every access instead of storing them.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Marked Serializable so BinaryFormatter can write the whole record for cloud backup; every field,
/// including the ObscuredInt values and both DateTime fields, is part of that stream.
/// </summary>
[Serializable]
public class PlayerStats
{
    /// <summary>
    /// 1-based: code that indexes per-character arrays subtracts 1, so the default picks slot 0.
    /// </summary>
    public int selectedChar = 1;
    public ObscuredInt gold = 50;
    /// <summary>
    /// Each per-character array has one slot per character, five entries, indexed by character
    /// number minus 1.
    /// </summary>
    public ObscuredInt[] exp = new ObscuredInt[Globals.NumberOfCharacters];
    public ObscuredInt[] level = new ObscuredInt[Globals.NumberOfCharacters];
    public ObscuredInt[] HP = new ObscuredInt[Globals.NumberOfCharacters];
    public ObscuredInt[] strength = new ObscuredInt[Globals.NumberOfCharacters];
    public ObscuredInt[] initiative = new ObscuredInt[Globals.NumberOfCharacters];
    public int[] unlockedCharacter = new int[Globals.NumberOfCharacters];
    public int[] gems;
    public int[] materials;
    public byte[] equippedWeapon;
    public byte[] equippedShield;
    public byte[] equippedHelmet;
    public byte[] equippedArmor;
    public byte[] equippedArtefact1;
    public byte[] equippedArtefact2;
    public byte[] equippedArtefact3;
    public byte[] equippedArtefact4;
    public bool doubleGold;
    public bool reviewed;
    public bool watchedAdInShop;
    public bool watchedAdInGame;
    public byte[] artefacts;
    public int[] equipmentLevels;

    public int totalMonstersKilled;
    public int totalHPHealed;
    public int totalGoldCollected;
    public int totalGoldSpent;
    public int totalRecourcesCollected;
    public int totalRecourcesSpent;
    public int totalDamageDealt;
    public int totalRevived;
    public int totalUpgradesPerformed;

    // shop
    public int[] shopGemsTypes;
    public int[] shopGemsQuantities;
    public int[] shopMaterialsTypes;
    public int[] shopMaterialsQuantities;
    public int shopSlotInSale;

    public ObscuredInt finishedDungeon = 0;
    public bool sounds = true;
    public bool music = true;
    /// <summary>
    /// Starts at DateTime.MinValue, the earliest representable time, until a real time is stored.
    /// </summary>
    public DateTime lastTreasureGeneration = DateTime.MinValue;
    public DateTime nextShopRefresh = DateTime.MinValue;

    public int questMonstersKilled;
    public int questHPHealed;
    public int questGoldCollected;
    public int questGoldSpent;
    public int questResourcesCollected;
    public int questResourcesSpent;
    public int questDamageDealt;
    public int questUpgradedTimes;
    public int questRevivedTimes;
}

public static class Globals
{
    public const int NumberOfCharacters = 5;
    public const int hoursForFullTreasures = 4;
    public const int hoursForShopRefresh = 3;
    public const float crateIsNotEmptyProbab = 0.35f; // probability for getting any crate
    public const int maxArtefactLevel = 50;
    public const int localQuestDurationMinutes = 60; // one hour
    public const int maxEquipClass = 5;
    public const int maxEquipStars = 10;

    private const int _floorsInDungeon = 10; // number of dungeon floors

    /// <summary>
    /// Each gem and gold property adds itemQuantity and bonus of a fixed ObjectLinks entry at read
    /// time, so it needs ObjectLinks.instance to be set.
    /// </summary>
    public static int gemsInap499
    {
        get { return ObjectLinks.instance.gemsInAps[0].itemQuantity + ObjectLinks.instance.gemsInAps[0].bonus; }
    }
    public static int gemsInap999
    {
        get { return ObjectLinks.instance.gemsInAps[1].itemQuantity + ObjectLinks.instance.gemsInAps[1].bonus; }
    }
    public static int gemsInap1999
    {
        get { return ObjectLinks.instance.gemsInAps[2].itemQuantity + ObjectLinks.instance.gemsInAps[2].bonus; }
    }
    public static int gemsInap1999_2
    {
        get { return ObjectLinks.instance.gemsInAps[3].itemQuantity + ObjectLinks.instance.gemsInAps[3].bonus; }
    }
    public static int gemsInap4999
    {
        get { return ObjectLinks.instance.gemsInAps[4].itemQuantity + ObjectLinks.instance.gemsInAps[4].bonus; }
    }
    public static int gemsInap9999
    {
        get { return ObjectLinks.instance.gemsInAps[5].itemQuantity + ObjectLinks.instance.gemsInAps[5].bonus; }
    }

    public static int goldWatchAd
    {
        get { return ObjectLinks.instance.goldInAps[0].itemQuantity + ObjectLinks.instance.goldInAps[0].bonus; }
    }

    public static int floorsInDungeon
    {
        get {
            return _floorsInDungeon;
        }
    }
    
    /// <summary>
    /// Starting values in character order, one entry for each of the five characters.
    /// </summary>
    public static readonly int[] InitialHP = new int[NumberOfCharacters] { 45, 40, 35, 30, 30 };
    public static readonly int[] initialStrength = new int[NumberOfCharacters] { 3, 3, 3, 3, 3 };
    public static readonly int[] initialInitiative = new int[NumberOfCharacters] { 1, 1, 1, 1, 1 };
    /// <summary>
    /// The single live progress record; cloud restore replaces this reference.
    /// </summary>
    public static PlayerStats playerStats = new PlayerStats();
    public static bool usedLoadingScreen = false;
        
    // need for backgrounds etc.
    public static MenuArea actualMenuArea = null;
    public static int actualDungeonFloor = 0;
    public static int actualDungeon = 0;
    public static int monstersKilled = 0; 
    public static int monstersTotal = 0;
    public static bool infiniteDungeon = false;

    // actual character values
    public static int actualPlayersStrength = 0;
    public static int actualPlayersHP = 0;
    
    public static int[] artefactUnlockedLevels = new int[] { 5, 15, 30, 50 };
    public static int[] charactersUnlockAfterDungeon = new int[] { 0, 2, 4, 6, 10 };
}
