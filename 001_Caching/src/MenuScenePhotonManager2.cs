/*
 * Runs menu-scene matchmaking over Photon for casual matches (fixed song, random, friend host and
 * friend join) and for arena matches. A public start method records the request in targetAction
 * and the song fields. StartMatching then publishes the player's profile as custom player
 * properties and connects, and Photon callbacks drive the rest. The room list handler joins the
 * fitting room whose creator's level is closest, or OnPhotonJoinFailed creates a room tagged with
 * the properties that other players filter on. When a second player arrives, the master client
 * picks song, difficulty and a seed and broadcasts OnStartGameOrdered to both clients, which read
 * the opponent's properties and notify the match panel. targetAction is the shared state: None
 * means idle and makes the callbacks return early, CancelMatching resets it before disconnecting,
 * and OnDisconnectedFromPhoton reconnects while it is still set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class MenuScenePhotonManager2 : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so it points at whichever instance was enabled last.
    /// </summary>
    public static MenuScenePhotonManager2 instance;

    /// <summary>
    /// The current matching request. None is the idle state: each public start method returns early
    /// unless it is None, the Photon callbacks here ignore events in None, and CancelMatching sets
    /// it back.
    /// </summary>
    public enum TargetAction
    {
        None,
        CasualNormal,
        CasualRandom,
        CasualFriendHost,
        CasualFriendJoin,
        Arena
    }

    public TargetAction targetAction;

    public PhotonView photonView;

    /// <summary>
    /// Kept as strings because they are compared with string room properties and sent as RPC
    /// arguments; empty for random casual until a room or the creation fallback sets them.
    /// </summary>
    public string songId;
    public string difficulty;
    public bool randomMode;

    /// <summary>
    /// Friend event id, passed to the status poller and to AnswerFriendEventLoader when the event
    /// is answered.
    /// </summary>
    public long friendEventId;

    /// <summary>
    /// Filled by OnStartGameOrdered with the seed string the master generated.
    /// </summary>
    public string matchToken;

    MenuSceneMatchPanel matchPanel;

    /// <summary>
    /// Filled from the other player's custom properties, by the arena master before choosing
    /// difficulty and by OnStartGameOrdered on both clients.
    /// </summary>
    public Player opponentPlayer;
    /// <summary>
    /// Parsed from the opponent's "Win" property; 0 when that value is empty, as it is for a player
    /// with no arena ticket.
    /// </summary>
    public int opponentArenaWin;

    /// <summary>
    /// Room name shared by the friend pair: the host creates a room with it, and the joiner joins
    /// only a listed room with exactly this name.
    /// </summary>
    public string targetRoomName;

    /// <summary>
    /// Incremented on each friend host or join start; handlers compare their captured value with it
    /// to tell whether they are still current.
    /// </summary>
    private int friendHandlerGeneration;

    void OnEnable()
    {
        instance = this;
    }

    //カジュアル通常
    public void StartMatchingForNormalCasual(int songId, int difficulty, bool randomMode)
    {
        // Only one matching at a time; a request made while one is running is dropped.
        if (targetAction != TargetAction.None)
            return;

        // Stored before StartMatching so that the room filter and room creation see them.
        this.songId = "" + songId;
        this.difficulty = "" + difficulty;
        this.randomMode = randomMode;

        // StartMatching only connects; everything after that happens in Photon callbacks.
        StartMatching(TargetAction.CasualNormal);

        MenuSceneUI.instance.panelManager.OpenMatchPanel();

        // Read after opening, so the reference is the panel just shown; later callbacks call
        // Dismiss and OnMatched on it.
        matchPanel = MenuSceneUI.instance.panelManager.matchPanel;
    }

    //カジュアルランダム
    public void StartMatchingForRandomCasual()
    {
        if (targetAction != TargetAction.None)
            return;

        // Empty values: random casual accepts any song, and the fallback in OnPhotonJoinFailed
        // fills them in.
        songId = "";
        difficulty = "";

        StartMatching(TargetAction.CasualRandom);

        MenuSceneUI.instance.panelManager.OpenMatchPanel();

        matchPanel = MenuSceneUI.instance.panelManager.matchPanel;
    }

    //カジュアルフレンドホスト
    public void StartMatchingForCasualFriendHost(int songId, int difficulty, string targetRoomName, long friendEventId)
    {
        if (targetAction != TargetAction.None)
            return;

        this.songId = "" + songId;
        this.difficulty = "" + difficulty;
        this.targetRoomName = targetRoomName;
        this.friendEventId = friendEventId;
        this.randomMode = false;

        StartMatching(TargetAction.CasualFriendHost);

        MenuSceneUI.instance.panelManager.OpenMatchPanel();

        matchPanel = MenuSceneUI.instance.panelManager.matchPanel;

        RepeativeGetFriendEventStatusApiCaller caller = GetComponent<RepeativeGetFriendEventStatusApiCaller>();
        // These handlers are added again on every host start. Handlers from an earlier call stay
        // attached to the same component, but only the latest ones act.
        int generation = ++friendHandlerGeneration;
        // Rejection or expiry from the poller ends the match: a dialog is shown, the panel is
        // closed, matching is cancelled and polling stops. Example: a second host start raises the
        // counter from 1 to 2, so handlers from the first call compare 1 with 2 and return.
        caller.onReject += () =>
        {
            if (generation != friendHandlerGeneration)
                return;
            DialogCreator.instance.CreateOkDialog(Localization.Get("msg_opponent_rejected"));
            matchPanel.Dismiss();
            CancelMatching();

            caller.StopCalling();
        };
        caller.onExpire += () =>
        {
            if (generation != friendHandlerGeneration)
                return;
            DialogCreator.instance.CreateOkDialog(Localization.Get("msg_opponent_rejected"));
            matchPanel.Dismiss();
            CancelMatching();

            caller.StopCalling();
        };
        caller.StartCalling(friendEventId);
    }

    //カジュアルフレンドジョイン
    public void StartMatchingForCasualFriendJoin(int songId, int difficulty, string targetRoomName, long friendEventId)
    {
        if (targetAction != TargetAction.None)
            return;

        this.songId = "" + songId;
        this.difficulty = "" + difficulty;
        this.targetRoomName = targetRoomName;
        this.friendEventId = friendEventId;
        this.randomMode = false;

        StartMatching(TargetAction.CasualFriendJoin);

        MenuSceneUI.instance.panelManager.OpenMatchPanel();

        matchPanel = MenuSceneUI.instance.panelManager.matchPanel;

        RepeativeGetFriendEventStatusApiCaller caller = GetComponent<RepeativeGetFriendEventStatusApiCaller>();
        int generation = ++friendHandlerGeneration;
        // Same pattern as the host, but the joiner reacts to the host cancelling instead of to a
        // rejection.
        caller.onCancel += () =>
        {
            if (generation != friendHandlerGeneration)
                return;
            DialogCreator.instance.CreateOkDialog(Localization.Get("msg_host_canceled"));
            matchPanel.Dismiss();
            CancelMatching();

            caller.StopCalling();
        };
        caller.onExpire += () =>
        {
            if (generation != friendHandlerGeneration)
                return;
            DialogCreator.instance.CreateOkDialog(Localization.Get("msg_host_canceled"));
            matchPanel.Dismiss();
            CancelMatching();

            caller.StopCalling();
        };
        caller.StartCalling(friendEventId);
    }

    //アリーナ
    public void StartMatchingForArena()
    {
        if (targetAction != TargetAction.None)
            return;

        // Arena sets no song or difficulty here; the arena master picks them when the opponent
        // joins.
        StartMatching(TargetAction.Arena);

        MenuSceneUI.instance.panelManager.OpenMatchPanel();

        matchPanel = MenuSceneUI.instance.panelManager.matchPanel;
    }

    //マッチング開始
    void StartMatching(TargetAction targetAction)
    {
        // Set first, because the callbacks triggered by the connection branch on it.
        this.targetAction = targetAction;

        // Cleared so that a profile from an earlier match is not carried into the new one.
        opponentPlayer = null;

        PhotonNetwork.player.name = GlobalVariables.player.name;

        {
            // Profile values are published as string custom properties before connecting; the
            // opponent reads them back in OnStartGameOrdered and, for arena, in
            // OnPhotonPlayerConnected.
            ExitGames.Client.Photon.Hashtable customPlayerProperties = new ExitGames.Client.Photon.Hashtable();
            customPlayerProperties["pId"] = "" + GlobalVariables.player.id;
            customPlayerProperties["l"] = "" + GlobalVariables.player.level;
            customPlayerProperties["iconTemplateId"] = "" + GlobalVariables.player.badge;
            customPlayerProperties["caId"] = "" + GlobalVariables.player.cardAvatarTemplateId;
            customPlayerProperties["hgId"] = "" + GlobalVariables.player.cardHeadgearTemplateId;
            customPlayerProperties["cardBackgroundTemplateId"] = "" + GlobalVariables.player.cardBackgroundTemplateId;
            // An empty string when there is no arena ticket; ParseIntProperty turns that into 0 on
            // the reading side.
            customPlayerProperties["Win"] = GlobalVariables.arenaTicket != null ? "" + GlobalVariables.arenaTicket.win : "";
            // Adds one "<songId>/played" key per arena-enabled song, e.g. "12/played" for song 12;
            // the arena master only checks whether the key exists.
            foreach (SongMetaData songMetaData in GlobalVariables.SongMetaDatas)
            {
                if (!songMetaData.openForArena)
                    continue;

                customPlayerProperties["" + songMetaData.id + "/played"] = "" + 1;
            }
            PhotonNetwork.player.SetCustomProperties(customPlayerProperties);
        }

        // The value passed is what Photon uses as the game version, so only clients passing the
        // same value meet. A reconnect after a drop comes back here through
        // OnDisconnectedFromPhoton.
        PhotonNetwork.ConnectUsingSettings(GlobalVariables.apiHost);
    }

    void OnJoinedLobby()
    {
        SkyLogger.Log("Joined lobby.");
    }

    /// <summary>
    /// Photon calls this when the lobby room list changes; each mode decides here whether to join
    /// or create a room.
    /// </summary>
    void OnReceivedRoomListUpdate()
    {
        if (targetAction == TargetAction.None)
            return;

        // The host never searches; its first list update makes it create the friend room named
        // targetRoomName.
        if (targetAction == TargetAction.CasualFriendHost)
        {
            OnPhotonJoinFailed();
            return;
        }

        // Joiner filters: same environment, an empty "f" mode (how host rooms are tagged) and the
        // exact agreed name. If the room is not listed yet, nothing happens until the next update
        // runs this again.
        if (targetAction == TargetAction.CasualFriendJoin)
        {
            SkyLogger.Log("Received room list update.");
            RoomInfo[] friendRoomInfos = PhotonNetwork.GetRoomList();

            for (int i = 0; i < friendRoomInfos.Length; i++)
            {
                RoomInfo roomInfo = friendRoomInfos[i];

                ExitGames.Client.Photon.Hashtable roomCustomProperties = roomInfo.customProperties;
                string matchMode = roomCustomProperties["f"] as string;
                string environment = roomCustomProperties["env"] as string;

                if (!environment.Equals(GlobalVariables.environment))
                    continue;

                if (!matchMode.Equals(""))
                    continue;

                if (roomInfo.name.Equals(targetRoomName))
                {
                    PhotonNetwork.JoinRoom(roomInfo.name);
                }
            }
            return;
        }

        SkyLogger.Log("Received room list update.");
        RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
        SkyLogger.Log("Room list has " + roomInfos.Length + " rooms.");

        List<RoomInfo> candidateRoomInfos = new List<RoomInfo>();

        for (int i = 0; i < roomInfos.Length; i++)
        {
            RoomInfo roomInfo = roomInfos[i];

            // Values are read with as string, so a missing or non-string value becomes null and
            // TryParse leaves 0.
            ExitGames.Client.Photon.Hashtable roomCustomProperties = roomInfo.customProperties;
            string matchMode = roomCustomProperties["f"] as string;
            string environment = roomCustomProperties["env"] as string;
            int roomSongId;
            int.TryParse(roomCustomProperties["s"] as string, out roomSongId);
            int roomDifficulty;
            int.TryParse(roomCustomProperties["d"] as string, out roomDifficulty);

            // Rooms are created with "t" = "C". Once a master overwrites "t" with the seed, which
            // is a long, it reads as null here and that room no longer counts as casual.
            string roomType = roomCustomProperties["t"] as string;
            bool isCasual = roomType != null && roomType.Equals("C");
            if (!isCasual)
            {
                SkyLogger.Log(string.Format("Room {0} is not casual", roomInfo.name));
                continue;
            }

            if (!environment.Equals(GlobalVariables.environment))
            {
                SkyLogger.Log(string.Format("Room {0} environment mismatch, expect {1}, have {2}", roomInfo.name, environment, GlobalVariables.environment));
                continue;
            }

            if (roomInfo.playerCount >= roomInfo.maxPlayers)
            {
                SkyLogger.Log(string.Format("Room is full {0} {1}", roomInfo.name, roomSongId));
                continue;
            }

            // Arena looks only for "A" rooms. Casual normal and casual random both look for "N"
            // rooms, so random players can join normal rooms on any song.
            string expectedMatchMode = targetAction == TargetAction.Arena ? "A" : "N";
            if (!matchMode.Equals(expectedMatchMode))
            {
                SkyLogger.Log(string.Format("Room {0} mode mismatch, match expect {1}, have {2}", roomInfo.name, targetAction.ToString(), matchMode));
                continue;
            }

            // Casual normal must match song and difficulty exactly. Both casual modes also require
            // the room's song and difficulty to be unlocked for this player.
            if (targetAction != TargetAction.Arena)
            {
                if (targetAction == TargetAction.CasualNormal)
                {
                    if (!songId.Equals("" + roomSongId))
                    {
                        SkyLogger.Log(string.Format("Room for casual normal match has other song {0} {1}", roomInfo.name, roomSongId));
                        continue;
                    }

                    if (!difficulty.Equals("" + roomDifficulty))
                    {
                        SkyLogger.Log(string.Format("Room for casual normal match has other difficulty {0} {1}", roomInfo.name, roomDifficulty));
                        continue;
                    }
                }

                // Checked before indexing, so a song with no progress entry is skipped instead of
                // being looked up.
                if (!GlobalVariables.songProgresses.ContainsKey(roomSongId))
                {
                    SkyLogger.Log(string.Format("Song {1} is locked, skip room {0}", roomInfo.name, roomSongId));
                    continue;
                }

                PlayerSongProgress songProgress = GlobalVariables.songProgresses[roomSongId];
                if (!songProgress.unlocked)
                {
                    SkyLogger.Log(string.Format("Song {1} is locked, skip room {0}", roomInfo.name, roomSongId));
                    continue;
                }

                if (!songProgress.IsUnlocked(roomDifficulty))
                {
                    SkyLogger.Log(string.Format("Difficulty {1} of song {2} is locked, skip room {0}", roomInfo.name, roomDifficulty, roomSongId));
                    continue;
                }
            }

            // A room's split is stored as "" below the split level and as "1" at or above it, and
            // TryParse turns "" into 0. With a split level of 10, a level 7 player (group 0) takes
            // only "" rooms and a level 12 player (group 1) takes only "1" rooms.
            int targetSplit = GetSplitGroup(GlobalVariables.player.level);
            SkyLogger.Log("検索するグループ = " + targetSplit);
            int split = 0;
            int.TryParse(roomCustomProperties["split"] as string, out split);
            SkyLogger.Log("Room split group = " + split);
            if (targetSplit == split)
            {
                candidateRoomInfos.Add(roomInfo);
            }
            else
            {
                SkyLogger.Log(string.Format("Room has other split {0} {1}!{2}", roomInfo.name, targetSplit, split));
            }
        }

        // With no candidate, a room is created instead (CasualRandom makes a normal one). For
        // CasualFriendJoin that branch only logs, so no room is made.
        if (candidateRoomInfos.Count == 0)
        {
            OnPhotonJoinFailed();
            return;
        }

        SkyLogger.Log(string.Format("Found {0} candidate rooms.", candidateRoomInfos.Count));

        // Picks the candidate whose creator level ("l") is closest; the strict < keeps the first
        // room on ties. Example: player level 20 with candidates at 18 and 23 gives diffs 2 and 3,
        // so the level 18 room is joined.
        RoomInfo targetRoomInfo = null;
        int minLevelDiff = int.MaxValue;
        foreach (RoomInfo candidateRoomInfo in candidateRoomInfos)
        {
            int roomLevel = 0;
            int.TryParse(candidateRoomInfo.customProperties["l"] as string, out roomLevel);
            int levelDiff = Mathf.Abs(roomLevel - GlobalVariables.player.level);
            SkyLogger.Log(string.Format("Candidate room {0} level diff {1}", candidateRoomInfo.customProperties["name"], levelDiff));
            if (levelDiff < minLevelDiff)
            {
                targetRoomInfo = candidateRoomInfo;
                minLevelDiff = levelDiff;
            }
        }

        // Not null here, because the candidate list is non-empty and every diff is below
        // int.MaxValue.
        SkyLogger.Log(string.Format("Finded room match. {0} {1}", targetRoomInfo.customProperties["name"], targetRoomInfo.customProperties["split"]));
        PhotonNetwork.JoinRoom(targetRoomInfo.name);
    }

    /// <summary>
    /// Photon callback for another player entering the room. Friend-host bookkeeping runs on the
    /// host, but only the master client picks the seed and orders the start.
    /// </summary>
    void OnPhotonPlayerConnected()
    {
        if (targetAction == TargetAction.None)
            return;

        if (targetAction == TargetAction.CasualNormal || targetAction == TargetAction.CasualFriendHost)
        {
            SkyLogger.Log("Opponent player connected.");

            // For the host, a player entering settles the friend request: polling stops and the
            // event is answered with "2"; CancelMatching answers "3" for the host and "1" for the
            // joiner.
            if (targetAction == TargetAction.CasualFriendHost)
            {
                GetComponent<RepeativeGetFriendEventStatusApiCaller>().StopCalling();
                GetComponent<AnswerFriendEventLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), friendEventId, "2", null, null, null);
            }

            // Non-master clients wait for the OnStartGameOrdered RPC.
            if (!PhotonNetwork.player.isMasterClient)
                return;

            Room room = PhotonNetwork.room;

            long playerId = GlobalVariables.GetPlayerId();
            long unixTimeInSec = GlobalVariables.GetCurrentTime();
            // Packs the low 31 bits of the player id above the low 32 bits of the time. Example:
            // id 5 and time 1000 give 5 × 4294967296 + 1000 = 21474837480.
            long seed = (playerId & 0x7fffffff) << 32 | unixTimeInSec & 0xffffffff;
            string seedStr = seed.ToString();

            ExitGames.Client.Photon.Hashtable roomCustomProperties = room.customProperties;
            // Replaces the "C" type marker with the seed; see the room list filter.
            roomCustomProperties["t"] = seed;
            room.SetCustomProperties(roomCustomProperties);

            // PhotonTargets.All includes the sender, so the master also runs OnStartGameOrdered
            // and uses the same song, difficulty and seed string as its match token.
            GetComponent<PhotonView>().RPC("OnStartGameOrdered", PhotonTargets.All, songId, difficulty, seedStr);
            return;
        }

        if (targetAction == TargetAction.Arena)
        {
            SkyLogger.Log("Opponent player connected.");

            if (!PhotonNetwork.player.isMasterClient)
                return;

            // Stays null if no other player is listed, and then nothing is started.
            ExitGames.Client.Photon.Hashtable otherCustomProperties = null;
            opponentArenaWin = 0;

            PhotonPlayer[] playerList = PhotonNetwork.playerList;

            // Takes the first player that is not this client; rooms are created with a limit of
            // two players.
            for (int i = 0; i < playerList.Length; i++)
            {
                PhotonPlayer otherPlayer = playerList[i];
                if (otherPlayer.ID == PhotonNetwork.player.ID)
                    continue;

                otherCustomProperties = otherPlayer.customProperties;
                opponentPlayer = new Player();

                opponentPlayer.id = ParseIntProperty(otherCustomProperties, "pId");
                opponentPlayer.name = otherPlayer.name;
                int.TryParse(otherCustomProperties["l"] as string, out opponentPlayer.level);
                opponentPlayer.badge = otherCustomProperties["iconTemplateId"] as string;
                opponentPlayer.cardAvatarTemplateId = ParseIntProperty(otherCustomProperties, "caId");
                opponentPlayer.cardHeadgearTemplateId = ParseIntProperty(otherCustomProperties, "hgId");
                opponentPlayer.cardBackgroundTemplateId = ParseIntProperty(otherCustomProperties, "cardBackgroundTemplateId");

                this.opponentArenaWin = ParseIntProperty(otherCustomProperties, "Win");
                break;
            }

            if (otherCustomProperties == null)
                return;

            Room room = PhotonNetwork.room;

            int selectedDifficulty = 0;
            int splitGroup = GetSplitGroup(GlobalVariables.player.level);
            // Random.Range with int bounds excludes the max, so each array slot is equally likely.
            // If both players have 5+ wins, 3 comes up with 2/3 odds in group 1 and 1/2 in group
            // 0. If both have 3+ wins, 1, 2 and 3 come up with 1/4, 1/4 and 1/2. Otherwise 1 has
            // 1/4 and 2 has 3/4. Example: wins of 4 and 6 fail the first test and use the middle
            // pool.
            if (GlobalVariables.arenaTicket.win >= 5 && this.opponentArenaWin >= 5)
            {
                if (splitGroup != 0)
                {
                    selectedDifficulty = (new int[] { 2, 3, 3 })[UnityEngine.Random.Range(0, 3)];
                }
                else
                {
                    selectedDifficulty = (new int[] { 2, 2, 3, 3 })[UnityEngine.Random.Range(0, 4)];
                }
            }
            else if (GlobalVariables.arenaTicket.win >= 3 && this.opponentArenaWin >= 3)
            {
                selectedDifficulty = (new int[] { 1, 2, 3, 3 })[UnityEngine.Random.Range(0, 4)];
            }
            else
            {
                selectedDifficulty = (new int[] { 1, 2, 2, 2 })[UnityEngine.Random.Range(0, 4)];
            }

            // Songs come from this client's metadata but are kept only if the opponent published
            // the matching "/played" key, which it does for arena-enabled songs.
            List<SongMetaData> playableSongs = new List<SongMetaData>();
            foreach (SongMetaData songMetaData in GlobalVariables.SongMetaDatas)
            {
                if (otherCustomProperties.ContainsKey("" + songMetaData.id + "/played"))
                    playableSongs.Add(songMetaData);
            }
            if (playableSongs.Count == 0)
            {
                // With no common song the start is never ordered, and both players stay in the
                // room.
                SkyLogger.Log("No song available for both players.");
                return;
            }
            int selectedSongId = playableSongs[UnityEngine.Random.Range(0, playableSongs.Count)].id;

            long playerId = GlobalVariables.GetPlayerId();
            long unixTimeInSec = GlobalVariables.GetCurrentTime();
            // Same packing as the casual seed above.
            long seed = (playerId & 0x7fffffff) << 32 | unixTimeInSec & 0xffffffff;

            // Written locally before the RPC; OnStartGameOrdered writes the same values again on
            // every client.
            this.songId = "" + selectedSongId;
            this.difficulty = "" + selectedDifficulty;
            string seedStr = seed.ToString();

            ExitGames.Client.Photon.Hashtable roomCustomProperties = room.customProperties;
            roomCustomProperties["t"] = seed;
            room.SetCustomProperties(roomCustomProperties);

            GetComponent<PhotonView>().RPC("OnStartGameOrdered", PhotonTargets.All, songId, difficulty, seedStr);
        }
    }

    /// <summary>
    /// Called by Photon and also directly from the room list handler when nothing fits; it creates
    /// a room tagged for the current mode.
    /// </summary>
    void OnPhotonJoinFailed()
    {
        if (targetAction == TargetAction.CasualNormal)
        {
            SkyLogger.Log("Photon room create casual normal");
            {
                ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable();
                // These keys are what the room list filter reads: "f" mode, "s" and "d" song and
                // difficulty, "t" type, "l" level, "split" and "env".
                customRoomProperties["f"] = "N";
                customRoomProperties["s"] = songId;
                customRoomProperties["d"] = difficulty;
                customRoomProperties["t"] = "C";
                customRoomProperties["name"] = GlobalVariables.player.name;
                customRoomProperties["l"] = "" + GlobalVariables.player.level;
                // Same threshold as GetSplitGroup for casual: "" for group 0, "1" for group 1.
                customRoomProperties["split"] = GlobalVariables.player.level < GlobalVariables.config.casualMatchingSplitLevel ? "" : "" + 1;
                customRoomProperties["bp"] = "" + GlobalVariables.player.battlePoint;
                customRoomProperties["env"] = GlobalVariables.environment;
                CreateRoom(customRoomProperties);
            }
            return;
        }

        if (targetAction == TargetAction.CasualRandom)
        {
            SkyLogger.Log("Photon room create casual random");
            // No room fits: the player opens a normal room on one of its unlocked songs (easiest
            // difficulty) and waits there as its master.
            List<int> unlockedSongIds = new List<int>();
            foreach (KeyValuePair<int, PlayerSongProgress> kv in GlobalVariables.songProgresses)
                if (kv.Value.unlocked)
                    unlockedSongIds.Add(kv.Key);
            // Random.Range excludes the upper bound, so any unlocked song can be picked; with 4
            // unlocked songs the index is 0 to 3.
            songId = "" + unlockedSongIds[UnityEngine.Random.Range(0, unlockedSongIds.Count)];
            difficulty = "0";
            // Switching the mode before the recursive call sends it into the CasualNormal branch
            // above. From then on, the player-connected handler, GetSplitGroup and CancelMatching
            // all treat the attempt as casual normal.
            targetAction = TargetAction.CasualNormal;
            OnPhotonJoinFailed();
            return;
        }

        if (targetAction == TargetAction.CasualFriendHost)
        {
            SkyLogger.Log("Photon room create casual private host");
            {
                ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable();
                // The empty mode keeps the room out of searches that require "N" or "A", and it is
                // what the friend joiner looks for.
                customRoomProperties["f"] = "";
                customRoomProperties["s"] = songId;
                customRoomProperties["d"] = difficulty;
                customRoomProperties["t"] = "C";
                customRoomProperties["name"] = GlobalVariables.player.name;
                customRoomProperties["env"] = GlobalVariables.environment;
                // Named so the joiner can find it; no level or split is set, because friend
                // matching ignores them.
                CreateRoom(customRoomProperties, targetRoomName);
            }
            return;
        }

        // The joiner never creates a room; it waits for the host's room to show up in the list.
        if (targetAction == TargetAction.CasualFriendJoin)
        {
            SkyLogger.Log("Photon room create casual random");
            return;
        }

        if (targetAction == TargetAction.Arena)
        {
            SkyLogger.Log("Photon room create casual normal");
            {
                ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable();
                customRoomProperties["f"] = "A";
                // An arena room stores the ticket's match class under "Win".
                customRoomProperties["Win"] = "" + GlobalVariables.arenaTicket.GetMatchClass();
                customRoomProperties["t"] = "C";
                customRoomProperties["name"] = GlobalVariables.player.name;
                customRoomProperties["l"] = "" + GlobalVariables.player.level;
                customRoomProperties["split"] = GlobalVariables.player.level < GlobalVariables.config.arenaMatchingSplitLevel ? "" : "" + 1;
                customRoomProperties["bp"] = "" + GlobalVariables.player.battlePoint;
                customRoomProperties["env"] = GlobalVariables.environment;
                CreateRoom(customRoomProperties);
            }
        }
    }

    /// <summary>
    /// Every custom property key is also listed for the lobby, so other clients can read all of
    /// them from the room list. Rooms are visible, open and limited to two players, and a null name
    /// leaves the naming to Photon.
    /// </summary>
    void CreateRoom(ExitGames.Client.Photon.Hashtable customRoomProperties, string roomName)
    {
        string[] lobbyProperties = new string[customRoomProperties.Keys.Count];
        int count = 0;
        foreach (object key in customRoomProperties.Keys)
        {
            lobbyProperties[count++] = key.ToString();
        }

        PhotonNetwork.CreateRoom(roomName, true, true, 2, customRoomProperties, lobbyProperties);
    }

    void CreateRoom(ExitGames.Client.Photon.Hashtable customRoomProperties)
    {
        CreateRoom(customRoomProperties, null);
    }

    /// <summary>
    /// Returns 0 when the value is missing, not a string or not an integer, because TryParse sets
    /// its out value to 0 on failure.
    /// </summary>
    private static int ParseIntProperty(ExitGames.Client.Photon.Hashtable properties, string key)
    {
        int value;
        int.TryParse(properties[key] as string, out value);
        return value;
    }


    //マッチング中止
    public void CancelMatching()
    {
        // Each case sets targetAction to None before Disconnect, so OnDisconnectedFromPhoton sees
        // None and does not reconnect. In None nothing happens.
        switch (targetAction)
        {
            case TargetAction.CasualNormal:
                {
                    SkyLogger.Log("Stop PhotonNetwork.ConnectUsingSettings");
                    targetAction = TargetAction.None;
                    PhotonNetwork.Disconnect();
                }
                break;
            case TargetAction.CasualRandom:
                {
                    SkyLogger.Log("Stop PhotonNetwork.ConnectUsingSettings");
                    targetAction = TargetAction.None;
                    PhotonNetwork.Disconnect();
                }
                break;
            case TargetAction.CasualFriendHost:
                {
                    SkyLogger.Log("Stop PhotonNetwork.ConnectUsingSettings");
                    // The friend cases also stop status polling and answer the friend event, the
                    // host with "3" and the joiner with "1".
                    GetComponent<RepeativeGetFriendEventStatusApiCaller>().StopCalling();
                    targetAction = TargetAction.None;
                    PhotonNetwork.Disconnect();
                    GetComponent<AnswerFriendEventLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), friendEventId, "3" , null, null, null);
                }
                break;
            case TargetAction.CasualFriendJoin:
                {
                    SkyLogger.Log("Stop PhotonNetwork.ConnectUsingSettings");
                    GetComponent<RepeativeGetFriendEventStatusApiCaller>().StopCalling();
                    targetAction = TargetAction.None;
                    PhotonNetwork.Disconnect();
                    GetComponent<AnswerFriendEventLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), friendEventId, "1", null, null, null);
                }
                break;
            case TargetAction.Arena:
                {
                    SkyLogger.Log("Stop PhotonNetwork.ConnectUsingSettings");
                    targetAction = TargetAction.None;
                    PhotonNetwork.Disconnect();
                }
                break;
        }
    }

    //プレイ強制終了
    public void AbortMatchedPlay()
    {
    }

    //切断
    void OnDisconnectedFromPhoton()
    {
        // A disconnect while a request is still set reruns StartMatching with the same mode,
        // republishing properties and reconnecting.
        if (targetAction != TargetAction.None)
        {
            StartMatching(targetAction);
        }
    }

    //ルームマスターか
    public bool IsMultiplayMaster()
    {
        return PhotonNetwork.isMasterClient;
    }

    /// <summary>
    /// Splits players into two level groups per mode: 0 below the configured level and 1 at or
    /// above it; friend modes and None give 0. Example: with a casual split level of 10, level 9
    /// gives 0 and level 10 gives 1. It reads targetAction, so the result depends on the current
    /// mode as well as the level.
    /// </summary>
    public int GetSplitGroup(int level)
    {
        if (targetAction == TargetAction.CasualNormal)
        {
            if (level < GlobalVariables.config.casualMatchingSplitLevel)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else if (targetAction == TargetAction.CasualRandom)
        {
            if (level < GlobalVariables.config.casualMatchingSplitLevel)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else if (targetAction == TargetAction.Arena)
        {
            if (level < GlobalVariables.config.arenaMatchingSplitLevel)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs on both clients when the master orders the start; the None check lets a client that has
    /// already cancelled ignore a late order.
    /// </summary>
    [RPC]
    void OnStartGameOrdered(string songIdAsString, string difficultyAsIntString, string matchTokenAsString)
    {
        if (targetAction == TargetAction.None)
            return;

        songId = songIdAsString;
        difficulty = difficultyAsIntString;
        matchToken = matchTokenAsString;

        // A fresh Player even if the arena master already filled one, so both clients build the
        // opponent in the same way from custom properties.
        opponentPlayer = new Player();

        foreach (PhotonPlayer otherPlayer in PhotonNetwork.playerList)
        {
            if (otherPlayer.ID == PhotonNetwork.player.ID)
                continue;

            ExitGames.Client.Photon.Hashtable otherCustomProperties = otherPlayer.customProperties;

            this.opponentPlayer.id = ParseIntProperty(otherCustomProperties, "pId");
            opponentPlayer.name = otherPlayer.name;
            int.TryParse(otherCustomProperties["l"] as string, out opponentPlayer.level);
            opponentPlayer.badge = otherCustomProperties["iconTemplateId"] as string;
            this.opponentPlayer.cardAvatarTemplateId = ParseIntProperty(otherCustomProperties, "caId");
            opponentPlayer.cardHeadgearTemplateId = ParseIntProperty(otherCustomProperties, "hgId");
            opponentPlayer.cardBackgroundTemplateId = ParseIntProperty(otherCustomProperties, "cardBackgroundTemplateId");

            this.opponentArenaWin = ParseIntProperty(otherCustomProperties, "Win");
            break;
        }

        // Hands control back to the match panel that was stored when matching started.
        matchPanel.OnMatched();
    }
}
