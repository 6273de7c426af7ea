/*
 * Holds the game's process-wide state as static fields: server config, the current player, song
 * and item catalogs, and localized texts, which other code reads and assigns directly. Song
 * metadata is kept both as a list and as an id-keyed dictionary; assigning the list through
 * SongMetaDatas rebuilds the dictionary that GetSongMetaData reads. Many small get/set pairs
 * persist settings in PlayerPrefs, and each setter calls PlayerPrefs.Save at once so the value is
 * on disk before returning. Logout resets the stored id and token, then reloads the title scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JLSGUbWRWlHBPFk832;

public class GlobalVariables {
	public const int versionCode = 71;
	public const string versionName = "1.7.8";
	public const string photonConfigCode = "51";
	public const float defaultNoteSpeed = 1.75F;
	public const string apiHost = photonConfigCode;

	public const string isNoteEffectEnabledPrefsKey = "show_note_effect";
	public const string answerSoundVolumeKey = "SettingsMenu_answerSoundVolume";
	public const string PlayerPrefs_Calibration = "CalibrationTime";
	/// <summary>
	/// Declared static readonly rather than const because its value comes from a method call, which
	/// C# does not allow in a const initializer.
	/// </summary>
	public static readonly string PLAYER_PREFERENCE_RESULT_SCENE_APPEAR_COUNT = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258138);

	/// <summary>
	/// These constants copy the Rank constants, so both names always hold the same string.
	/// </summary>
	public const string RANK_SSS = Rank.sss;
	public const string RANK_SS = Rank.ss;
	public const string RANK_S = Rank.s;
	public const string RANK_A = Rank.a;
	public const string RANK_B = Rank.b;
	public const string RANK_C = Rank.c;
	public const string RANK_D = Rank.d;
	public const string RANK_F = Rank.f;

	public static string environment;
	public static bool chinaProof;
	public static Language language;
	
	public static GlobalConfig config;
	public static NewsConfig news;
	public static ArenaWeek currentArenaWeek;

	public static Player player;
	public static Play play;
	public static ArenaTicket arenaTicket;
    public static PlayerCollectionEvent playerCollectionEvent;
    public static long adChestId;
    public static bool playerBoundToFacebook;
	public static bool playerBoundToGoogle;
	public static string playerBoundGoogleId;
	
    public static Dictionary<string, Text> texts;
    public static Dictionary<string, ImageProfile> imageProfiles;
    public static List<Mail> mails;
    public static List<Mission> missions;
    public static Dictionary<int, CollectionEvent> collectionEvents;
    public static Dictionary<int, PlayerSongProgress> songProgresses;
    public static Dictionary<int, PlayerItem> playerItems;
    public static Dictionary<string, MultiLanguageString> overridingLocalization;
    public static List<DownloadDialogHint> downloadDialogHints;
    public static Dictionary<int, Item> items;

    /// <summary>
    /// Backing list for SongMetaDatas; it stays null until the setter is first used.
    /// </summary>
    private static List<SongMetaData> songMetaDatas;
    public static List<SongMetaData> SongMetaDatas {
        get {
            return songMetaDatas;
        }
        // Assigning a new list immediately rebuilds the id lookup, so GetSongMetaData sees the new
        // songs without a separate refresh call.
        set {
            songMetaDatas = value;
            RefreshSongMetaDataDictionary();
        }
    }
    public static List<Merchandise> merchandises;
    /// <summary>
    /// Lookup by song id derived from songMetaDatas; it is rebuilt, never edited entry by entry.
    /// </summary>
    private static Dictionary<int, SongMetaData> songMetaDataDictionary;
    public static List<PlayerBillingOffer> billingOffers;

    /// <summary>
    /// Only the collections created here start non-null; mails, missions, merchandises,
    /// billingOffers, downloadDialogHints and songMetaDatas stay null until assigned, so code that
    /// reads them earlier gets a NullReferenceException.
    /// </summary>
    static GlobalVariables() {
        texts = new Dictionary<string, Text>();
        imageProfiles = new Dictionary<string, ImageProfile>();
        environment = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246314);
        chinaProof = false;
        overridingLocalization = new Dictionary<string, MultiLanguageString>();
        songMetaDataDictionary = new Dictionary<int, SongMetaData>();
        items = new Dictionary<int, Item>();
        playerItems = new Dictionary<int, PlayerItem>();
        songProgresses = new Dictionary<int, PlayerSongProgress>();
        collectionEvents = new Dictionary<int, CollectionEvent>();
    }

    /// <summary>
    /// Rebuilds the lookup from scratch; if two entries share an id, the later one in the list wins
    /// because the indexer overwrites. A null songMetaDatas makes the foreach throw.
    /// </summary>
    private static void RefreshSongMetaDataDictionary() {
        songMetaDataDictionary.Clear();
        foreach(SongMetaData songMetaData in songMetaDatas) {
            songMetaDataDictionary[songMetaData.id] = songMetaData;
        }
    }

    /// <summary>
    /// A miss triggers a full rebuild, which picks up songs added to the list in place without
    /// going through the setter. If the id is still absent, TryGetValue leaves the result null,
    /// which is returned.
    /// </summary>
    public static SongMetaData GetSongMetaData(int songId) {
        SongMetaData songMetaData;
        if(!songMetaDataDictionary.ContainsKey(songId)) {
            RefreshSongMetaDataDictionary();
        }
        songMetaDataDictionary.TryGetValue(songId, out songMetaData);
        return songMetaData;
    }

    /// <summary>
    /// Draws uniformly from the whole list and retries until it lands on an entry with openForArena
    /// set. It needs a non-empty list with at least one such entry; the loop has no retry limit.
    /// </summary>
    public static SongMetaData GetRandomSongMetaData() {
        SongMetaData songMetaData;
        do {
            songMetaData = songMetaDatas[UnityEngine.Random.Range(0, songMetaDatas.Count)];
        } while(!songMetaData.openForArena);
        return songMetaData;
    }

    /// <summary>
    /// Merchandise is offered only while its song or item is still locked; any type other than Song
    /// or Item is never available.
    /// </summary>
    public static bool IsMerchandiseAvailableToPlayer(Merchandise merchandise) {
        if(merchandise.type == Merchandise.Type.Song) {
            return !IsSongUnlocked(merchandise.parameter);
        }
        else if(merchandise.type == Merchandise.Type.Item) {
            return !IsItemUnlocked(merchandise.parameter);
        }
        return false;
    }

    /// <summary>
    /// A song with no progress entry counts as locked, the same as one whose entry has unlocked
    /// false.
    /// </summary>
    public static bool IsSongUnlocked(int songId) {
        return songProgresses.ContainsKey(songId) && songProgresses[songId].unlocked;
    }

    public static bool IsItemUnlocked(int itemId) {
        return playerItems.ContainsKey(itemId) && playerItems[itemId].unlocked;
    }

    public static void SetPlayerId(int playerId) {
        // The player id defaults to 0 when nothing is stored, and Logout writes 0, so 0 means no
        // signed-in player.
        PlayerPrefs.SetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246326), playerId);
        PlayerPrefs.Save();
    }

    public static int GetPlayerId() {
        return PlayerPrefs.GetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246326), 0);
    }

    public static void SetAccessToken(string accessToken) {
        PlayerPrefs.SetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(156522), accessToken);
        PlayerPrefs.Save();
    }

    public static string GetAccessToken() {
        return PlayerPrefs.GetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(156522), String.Empty);
    }

    /// <summary>
    /// A mission counts as read when its id matches any of the three stored ids. Example: stored
    /// ids 5, 7 and 9 with missions 5, 8 and 12 gives 2 unread. long.Parse throws a FormatException
    /// if a stored value is not numeric, and a null missions list makes the loop throw.
    /// </summary>
    public static int GetUnreadMissionCount() {
        int unreadCount = 0;

        long[] lastReadIds = new long[3];
        lastReadIds[0] = long.Parse(PlayerPrefs.GetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246348), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(9786)));
        lastReadIds[1] = long.Parse(PlayerPrefs.GetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246386), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(9786)));
        lastReadIds[2] = long.Parse(PlayerPrefs.GetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246424), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(9786)));

        foreach(Mission mission in missions) {
            bool read = false;
            for(int i = 0; i < 3; ++i) {
                if(mission.id == lastReadIds[i]) {
                    read = true;
                    break;
                }
            }
            if(!read) {
                ++unreadCount;
            }
        }

        return unreadCount;
    }

    /// <summary>
    /// Stores the ids of the first three missions under the key prefix followed by 0, 1 and 2.
    /// Slots beyond missions.Count get the same value GetUnreadMissionCount uses as its default, so
    /// a list of one mission writes its id to slot 0 and that default to slots 1 and 2.
    /// </summary>
    public static void SetAllMissionRead() {
        for(int i = 0; i < 3; ++i) {
            if(i < missions.Count) {
                Mission mission = missions[i];
                PlayerPrefs.SetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246462) + i, string.Empty + mission.id);
            }
            else {
                PlayerPrefs.SetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246462) + i, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(9786));
            }
        }
        PlayerPrefs.Save();
    }

    public static bool IsCollectionEnabled() {
        // Both conditions must hold: the stored flag is non-zero and a player collection event is
        // loaded, so turning the flag on has no effect while playerCollectionEvent is null.
        return PlayerPrefs.GetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246498), 0) != 0 && playerCollectionEvent != null;
    }

    public static void SetCollectionEnabled(bool enabled) {
        PlayerPrefs.SetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246498), enabled ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int GetCollectionMultiplierIndex() {
        return PlayerPrefs.GetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246536), 0);
    }

    public static void SetCollectionMultiplierIndex(int index) {
        PlayerPrefs.SetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246536), index);
        PlayerPrefs.Save();
    }

    public static bool IsSongBookmarked(int songId) {
        // Each song has its own key, formed by appending the song id to a shared prefix, so songId
        // 42 uses the prefix followed by "42".
        return PlayerPrefs.GetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246594) + songId, 0) != 0;
    }

    public static void SetSongBookmarked(int songId, bool bookmark) {
        PlayerPrefs.SetInt(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246594) + songId, bookmark ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static float GetNoteSpeed() {
        // Falls back to defaultNoteSpeed (1.75) when no speed has been saved.
        return PlayerPrefs.GetFloat(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246616), defaultNoteSpeed);
    }

    public static void SetNoteSpeed(float noteSpeed) {
        PlayerPrefs.SetFloat(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246616), noteSpeed);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// An unparseable stored name falls back to Eng and logs the exception. Enum values with no
    /// case below (Eso, Ptb, Deu, Rus) leave Localization.language unchanged, so it keeps whatever
    /// it held before the call.
    /// </summary>
    public static void ReadPerferedLanguage() {
        string keyLanguage = PlayerPrefs.GetString(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246640), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246660)); // default language
        try {
            language = (Language)Enum.Parse(typeof(Language), keyLanguage);
        }
        catch(Exception e) {
            language = Language.Eng;
            Debug.LogError(e);
        }
        switch(language) {
            case Language.Eng:
                Localization.language = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(201358);
                break;
            case Language.Cht:
                Localization.language = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246670);
                break;
            case Language.Chs:
                Localization.language = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246710);
                break;
            case Language.Jpn:
                Localization.language = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246748);
                break;
            case Language.Kor:
                Localization.language = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246768);
                break;
        }
        Debug.Log(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246784) + Localization.language);
    }

    /// <summary>
    /// The forced low-quality setting takes priority; otherwise devices reporting 512 MB of system
    /// memory or less get Low.
    /// </summary>
    public static MemoryProfile GetMemoryProfile() {
        if(VisualEffectToggler.IsForceLowQuality()) {
            return MemoryProfile.Low;
        }
        else {
            if(SystemInfo.systemMemorySize <= 512) {
                return MemoryProfile.Low;
            }
            else {
                return MemoryProfile.Normal;
            }
        }
    }

    public enum MemoryProfile {
        Low,
        Normal
    }

    public enum Language {
        Eng, //English
        Cht, //Chinese Traditional
        Chs, //Chinese Simplified
        Jpn, //Japanese
        Kor, //Korean
        Eso, //Spanish
        Ptb, //Portuguese
        Deu, //Deutsch (German)
        Rus, //Russian
    }

    public static long CurrentTime {
        get {
            return GetCurrentTime();
        }
    }

    public static string GetFilePathURI(string path) {
        return "file://" + path;
    }

    /// <summary>
    /// Returns whole seconds since the Unix epoch in UTC; the cast truncates, so 1.9 elapsed
    /// seconds gives 1.
    /// </summary>
    public static long GetCurrentTime() {
        DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime now = DateTime.UtcNow;
        TimeSpan timeSpan = now - Jan1st1970;
        return (long)timeSpan.TotalSeconds;
    }

    /// <summary>
    /// Clears only the stored id and token; static fields such as player and play keep their values
    /// after the scene reload. The Google sign-out runs only when the account was bound to Google.
    /// </summary>
    public static void Logout() {
        SetPlayerId(0);
        SetAccessToken(null);
        if(playerBoundToGoogle) {
            GooglePlayGameServiceManager.Logout();
        }
        Application.LoadLevel("TitleScene");
    }
}
