using System.IO;
using System;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

/** <summary>
  * Static utility functions for loading and saving variables from PlayerPrefs.
  * This class assumes that PlayerPrefs has already been initialized.
  */
public static class LoadSave {

  /// <summary>
  /// Called with 1-based indices: LoadIndexedArray passes i + 1 for array slot i.
  /// </summary>
  public delegate bool ExistIndexInArray(int _index);

  //the only line you need to change for a new game using this sytem
  public static string prefKey {get {return "";}} //used so that multiple games using this system can coexist peacefully on the same machine

  /** <summary>
    * Loads all the values from PlayerPrefs into Globals.
    * To simplify code, this function does not check if the prefs exist;
    *   we instead rely on Unity setting non-existent prefs to 0.
    */
  public static void LoadAll () {

    //shop items
    Globals.playerStats.gold = ObscuredPrefs.GetInt(prefKey + "Gold", 50);
    // Only a stored 1 reads as true. A missing key or any other value reads as false.
    Globals.playerStats.doubleGold = (PlayerPrefs.GetInt(prefKey + "DoubleGold", 0) == 1 ? true : false);
    Globals.playerStats.reviewed = (PlayerPrefs.GetInt(prefKey + "Reviewed", 0) == 1 ? true : false);

    //e.g. free gold for ads
    Globals.playerStats.watchedAdInShop = (PlayerPrefs.GetInt(prefKey + "WatchedAdInShop", 0) == 1 ? true : false);
    Globals.playerStats.watchedAdInGame = (PlayerPrefs.GetInt(prefKey + "WatchedAdInGame", 0) == 1 ? true : false);

    //load all info for all player characters
    for (int indexChar = 0; indexChar < Globals.NumberOfCharacters; indexChar++) {
      // Keys are 1-based, so slot 0 is stored as "EXP1". The per-character Save methods take that
      // same 1-based number.
      Globals.playerStats.exp        [indexChar] = ObscuredPrefs.GetInt(prefKey + "EXP"         + (indexChar + 1).ToString(), 0);
      Globals.playerStats.level      [indexChar] = ObscuredPrefs.GetInt(prefKey + "Level"       + (indexChar + 1).ToString(), 1);
      Globals.playerStats.HP         [indexChar] = ObscuredPrefs.GetInt(prefKey + "HP"          + (indexChar + 1).ToString(), Globals.InitialHP[indexChar]);
      Globals.playerStats.strength   [indexChar] = ObscuredPrefs.GetInt(prefKey + "STR"         + (indexChar + 1).ToString(), Globals.initialStrength[indexChar]);
      Globals.playerStats.initiative [indexChar] = ObscuredPrefs.GetInt(prefKey + "INI"         + (indexChar + 1).ToString(), Globals.initialInitiative[indexChar]);
      // Unlock state is kept in plain PlayerPrefs, unlike the stats above, so
      // SaveUnlockedCharacter must use PlayerPrefs too.
      Globals.playerStats.unlockedCharacter[indexChar] = PlayerPrefs.GetInt(prefKey + "UnlockedCharacter" + (indexChar + 1).ToString(), 0);
    }
    // The first character is always unlocked, whatever prefs hold.
    Globals.playerStats.unlockedCharacter[0] = 1;
    Globals.playerStats.finishedDungeon = ObscuredPrefs.GetInt(prefKey    + "LocationsFinished", 0);
    // A missing key defaults to 1, unlike the 0-based loop index above.
    Globals.playerStats.selectedChar = PlayerPrefs.GetInt(prefKey + "Character", 1);

    //more stuff like options, quest etc..
    Globals.playerStats.sounds = (PlayerPrefs.GetInt(prefKey + "Sounds", 1) == 1 ? true : false);
    Globals.playerStats.music  = (PlayerPrefs.GetInt(prefKey + "Music", 1) == 1 ? true : false);

    //stuff for quests...
    Globals.playerStats.totalMonstersKilled = PlayerPrefs.GetInt(prefKey + "TotalMonstersKilled", 0);
    Globals.playerStats.totalHPHealed       = PlayerPrefs.GetInt(prefKey + "TotalHPHealed", 0);
    Globals.playerStats.totalGoldCollected  = PlayerPrefs.GetInt(prefKey + "TotalGoldCollected", 0);
    Globals.playerStats.totalGoldSpent      = PlayerPrefs.GetInt(prefKey + "TotalGoldSpent", 0);
    Globals.playerStats.totalRecourcesCollected= PlayerPrefs.GetInt(prefKey + "TotalRecourcesCollected", 0);
    Globals.playerStats.totalRecourcesSpent = PlayerPrefs.GetInt(prefKey + "TotalRecourcesSpent", 0);
    Globals.playerStats.totalDamageDealt    = PlayerPrefs.GetInt(prefKey + "TotalDamageDealt", 0);
    Globals.playerStats.totalRevived        = PlayerPrefs.GetInt(prefKey + "TotalRevived", 0);
    Globals.playerStats.totalUpgradesPerformed = PlayerPrefs.GetInt(prefKey + "TotalUpgradesPerformed", 0);

    // These two date keys carry no prefKey on either load or save. Changing only one side would
    // lose the stored value. If a key is absent, the field keeps its current value.
    if (PlayerPrefs.GetString("LastTreasureGeneration", string.Empty) != string.Empty) {
      // The value is stored as a DateTime.ToBinary() number in decimal text. FromBinary restores
      // both the time and its Kind.
      Globals.playerStats.lastTreasureGeneration = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastTreasureGeneration", string.Empty)));
    }
    if (PlayerPrefs.GetString("NextShopRefresh", string.Empty) != string.Empty) {
      Globals.playerStats.nextShopRefresh = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("NextShopRefresh", string.Empty)));
    }

    Globals.playerStats.questMonstersKilled = PlayerPrefs.GetInt(prefKey + "QuestMonstersKilled", 0);
    Globals.playerStats.questHPHealed = PlayerPrefs.GetInt(prefKey + "QuestHPHealed", 0);
    Globals.playerStats.questGoldCollected = PlayerPrefs.GetInt(prefKey + "QuestGoldCollected", 0);
    Globals.playerStats.questGoldSpent = PlayerPrefs.GetInt(prefKey + "QuestGoldSpent", 0);
    Globals.playerStats.questResourcesCollected = PlayerPrefs.GetInt(prefKey + "QuestResourcesCollected", 0);
    Globals.playerStats.questResourcesSpent = PlayerPrefs.GetInt(prefKey + "QuestResourcesSpent", 0);
    Globals.playerStats.questDamageDealt = PlayerPrefs.GetInt(prefKey + "QuestDamageDealt", 0);
    Globals.playerStats.questUpgradedTimes = PlayerPrefs.GetInt(prefKey + "QuestUpgradedTimes", 0);
    Globals.playerStats.questRevivedTimes = PlayerPrefs.GetInt(prefKey + "QuestRevivedTimes", 0);
  }//LoadAll
  
  /** <summary>
    * Loads all ShopManager items specific values from PlayerPrefs into Globals.
    * Loads all shop-offer items.
    */
  public static void LoadShopOffer() {
    
    // Slot counts come from ShopManager.instance, so it must already exist. The Globals arrays
    // must be at least that long.
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsGems.Length; indSlot++) {
      Globals.playerStats.shopGemsTypes[indSlot] = PlayerPrefs.GetInt(prefKey + "ShopGemsTypes" + (indSlot + 1).ToString(), 0);
    }
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsGems.Length; indSlot++) {
      Globals.playerStats.shopGemsQuantities[indSlot] = PlayerPrefs.GetInt(prefKey + "ShopGemsQuantities" + (indSlot + 1).ToString(), 0);
    }
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsMaterials.Length; indSlot++) {
      Globals.playerStats.shopMaterialsTypes[indSlot] = PlayerPrefs.GetInt(prefKey + "ShopMaterialsTypes" + (indSlot + 1).ToString(), 0);
    }
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsMaterials.Length; indSlot++) {
      Globals.playerStats.shopMaterialsQuantities[indSlot] = PlayerPrefs.GetInt(prefKey + "ShopMaterialsQuantities" + (indSlot + 1).ToString(), 0);
    }
    // With no default given, a missing key reads as 0.
    Globals.playerStats.shopSlotInSale = PlayerPrefs.GetInt(prefKey + "ShopSlotInSale");
  }//LoadShopOffer


  /** <summary>
    * Load string, must be filled with values in 3 digits format (001,002,...)
    * Parse string & extract values
    * NOTE: this method always return _objectsCount byte array, even if string is empty.
    */
  public static byte[] LoadBytesArray(int _objectsCount, string _prefsKey) {
    // Each entry is exactly 3 decimal characters, so the stored length must be a multiple of 3.
    // Example: "001002" with a count of 3 gives [1, 2, 0].
    byte[] tempArray = new byte[_objectsCount];
    string store_bytesString = PlayerPrefs.GetString(prefKey + _prefsKey, string.Empty);

    for (int i = 0; i < _objectsCount; i++) {
      if (i * 3 < store_bytesString.Length) {
          // Text outside 0..255 or containing non-digits makes Convert.ToByte throw.
          tempArray[i] = Convert.ToByte(store_bytesString.Substring(i * 3, 3));
      } else {
        // Entries past the end of the stored string read as 0. This lets the array grow after new
        // objects are added.
        tempArray[i] = Convert.ToByte("000");
      }
    }
    return tempArray;
  }

  /** <summary>
    * Loads '_statesArray' from player prefs. Assumes that players prefs keys indexing starts from 1.
    * This method loads given _statesArray from preferences. Load from preferences is performed as follows:
    *  -. determine number of objects to load
    *  -. allocate array of determined size
    *  -. for each object read its state from preferences. Boolean is actually int: 0 - not visited, 1 - visited.
    */
  public static void LoadIndexedArray(int _highestIndex, ExistIndexInArray _existIndexDelegate, out int[] _statesArray, string _prefsKey) {
    // determine number of objects to load and allocate space
    _statesArray = new int[_highestIndex];

    var prefsString = PlayerPrefs.GetString(prefKey + _prefsKey, string.Empty);
    // This is the number of stored 5-character entries. Example: a 15-character string holds 3
    // entries.
    var prefsStringLength = prefsString.Length / 5;

    // for each object load its state from prefs
    for (int i = 0; i < _statesArray.Length; i++) {
      _statesArray[i] = 0; // make sure state set to 0 for objects that are not in the prefs, when adding new content to the game

      // check if object with current index exists in the game and state for this object exists in prefs
      // state for particular object may not exists if new content were added and it's being loaded for the first time
      if (_existIndexDelegate(i + 1) && prefsStringLength > i) {
        // Entry i sits at characters i*5 to i*5+4. Example: "0000100000" gives [1, 0]. An entry
        // skipped by the delegate stays 0 but still takes up its 5 characters.
        _statesArray[i] = Convert.ToInt32(prefsString.Substring(i * 5, 5));
      }
    }
  }

  /**//////////SAVE///////////**/
  public static void SaveAll () {
    // Both setters are passed false so that a single Save at the end writes everything.
    SaveGold(false);
    SaveOptions(false);
    PlayerPrefs.Save();
  }
  public static void SaveGold (bool _withSave) {
    // Gold and the character stats go through ObscuredPrefs. Each key must be read back through
    // the same store, otherwise it loads as its default.
    ObscuredPrefs.SetInt(prefKey + "Gold", Globals.playerStats.gold);
    if (_withSave) {
      ObscuredPrefs.Save();
    }
  }
  public static void SaveExp (int _characterIndex, bool _withSave) {
    // _characterIndex is 1-based: the key uses it as given and the array uses index - 1. Passing 0
    // throws IndexOutOfRangeException.
    ObscuredPrefs.SetInt(prefKey + "EXP" + _characterIndex.ToString(), Globals.playerStats.exp[_characterIndex - 1]);
    if (_withSave) {
      ObscuredPrefs.Save();
    }
  }
  public static void SaveLevel (int _characterIndex, bool _withSave) {
    ObscuredPrefs.SetInt(prefKey + "Level" + _characterIndex.ToString(), Globals.playerStats.level[_characterIndex - 1]);
    if (_withSave) {
      ObscuredPrefs.Save();
    }
  }
  public static void SaveStrength (int _characterIndex, bool _withSave) {
    ObscuredPrefs.SetInt(prefKey + "STR" + _characterIndex.ToString(), Globals.playerStats.strength[_characterIndex - 1]);
    if (_withSave) {
      ObscuredPrefs.Save();
    }
  }
  public static void SaveHP (int _characterIndex, bool _withSave) {
    ObscuredPrefs.SetInt(prefKey + "HP" + _characterIndex.ToString(), Globals.playerStats.HP[_characterIndex - 1]);
    if (_withSave) {
      ObscuredPrefs.Save();
    }
  }
  public static void SaveInitiative (int _characterIndex, bool _withSave) {
    ObscuredPrefs.SetInt(prefKey + "INI" + _characterIndex.ToString(), Globals.playerStats.initiative[_characterIndex - 1]);
    if (_withSave) {
      ObscuredPrefs.Save();
    }
  }
  public static void SaveUnlockedCharacter (int _characterIndex, bool _withSave) {
    // This uses plain PlayerPrefs to match LoadAll. A true _withSave flushes PlayerPrefs, not
    // ObscuredPrefs.
    PlayerPrefs.SetInt(prefKey + "UnlockedCharacter" + _characterIndex.ToString(), Globals.playerStats.unlockedCharacter[_characterIndex - 1]);
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }

  public static void SaveSelectedCharacter (bool _withSave) {
    PlayerPrefs.SetInt(prefKey + "Character", Globals.playerStats.selectedChar);
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }

  public static void SaveFinishedDungeon (bool _withSave) {
    ObscuredPrefs.SetInt(prefKey + "LocationsFinished", Globals.playerStats.finishedDungeon);
    if (_withSave) {
      ObscuredPrefs.Save();
    }
  }
  /// <summary>
  /// Unlike most setters here, this flushes by default.
  /// </summary>
  public static void SaveOptions (bool _withSave = true) {
    PlayerPrefs.SetInt(prefKey + "Sounds", (Globals.playerStats.sounds ? 1 : 0));
    PlayerPrefs.SetInt(prefKey + "Music", (Globals.playerStats.music ? 1 : 0));
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }
  public static void SaveDoubleGold (bool _withSave) {
    PlayerPrefs.SetInt(prefKey + "DoubleGold", (Globals.playerStats.doubleGold ? 1 : 0));
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }
  public static void SaveReviewed (bool _withSave) {
    PlayerPrefs.SetInt(prefKey + "Reviewed", (Globals.playerStats.reviewed ? 1 : 0));
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }
  public static void SaveWatchedAdInShop (bool _withSave) {
    PlayerPrefs.SetInt(prefKey + "WatchedAdInShop", (Globals.playerStats.watchedAdInShop ? 1 : 0));
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }
  public static void SaveWatchedAdInGame (bool _withSave) {
    PlayerPrefs.SetInt(prefKey + "WatchedAdInGame", (Globals.playerStats.watchedAdInGame ? 1 : 0));
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }

  /** <summary>
    * Saves state of the indexed array.
    * Boolean as in LoadIndexedArray is saved as integer: 1 for 'true' and 0 for 'false'.
    */
  public static void SaveIndexedArray(int _highestIndex, int[] _statesArray, string _prefsKey, bool _withSave) {
    StringBuilder prefsInput = new StringBuilder();

    for (int i = 0; i < _highestIndex; i++) {
      // A shorter array is padded with zero entries up to _highestIndex. A longer one is cut off
      // at _highestIndex.
      if (_statesArray.Length > i) {
        // Every value must be in 0..99999 to take exactly 5 characters. Example: 42 becomes
        // "00042". Any other length shifts every later entry when loaded.
        prefsInput.Append(_statesArray[i].ToString("D5"));
      }
      else {
        prefsInput.Append("00000"); // default state of new objects
      }
    }

    PlayerPrefs.SetString(prefKey + _prefsKey, prefsInput.ToString());

    if (_withSave) {
      PlayerPrefs.Save();
    }
  }

  /** <summary>
    * Save byte array = set of bytes in 000 format in string.
    * If flag (_onlyHigherValues) set, only bytes with high value will be assigned (used for QUESTs).
    */
  public static void SaveBytesArray(byte[] _array, string _keyString, int _entryIndex, byte _value, bool _withSave = true, bool _onlyHigherValues = false) {
    bool doSaving = true;
    // reset, completed, and claimed quest entry values can only be increased.
    // if entry value is lower, do not save this value in prefs. Convert to byte since array has byte length.
    if (_onlyHigherValues && _value <= _array[_entryIndex - 1]) {
      doSaving = false;
    }

    if (doSaving) {
      // The caller's array is updated in place before it is written out.
      _array[_entryIndex - 1] = _value;

      //save series of bytes (0/1...) for active quests of current type
      //convert array to string (3 digits format - padding needed)
      StringBuilder arrayString = new StringBuilder();

      for (int i = 0; i < _array.Length; i++) {
        // "D3" matches the 3-character slots read by LoadBytesArray. Since a byte is at most 255,
        // each entry always fits.
        arrayString.Append(_array[i].ToString("D3"));
      }

      //save bytes in string format using key for current quests type
      PlayerPrefs.SetString(prefKey + _keyString, arrayString.ToString());
    
      if (_withSave) {
        PlayerPrefs.Save();
      }
    }
  }
  public static void SaveStatistics (bool _withSave = true) {
    PlayerPrefs.SetInt(prefKey + "TotalMonstersKilled", Globals.playerStats.totalMonstersKilled);
    PlayerPrefs.SetInt(prefKey + "TotalHPHealed", Globals.playerStats.totalHPHealed);
    PlayerPrefs.SetInt(prefKey + "TotalGoldCollected", Globals.playerStats.totalGoldCollected);
    PlayerPrefs.SetInt(prefKey + "TotalGoldSpent", Globals.playerStats.totalGoldSpent);
    PlayerPrefs.SetInt(prefKey + "TotalRecourcesCollected", Globals.playerStats.totalRecourcesCollected);
    PlayerPrefs.SetInt(prefKey + "TotalRecourcesSpent", Globals.playerStats.totalRecourcesSpent);
    PlayerPrefs.SetInt(prefKey + "TotalDamageDealt", Globals.playerStats.totalDamageDealt);
    PlayerPrefs.SetInt(prefKey + "TotalRevived", Globals.playerStats.totalRevived);
    PlayerPrefs.SetInt(prefKey + "TotalUpgradesPerformed", Globals.playerStats.totalUpgradesPerformed);
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }
  /** <summary>
    * Saves quests data into prefs.
    */
  public static void SaveQuests(bool _withSave) {
    PlayerPrefs.SetInt(prefKey + "QuestMonstersKilled",       Globals.playerStats.questMonstersKilled);
    PlayerPrefs.SetInt(prefKey + "QuestHPHealed",             Globals.playerStats.questHPHealed);
    PlayerPrefs.SetInt(prefKey + "QuestGoldCollected",        Globals.playerStats.questGoldCollected);
    PlayerPrefs.SetInt(prefKey + "QuestGoldSpent",            Globals.playerStats.questGoldSpent);
    PlayerPrefs.SetInt(prefKey + "QuestResourcesCollected",   Globals.playerStats.questResourcesCollected);
    PlayerPrefs.SetInt(prefKey + "QuestResourcesSpent",       Globals.playerStats.questResourcesSpent);
    PlayerPrefs.SetInt(prefKey + "QuestDamageDealt",          Globals.playerStats.questDamageDealt);
    PlayerPrefs.SetInt(prefKey + "QuestUpgradedTimes",        Globals.playerStats.questUpgradedTimes);
    PlayerPrefs.SetInt(prefKey + "QuestRevivedTimes",         Globals.playerStats.questRevivedTimes);
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }
  public static void SaveLastTreasureGeneration(bool _withSave = true) {
    // Saved under an unprefixed key, matching LoadAll.
    PlayerPrefs.SetString("LastTreasureGeneration", DateTime.Now.ToBinary().ToString());
    if (_withSave) {
      PlayerPrefs.Save();
    }
    // The in-memory time comes from a separate DateTime.Now call made after the prefs write.
    Globals.playerStats.lastTreasureGeneration = DateTime.Now;
  }
  public static void SaveLastShopRefresh(bool _withSave) {
    // This writes nextShopRefresh, which LoadAll reads back under the same unprefixed key.
    PlayerPrefs.SetString("NextShopRefresh", Globals.playerStats.nextShopRefresh.ToBinary().ToString());
    if (_withSave) {
      PlayerPrefs.Save();
    }
  }
  /** <summary>
    * Saves shop-offer items.
    */
  public static void SaveShopOffer(bool _withSave) {
    // Key names and slot counts must match LoadShopOffer, or slots reload as 0.
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsGems.Length; indSlot++) {
      PlayerPrefs.SetInt(prefKey + "ShopGemsTypes" + (indSlot + 1).ToString(), Globals.playerStats.shopGemsTypes[indSlot]);
    }
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsGems.Length; indSlot++) {
      PlayerPrefs.SetInt(prefKey + "ShopGemsQuantities" + (indSlot + 1).ToString(), Globals.playerStats.shopGemsQuantities[indSlot]);
    }
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsMaterials.Length; indSlot++) {
      PlayerPrefs.SetInt(prefKey + "ShopMaterialsTypes" + (indSlot + 1).ToString(), Globals.playerStats.shopMaterialsTypes[indSlot]);
    }
    for (int indSlot = 0; indSlot < ShopManager.instance.shopSlotsMaterials.Length; indSlot++) {
      PlayerPrefs.SetInt(prefKey + "ShopMaterialsQuantities" + (indSlot + 1).ToString(), Globals.playerStats.shopMaterialsQuantities[indSlot]);
    }
    PlayerPrefs.SetInt(prefKey + "ShopSlotInSale", Globals.playerStats.shopSlotInSale);

    if (_withSave) {
      PlayerPrefs.Save();
    }
  }




  /** <summary>
    * Get from Prefs instance of the LocalQuest stored under _index and return it (null if none).
    * To deserialize use BinaryFormatter and cast it to LocalQuest type.
    */
  public static LocalQuest LoadLocalQuest(int _index) {
    // This stays null if the key is missing, deserialization throws, or the stored object is not a
    // LocalQuest.
    LocalQuest loadedQuest = null;

    // read in localQuest 'quest byte array' from prefs
    string serializedQuest = PlayerPrefs.GetString(prefKey + "LocalQuest" + _index, string.Empty);

    // if no such string, all done, hence do nothing; otherwise read binary stream and deserialize it into quest instance
    if (!serializedQuest.Equals(string.Empty)) {
      // prepare binary formatter and memory stream for the deserialization
      BinaryFormatter binaryFormatter = new BinaryFormatter();                  
      // A stored string that is not valid Base64 throws here, outside the try below.
      MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(serializedQuest));

      // try to deserialize and cast to LocalQuest type
      try {
        // "as" yields null when the type differs, and the empty catch turns corrupt data into null
        // as well.
        loadedQuest = binaryFormatter.Deserialize(memoryStream) as LocalQuest;
      }
      catch {
      }
      
    }
    return loadedQuest;
  }

  /** <summary>
    * Serialize given quest to binary and save it into PlayerPrefs so game can resume if exits suddenly.
    */
  public static void SaveLocalQuest (LocalQuest _quest, int _index) {
    // use memory stream to save localQuest to it
    MemoryStream memoryStream = new MemoryStream();
    BinaryFormatter binaryFormatter = new BinaryFormatter ();
    // The quest's type must be marked [Serializable], or BinaryFormatter throws.
    binaryFormatter.Serialize(memoryStream, _quest);
    
    // convert memory stream to byte array and then to string for preferences
    string serializedQuest = Convert.ToBase64String(memoryStream.ToArray());

    // store to preferences.
    // NOTE: since saving is done as soon as new quest were offered to the player,
    // Prefs.Save() function called in here.
    PlayerPrefs.SetString(prefKey + "LocalQuest" + _index, serializedQuest);
    // This always flushes, whatever the other save settings.
    PlayerPrefs.Save();
  }
}//LoadSave
