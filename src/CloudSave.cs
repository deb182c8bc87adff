/*
 * Backs up and restores player progress through Google Play Games saved games. Start activates
 * Play Games with saved games enabled, and Show signs the user in and enables the buttons. The
 * save or load button records the direction in isSaving, then opens a confirm window whose
 * confirmation calls OpenSaveFile. Its callback SaveGameOpened either commits the serialized
 * Globals.playerStats or reads the snapshot back, deserializes it and writes it to device storage.
 * Each step reports through SetMessageStatus, and a successful restore offers RestartGame.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;


public class CloudSave : MonoBehaviour
{
    public MenuWindow menuWindow;
    public MenuWindow confirmWindow;
    public MenuWindow restartGame;
    public Button saveButton;
    public Button loadButton;
    public Button closeButtonn;
    public Text statusText;
    public Text confirmText;
    /// <summary>
    /// Set by SaveGameToCloud or LoadGameFromCloud before the confirm window, and read by
    /// SaveGameOpened to choose between committing and reading, since one open callback serves both
    /// directions.
    /// </summary>
    bool isSaving;
    string saveFileName = "DungeonKnightsSave";

	void Start()
    {
        // Saved games are enabled because OpenSaveFile uses the SavedGame client; Activate makes
        // Play Games the Social.Active platform, which is why later code can cast Social.Active to
        // PlayGamesPlatform.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    public void Show()
    {
        menuWindow.Show();
        // All buttons, close included, stay disabled while sign-in is pending; the result
        // re-enables close on either outcome, and save and load only on success.
        SetMessageStatus(false, false, "Connecting...", Color.red, false);

        if (Social.localUser.authenticated)
        {
            // user is already connected
            SetMessageStatus(true, true, String.Empty, Color.white, true);
        }
        else
        {
            // connect user
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    // Sign in successful
                    SetMessageStatus(true, true, String.Empty, Color.white, true);
                }
                else
                {
                    // Sign in failed
                    SetMessageStatus(false, false, "Authentication failed. Please check your internet connection.", Color.red, true);
                }
            });
        }
    }

    public void SaveGameToCloud()
    {
        isSaving = true;
        confirmText.text = "Do you wish to backup your progress to the cloud?";
        confirmWindow.Show();
    }

    public void LoadGameFromCloud()
    {
        isSaving = false;
        confirmText.text = "Do you really wish to retrieve backuped data from the cloud?";
        confirmWindow.Show();
    }

    /// <summary>
    /// Parameter order is save button, load button, status text, colour, close button. The status
    /// label is hidden when the text is empty, so String.Empty clears the message.
    /// </summary>
    void SetMessageStatus(bool _saveButton, bool _loadButton, string _text, Color _color, bool _closeButton)
    {
        closeButtonn.interactable = _closeButton;
        saveButton.interactable = _saveButton;
        loadButton.interactable = _loadButton;
        statusText.text = _text;
        statusText.color = _color;
        statusText.enabled = (_text != String.Empty);
    }
    
    public void OpenSaveFile()
    {
        confirmWindow.Hide();

        // When local and cloud copies conflict, the one with the longest playtime is kept
        // automatically; the outcome arrives in SaveGameOpened.
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(saveFileName,
                DataSource.ReadCacheOrNetwork,
                SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
                SaveGameOpened);
        }
        else
        {
            SetMessageStatus(false, false, "Not connected.", Color.red, true);
        }
    }

    void SaveGameOpened(SavedGameRequestStatus _status, ISavedGameMetadata _meta)
    {
        if (_status == SavedGameRequestStatus.Success)
        {
            if (isSaving)
            {
                SetMessageStatus(false, false, "Saving data...", Color.white, false);
                // GetSaveString returns Base64, which is plain ASCII, so ASCII encoding keeps
                // every character; the description is stamped with the local time of the backup.
                byte[] myData = System.Text.Encoding.ASCII.GetBytes(GetSaveString());
                SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
                    .WithUpdatedDescription(System.DateTime.Now.ToString())
                    .Build();

                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(_meta, update, myData, SaveUpdate);
            }
            else
            {
                SetMessageStatus(false, false, "Reading data...", Color.white, false);
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(_meta, SaveRead);
            }
        }
        else 
        {
            if (isSaving)
            {
                SetMessageStatus(false, false, "Backup failed.", Color.red, true);
            }
            else
            {
                SetMessageStatus(false, false, "Loading backup failed.", Color.red, true);
            }
        }
    }

     void SaveRead(SavedGameRequestStatus _status, byte[] _data)
     {
        // A successful read that returns no bytes counts as a failure, since there is nothing to
        // deserialize.
        if (_status == SavedGameRequestStatus.Success && _data.Length > 0)
        {
            string dataString = System.Text.Encoding.ASCII.GetString(_data);
            LoadSaveString(dataString);
        }
        else
        {
            SetMessageStatus(false, false, "Loading backup data failed.", Color.red, true);
        }
     }

    void SaveUpdate(SavedGameRequestStatus _status, ISavedGameMetadata _meta)
    {
        if (_status == SavedGameRequestStatus.Success)
        {
            SetMessageStatus(false, false, "Backup was successful.", Color.green, true);
        }
        else
        {
            SetMessageStatus(false, false, "Backup failed.", Color.red, true);
        }
    }

    /// <summary>
    /// Reverses GetSaveString: Base64 text to bytes, then BinaryFormatter back to PlayerStats,
    /// which replaces the global progress before it is written to the device. A result that is not
    /// a PlayerStats becomes null through the as cast, and decoding errors are not caught here.
    /// </summary>
    public void LoadSaveString(string _save)
    {
        // create binary formatter and stream
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream(Convert.FromBase64String(_save));
        // deserialize progress
        Globals.playerStats = bf.Deserialize(ms) as PlayerStats;

        if (SaveToDevice())
        {
            SetMessageStatus(false, false, "Loading backup successful.", Color.green, true);
            // The restored values are only persisted, not applied to running scenes; the restart
            // window leads to RestartGame.
            restartGame.Show();
        }
        else
        {
            SetMessageStatus(false, false, "Loading backup data failed.", Color.red, true);
        }
    }
		
    /// <summary>
    /// Serializes the whole Globals.playerStats graph, which needs PlayerStats to be Serializable,
    /// and wraps the bytes in Base64 so they travel as text.
    /// </summary>
    string GetSaveString()
    {
        // create binary formatter and stream
        MemoryStream ms = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();
        // serialize progress
        bf.Serialize(ms, Globals.playerStats);
        // create save string
        return Convert.ToBase64String(ms.ToArray());
    }

    /// <summary>
    /// Writes restored progress locally through LoadSave: per-character values by 1-based number (i
    /// + 1 for slot i), then gems, materials and equipment levels as indexed arrays, then
    /// artefacts. Any exception in the sequence is caught and reported as false.
    /// </summary>
    bool SaveToDevice()
    {
        try
        {
            LoadSave.SaveGold(true);
            LoadSave.SaveSelectedCharacter(true);
            LoadSave.SaveFinishedDungeon(true);
            LoadSave.SaveOptions(true);
            LoadSave.SaveDoubleGold(true);
            LoadSave.SaveReviewed(true);
            LoadSave.SaveStatistics(true);
            LoadSave.SaveQuests(true);

            for (int i = 0; i < Globals.playerStats.exp.Length; i++)
            {
                LoadSave.SaveExp(i + 1, true);
            }
            for (int i = 0; i < Globals.playerStats.level.Length; i++)
            {
                LoadSave.SaveLevel(i + 1, true);
            }
            for (int i = 0; i < Globals.playerStats.strength.Length; i++)
            {
                LoadSave.SaveStrength(i + 1, true);
            }
            for (int i = 0; i < Globals.playerStats.HP.Length; i++)
            {
                LoadSave.SaveHP(i + 1, true);
            }
            for (int i = 0; i < Globals.playerStats.unlockedCharacter.Length; i++)
            {
                LoadSave.SaveUnlockedCharacter(i + 1, true);
            }

            LoadSave.SaveIndexedArray(TreasureManager.instance.FindHighestIndex(TreasureManager.instance.gems), Globals.playerStats.gems, TreasureManager.instance.keyGems, true);
            LoadSave.SaveIndexedArray(TreasureManager.instance.FindHighestIndex(TreasureManager.instance.materials), Globals.playerStats.materials, TreasureManager.instance.keyMaterials, true);
            LoadSave.SaveIndexedArray(EquipmentManager.instance.FindHighestIndex(EquipmentManager.instance.equipment), Globals.playerStats.equipmentLevels, "EquipmentLevels", true);

            // save artefacts
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < Globals.playerStats.artefacts.Length; i = i + 1)
            {
                // Each artefact byte becomes exactly three digits, e.g. 7 gives "007" and 123
                // gives "123", so the string holds three characters per artefact.
                stringBuilder.Append(Globals.playerStats.artefacts[i].ToString("D3"));
            }
            PlayerPrefs.SetString("Artefacts", stringBuilder.ToString());

            // set new value set
            Globals.playerStats.exp = new ObscuredInt[Globals.NumberOfCharacters];
            // Together with exp above, the per-character arrays become fresh zeroed arrays of
            // NumberOfCharacters entries, so playerStats no longer holds the restored values for
            // these fields.
            Globals.playerStats.level = new ObscuredInt[Globals.NumberOfCharacters];
            Globals.playerStats.HP = new ObscuredInt[Globals.NumberOfCharacters];
            Globals.playerStats.strength = new ObscuredInt[Globals.NumberOfCharacters];
            Globals.playerStats.initiative = new ObscuredInt[Globals.NumberOfCharacters];
            Globals.playerStats.unlockedCharacter = new int[Globals.NumberOfCharacters];
            
            return true;
        }
        catch
        {
            return false;
        }
    }

    public void RestartGame()
    {
        // Destroys the game manager's immortals object if present, then stops the music and
        // reloads the scene at build index 0.
        if (GameManager.instance.immortals != null)
        {
            Destroy(GameManager.instance.immortals);
        }
        SoundManager.instance.StopMusic();
        SceneManager.LoadSceneAsync(0);
    }
}
