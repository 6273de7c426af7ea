/*
 * Asks the server to create a play for one song and passes the new play's details and betting
 * options to a callback. StartLoading copies its thirteen request arguments and two listeners into
 * public fields, then calls the base class's parameterless StartLoading; FillParamJson turns those
 * fields into string parameters. On a successful reply, OnJsonLoaded reads the player entry, play
 * id, betting flag, allowed bet amounts and default bet index and hands them to the success
 * listener. An unsuccessful reply or a loader error goes to the failure listener, and both
 * listeners are cleared afterwards.
 */
using Revolt;
using System.Collections.Generic;

using SimpleJSON;

/**
 * Creates a play
 */
public class CreatePlayLoader : SignedLoader
{
    //
    // Params
    //
    public int playerId;

    public string accessToken;

    public string sessionCode;

    public string gameMode;

    public int songId;

    public int difficulty;

    public bool randomMode;

    public bool enableCollection;

    /// <summary>
    /// Kept as a string and sent exactly as given, with no numeric parsing here.
    /// </summary>
    public string collectionMultiplier;

    public bool isMultiplayer;

    public bool isMultiplayerMaster;

    /// <summary>
    /// This and opponentPlayerId are sent on every request, whether or not isMultiplayer is set.
    /// </summary>
    public string matchToken;

    public int opponentPlayerId;

    //
    // Message
    //
    public delegate void SuccessListener(JSONNode playerJson, long playId, bool allowBetting, List<int> allowedBets, int defaultBetIndex);
    public SuccessListener successListener;

    public delegate void FailureListener(ApiFailure failure);
    public FailureListener failureListener;

    /**
     * Constructor
     */
    public CreatePlayLoader() : base()
    {
    }

    /**
     * Start loading
     */
    public void StartLoading(
        int playerId, 
        string accessToken, 
        string sessionCode, 
        string gameMode, 
        int songId, 
        int difficulty, 
        bool randomMode, 
        bool enableCollection,
        string collectionMultiplier,
        bool isMultiplayer,
        bool isMultiplayerMaster,
        string matchToken,
        int opponentPlayerId,
        SuccessListener successListener, 
        FailureListener failureListener) 
    {
        // FillParamJson reads these fields, so they must all be set before the base StartLoading
        // call below.
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.sessionCode = sessionCode;
        this.gameMode = gameMode;
        this.songId = songId;
        this.difficulty = difficulty;
        this.randomMode = randomMode;
        this.enableCollection = enableCollection;
        this.collectionMultiplier = collectionMultiplier;
        this.isMultiplayer = isMultiplayer;
        this.isMultiplayerMaster = isMultiplayerMaster;
        this.matchToken = matchToken;
        this.opponentPlayerId = opponentPlayerId;
        this.successListener = successListener;
        this.failureListener = failureListener;

        StartLoading();
    }

    /**
     * Get api path
     */
    protected override string GetApiPath()
    {
        return Constants.CREATE_PLAY_PATH;
    }

    /**
     * Fill param json
     */
    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);

        paramJson[Constants.PLAYER_ID_KEY] = string.Empty + playerId;
        paramJson[Constants.ACCESS_TOKEN_KEY] = accessToken;
        paramJson[Constants.SESSION_CODE_KEY] = sessionCode;
        paramJson[Constants.GAME_MODE_KEY] = gameMode;
        paramJson[Constants.SONG_ID_KEY] = string.Empty + songId;
        paramJson[Constants.DIFFICULTY_KEY] = string.Empty + difficulty;
        // Flags use two encodings: random and collection use Constants.TRUE or Constants.FALSE,
        // while the two multiplayer flags below are sent as "1" or "0".
        paramJson[Constants.RANDOM_KEY] = randomMode ? Constants.TRUE : Constants.FALSE;
        paramJson[Constants.COLLECTION_ENABLED_KEY] = enableCollection ? Constants.TRUE : Constants.FALSE;
        paramJson[Constants.COLLECTION_MULTIPLIER] = collectionMultiplier;
        paramJson[Constants.IS_MULTIPLAYER_KEY] = string.Empty + (isMultiplayer ? 1 : 0);
        paramJson[Constants.IS_MULTIPLAYER_MASTER_KEY] = string.Empty + (isMultiplayerMaster ? 1 : 0);
        // Concatenating with an empty string turns a null matchToken into "" instead of null.
        paramJson[Constants.MATCH_TOKEN_KEY] = string.Empty + matchToken;
        paramJson[Constants.OPPONENT_PLAYER_ID] = string.Empty + opponentPlayerId;
    }

    /**
     * On success
     */
    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json[Constants.SUCCESS_KEY].AsBool)
        {
            if (successListener != null)
            {
                JSONNode playerJson = json[Constants.PLAYER_KEY];

                // The play id is read from a literal key, unlike the other fields, which use
                // Constants.
                long playId = json["play_id"].AsLong;
            
                bool allowBetting = json[Constants.ALLOW_BETTING_KEY].AsBool;

                JSONArray allowedBetsArray = json[Constants.ALLOWED_BETS_KEY].AsArray;
                List<int> allowedBets = new List<int>();
                for (int i = 0; i < allowedBetsArray.Count; i++)
                {
                    // Each entry is converted with AsInt, e.g. a reply of [10, 50, 100] yields the
                    // list 10, 50, 100.
                    allowedBets.Add(allowedBetsArray[i].AsInt);
                }

                // Passed on as read, with no check that it falls within the allowedBets list.
                int defaultBetIndex = json[Constants.DEFAULT_BET_INDEX_KEY].AsInt;

                successListener(playerJson, playId, allowBetting, allowedBets, defaultBetIndex);
            }
        }
        else if (failureListener != null)
        {
            ApiFailure failure = ApiFailure.CreateFromJson(json);
            failureListener(failure);
        }

        // Cleared after both success and failure replies, so this loader reports at most once per
        // start.
        failureListener = null;
        successListener = null;
    }

    /**
     * On error
     */
    protected override void OnLoaderError(ApiFailure failure)
    {
        // The failure object is built by the base class, not read from reply JSON.
        if (failureListener != null)
        {
            failureListener(failure);
        }
        failureListener = null;
        successListener = null;
    }
}
