// Stand-in for the Google Play Games sign-in and saved-game service: sign-in succeeds; saved games are byte arrays kept by name in memory (opening a missing one makes it, empty); callbacks are answered at once.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    // Holds the enum so that `SavedGame.ConflictResolutionStrategy` resolves through `using GooglePlayGames;`.
    public static class SavedGame
    {
        public enum ConflictResolutionStrategy { UseLongestPlaytime }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly SavedGameClient savedGames = new SavedGameClient();

        public ILocalUser localUser { get; } = new LocalUser();

        public ISavedGameClient SavedGame { get { return savedGames; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        public static void Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, BadInputError }

    public interface ISavedGameMetadata { }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            global::GooglePlayGames.SavedGame.ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    public class SavedGameMetadataUpdate
    {
        public string description;

        public class Builder
        {
            string description;
            public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { description = description }; }
        }
    }

    class SavedGameMetadata : ISavedGameMetadata
    {
        public string filename;
        public string description;
    }

    class SavedGameClient : ISavedGameClient
    {
        readonly Dictionary<string, byte[]> saves = new Dictionary<string, byte[]>();

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            global::GooglePlayGames.SavedGame.ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!saves.ContainsKey(filename)) saves[filename] = new byte[0];
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata { filename = filename });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameMetadata meta = (SavedGameMetadata)metadata;
            saves[meta.filename] = (byte[])updatedBinaryData.Clone();
            meta.description = updateForMetadata.description;
            callback(SavedGameRequestStatus.Success, meta);
        }

        // A save that was opened and never committed holds no bytes; one never opened is answered as an error.
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            byte[] data;
            if (saves.TryGetValue(((SavedGameMetadata)metadata).filename, out data))
                completedCallback(SavedGameRequestStatus.Success, (byte[])data.Clone());
            else
                completedCallback(SavedGameRequestStatus.BadInputError, null);
        }
    }
}
