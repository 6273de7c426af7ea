/*
 * Drives a networked robot opponent through Photon. It publishes the local player's profile and
 * ready songs as player properties, connects, and on each room list update joins the first room
 * that passes the environment, game mode, open state, capacity and, in party mode, song checks. A
 * start order by RPC stores song, difficulty and match token, prepares the robot's score and
 * creates a play through the API manager. The game starts four seconds after the first start order
 * and then submits the mimicked play. When the opponent leaves, the game ends and a verdict is
 * requested, then re-requested on timers until a response clears the play id.
 */
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RobotScenePhotonManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the latest instance; the other scene managers used here are reached the same
    /// way, through their static instances.
    /// </summary>
    public static RobotScenePhotonManager instance;
    /// <summary>
    /// Compared against each room's "f" property; the value "party" also requires the room's song
    /// to be ready locally.
    /// </summary>
    public string gameMode;
    /// <summary>
    /// Set true when a join is requested and back to false in OnPhotonJoinFailed.
    /// </summary>
    public bool joiningRoom = false;
    public int currentSongId;
    public int currentDifficultyAsInt;
    public string currentMatchToken;
    public long currentPlayId;
    public RobotSceneAPIManager apiManager;
    public PhotonView menuPhotonView;
    public PhotonView gamePhotonView;
    /// <summary>
    /// Set by the verdict success callback and read by AutoRetryRequestVerdict to decide whether to
    /// ask again.
    /// </summary>
    bool requestVerdictResponded = false;

    void Awake() {
        instance = this;
    }

    #region Matching and Connecting

    public void StartMatching() {
        Hashtable properties = new Hashtable();

        Player mePlayer = RobotSceneRobotManager.instance.player;
        PhotonNetwork.player.name = mePlayer.name;
        // Each value is stored as a string (an empty string plus the number), so readers must
        // parse it back, as OnPhotonPlayerConnected does with int.TryParse.
        properties["pId"] = string.Empty + mePlayer.id;
        properties["l"] = string.Empty + mePlayer.level;
        properties["iconTemplateId"] = string.Empty + mePlayer.badge;
        properties["caId"] = string.Empty + mePlayer.cardAvatarTemplateId;
        properties["cardBackgroundTemplateId"] = string.Empty + mePlayer.cardBackgroundTemplateId;
        properties["hgId"] = string.Empty + mePlayer.cardHeadgearTemplateId;
        properties["nB"] = string.Empty + 1;

        foreach(KeyValuePair<int, int> kv in RobotSceneRobotManager.instance.songReadyData) {
            int songId = kv.Key;
            int difficultyAsInt = kv.Value;
            // Only songs whose ready value is exactly 15 are advertised; for example,
            // songReadyData {7:15, 8:3} publishes only the key for song 7.
            if(difficultyAsInt != 15) {
                continue;
            }
            // The key for song 7 is "songReady_7_".
            properties[string.Concat("songReady_", songId, "_")] = string.Empty + 1;
        }

        // Properties are set before connecting, so they are already in place when a room is
        // joined.
        PhotonNetwork.player.SetCustomProperties(properties);

        // Photon only matches clients that connect with the same version string, here the API
        // host.
        PhotonNetwork.ConnectUsingSettings(GlobalVariables.apiHost);
    }

    void OnJoinedLobby() {
        RobotSceneUI.instance.Log("Joined Lobby");
    }

    void OnReceivedRoomListUpdate() {
        RobotSceneUI.instance.Log("OnReceivedRoomListUpdate()");

        RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();

        RobotSceneUI.instance.Log("Found " + roomInfos.Length + " rooms");

        bool foundRoom = false;
        // Rooms are tested in list order; the first one that passes every filter is joined and the
        // rest are ignored.
        for(int i=0; i<roomInfos.Length; ++i) {
            RoomInfo room = roomInfos[i];

            Hashtable roomCustomProperties = room.customProperties;

            if(!roomCustomProperties["env"].Equals(GlobalVariables.environment)) {
                continue;
            }

            // Only the string "C" (a room whose match has not started) allows a duel. A missing key
            // or any other value or type counts as no.
            string canDuelValue = roomCustomProperties["t"] as string;
            bool canDuel = canDuelValue != null && canDuelValue.Equals("C");

            // A room with no mode key is logged the same way as a room with a different mode.
            if(!roomCustomProperties.ContainsKey("f")) {
                RobotSceneUI.instance.Log(string.Format("Expected game mode: " + gameMode + ". Recieved another. For room name: {0}", room.name));
                continue;
            }

            if(!roomCustomProperties["f"].Equals(gameMode)) {
                RobotSceneUI.instance.Log(string.Format("Expected game mode: " + gameMode + ". Recieved another. For room name: {0}", room.name));
                continue;
            }

            if(!canDuel) {
                RobotSceneUI.instance.Log(string.Format("Ignoring room - cannot duel. {0}", room.name));
                continue;
            }

            // A room at capacity, such as 2/2, is skipped.
            if(room.playerCount >= room.maxPlayers) {
                RobotSceneUI.instance.Log(string.Format("Ignoring room - full. {0}", room.name));
                continue;
            }

            if(gameMode.Equals("party")) {
                int songId = -1;
                // TryParse writes 0 when the value is missing or not numeric, so the -1 start
                // value never survives; song 0 is then looked up.
                int.TryParse(roomCustomProperties["s"] as string, out songId);

                // Uses the same rule as StartMatching: a song counts only when its local ready
                // value is 15.
                int difficultyAsInt = (RobotSceneRobotManager.instance.songReadyData.ContainsKey(songId)) ? RobotSceneRobotManager.instance.songReadyData[songId] : -1;
                bool doesOpponentHaveThisSong = difficultyAsInt == 15;

                if(!doesOpponentHaveThisSong) {
                    RobotSceneUI.instance.Log(string.Format("Ignoring room - opponent doesn't have this song. {0}", room.name));
                    continue;
                }
            }

            RobotSceneUI.instance.Log(string.Format("Attempting to join room name: {0} open: {1} {2}/{3}", room.name, room.open, room.playerCount, room.maxPlayers));

            // This only requests the join; joiningRoom marks that the request is pending.
            PhotonNetwork.JoinRoom(room.name);
            joiningRoom = true;

            foundRoom = true;
            break;
        }

        if(!foundRoom) {
            RobotSceneUI.instance.Log("Didn't find a room to join");

            // Reuses the failure handler to reset joiningRoom when no room fits.
            OnPhotonJoinFailed();
        }
    }

    void OnPhotonJoinFailed() {
        joiningRoom = false;

        RobotSceneUI.instance.Log("Join Failed");
        RobotSceneUI.instance.Log("Join Failed. #YOLO");
    }

    void OnPhotonPlayerConnected() {
        Hashtable customProperties = null;

        RobotSceneUI.instance.Log("OnPhotonPlayerConnected()");

        int numberOfBattles = 0;

        // Players are scanned in list order, skipping self; the first one whose five integer
        // properties all parse ends the method.
        for(int i=0; i<PhotonNetwork.playerList.Length; ++i) {
            PhotonPlayer player = PhotonNetwork.playerList[i];

            if(player.ID == PhotonNetwork.player.ID) {
                continue; //ignore self
            }

            customProperties = player.customProperties;

            int opponentId;
            int cardAvatarTemplateId;
            int cardHeadgearTemplateId;
            int cardBackgroundTemplateId;
            // If any of the five keys is missing or not numeric, the as-cast yields null or
            // TryParse fails, and that player is skipped.
            if(!int.TryParse(customProperties["pId"] as string, out opponentId)
                || !int.TryParse(customProperties["caId"] as string, out cardAvatarTemplateId)
                || !int.TryParse(customProperties["hgId"] as string, out cardHeadgearTemplateId)
                || !int.TryParse(customProperties["cardBackgroundTemplateId"] as string, out cardBackgroundTemplateId)
                || !int.TryParse(customProperties["nB"] as string, out numberOfBattles)) {
                RobotSceneUI.instance.Log("Ignoring player - invalid properties: " + player.name);
                continue;
            }

            Player opponent = new Player();

            opponent.id = opponentId;
            opponent.name = player.name;
            // Level is parsed separately, so a bad level leaves 0 instead of rejecting the player.
            int.TryParse(customProperties["l"] as string, out opponent.level);
            opponent.cardAvatarTemplateId = cardAvatarTemplateId;
            opponent.cardHeadgearTemplateId = cardHeadgearTemplateId;
            opponent.cardBackgroundTemplateId = cardBackgroundTemplateId;

            RobotSceneUI.instance.Log("Opponent name: " + player.name);
            return;
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer p) {
        // The game is ended before asking the server for the result.
        RobotSceneGameManager.instance.GameOver();
        RequestVerdict();
    }

    [RPC]
    void OnStartGameOrdered(string songIdAsString, string difficultyAsIntString, string matchTokenAsString) {
        int songId;
        int difficultyAsInt;
        // Both numbers must parse or nothing is stored; the match token is kept as given.
        if(!int.TryParse(songIdAsString, out songId) || !int.TryParse(difficultyAsIntString, out difficultyAsInt)) {
            RobotSceneUI.instance.Log("OnStartGameOrdered - invalid arguments");
            return;
        }

        currentSongId = songId;
        currentDifficultyAsInt = difficultyAsInt;
        currentMatchToken = matchTokenAsString;

        // The robot's score is prepared before the play is created on the server.
        RobotSceneRobotManager.instance.PrepareScoreForSong(currentSongId, currentDifficultyAsInt);

        RobotSceneUI.instance.Log("OnStartGameOrdered");

        apiManager.CreatePlay(gameMode, songId, difficultyAsInt, matchTokenAsString);
    }
    #endregion

    #region Playing

    [RPC] //--announcing to others that this player has entered the game scene
    public void OnOpponentEnteredGameScene() {
        RobotSceneUI.instance.Log("OnOpponentEnteredGameScene()");

        //--order to get ready to start game
        gamePhotonView.RPC("OnStartGameOrdered", PhotonTargets.All, null);
        //--

        Hashtable properties = PhotonNetwork.player.customProperties;

        // The flag is written into this player's own property table, which is then published
        // again.
        properties["opponentReady"] = "1";
        PhotonNetwork.player.SetCustomProperties(properties);

        // The announcement is relayed to other clients through this component's own PhotonView,
        // not gamePhotonView.
        GetComponent<PhotonView>().RPC("OnOpponentEnteredGameScene", PhotonTargets.Others, new object[0]);
    }

    [RPC]
    void OnStartGameOrdered() { //--order to get ready to start game, after seeing that the opponent has entered the game scene
        RobotSceneUI.instance.Log(string.Format("OnStartGameCalled()"));

        // The robot orders the start itself and the player orders it again on the robot's
        // announcement; only the first order starts the game.
        if(IsInvoking("StartGame")) {
            return;
        }

        // Once StartGame has run, IsInvoking is false again, so a later order would schedule
        // another start.
        Invoke("StartGame", 4f);
    }

    void StartGame() {
        RobotSceneGameManager.instance.StartGame();

        // The mimicked play is submitted at the moment the game starts.
        SubmitPlay();
    }

    [RPC]
    void OnOpponentScoreUpdated(string score, string combo) {
        // Reads the robot's own score at the current game time.
        float time = RobotSceneGameManager.instance.time;
        float ownScore = RobotSceneRobotManager.instance.GetScore(time);
    }
    #endregion

    #region Sending

    public void SendScore(float score) { //--local update
        // For example, a score of 450 with a maxScore of 900 logs 50%.
        RobotSceneUI.instance.Log(string.Format("SendScore() {0} or {1}%", score, (score / RobotSceneRobotManager.instance.mimickingPlay.maxScore) * 100));
        // Invariant culture keeps "1234.5" from being sent as "1234,5"; the combo value sent is 0.
        gamePhotonView.RPC("OnOpponentScoreUpdated", PhotonTargets.Others, score.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty + 0);
    }
    #endregion

    #region API

    public void SubmitPlay() {
        apiManager.SubmitPlay(RobotSceneRobotManager.instance.mimickingPlay);
    }

    public void RequestVerdict() {
        // With no play id there is nothing to judge, and returning here before Invoke ends the
        // retry loop once a success clears the id.
        if(apiManager.playId == 0) {
            return;
        }

        RequestVerdictLoader requestVerdictLoader = GetComponent<RequestVerdictLoader>();

        RobotSceneUI.instance.Log("RequestVerdict");

        // The flag is true once game time passes 180 seconds; only a success callback is passed.
        requestVerdictLoader.StartLoading(RobotSceneRobotManager.instance.player.id, "ACCESS_TOKEN_PLACEHOLDER", apiManager.playId, RobotSceneGameManager.instance.time > 180f, OnRequestVerdictSuccess, null, null);

        // Together with the 2-second delay in AutoRetryRequestVerdict, each retry cycle takes
        // about 5 seconds.
        Invoke("AutoRetryRequestVerdict", 3f);
    }

    void OnRequestVerdictSuccess(SimpleJSON.JSONNode verdictJson, SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode arenaTicketJson, SimpleJSON.JSONNode playerCollectionEventJson, SimpleJSON.JSONNode progressJson, List<SimpleJSON.JSONNode> playerItemJsons, List<SimpleJSON.JSONNode> missionJsons, List<SimpleJSON.JSONNode> profitSummaryJsons, bool showAddFriendButton, bool showAd, SimpleJSON.JSONNode recommendationJson) {
        requestVerdictResponded = true;
        Verdict verdict = Verdict.CreateFromJson(verdictJson);

        Player player = Player.CreateFromJson(playerJson);

        RobotSceneUI.instance.Log(string.Format("Verdict: {0}, won {1}% over {2}-{3}", player.name, verdict.ownPercentage, verdict.foePercentage, verdict.foePlayer.name));

        // Clearing the id makes any pending retry return at its first check.
        apiManager.playId = 0;

        RobotScene.instance.Reset();
    }
    void AutoRetryRequestVerdict() {
        // Asks again if no response has arrived yet or currentPlayId is 0.
        if(!requestVerdictResponded || currentPlayId == 0) {
            RobotSceneUI.instance.Log("AutoRetryRequestVerdict");
            Invoke("RequestVerdict", 2f);
        }
    }
    void OnRequestVerdictFailed(ApiFailure failure) {
    }
    #endregion
}
