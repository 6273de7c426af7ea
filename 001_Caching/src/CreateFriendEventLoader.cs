/*
 * Sends a request to create a friend event for one player and reports the outcome through one of
 * two callbacks. StartLoading stores each argument in a public field and then calls the base
 * class's parameterless StartLoading; FillParamJson copies those fields into the request
 * parameters. A reply whose success flag is true is unpacked into an event id and two lists of
 * entries for the success listener. Any other reply, or a loader error, goes to the failure
 * listener, and both listeners are cleared afterwards.
 */
using System.Collections.Generic;
using SimpleJSON;
using Revolt;

/**
 * Creates a friend event
 */
public class CreateFriendEventLoader : SignedLoader
{
    //
    // Params
    //
    public int playerId;

    public string accessToken;

    public string friendDisplayId;

    public string type;

    public string paramsString;

    /// <summary>
    /// Never sent to the server; it is handed back unchanged to whichever listener fires, so the
    /// caller can act on the dialog that started the request.
    /// </summary>
    public Dialog dialogReference;

    //
    // Message
    //
    public delegate void SuccessListener(long friendEventId, List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference);
    public SuccessListener successListener;

    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);
    public FailureLisener failureListener;

    /**
     * Constructor
     */
    public CreateFriendEventLoader() : base()
    {
    }

    /**
     * Start loading
     */
    public void StartLoading(int playerId, string accessToken, string friendDisplayId, string type, string paramsString, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference)
    {
        // FillParamJson reads these fields, so they are all assigned before the base StartLoading
        // call below.
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.friendDisplayId = friendDisplayId;
        this.type = type;
        this.paramsString = paramsString;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;

        StartLoading();
    }

    /**
     * Get api path
     */
    protected override string GetApiPath()
    {
        return Constants.CREATE_FRIEND_EVENT_PATH;
    }

    /**
     * Fill param json
     */
    public override void FillParamJson(JSONNode paramJson)
    {
        // The base parameters are written first, so any key set below with the same name replaces
        // the base value.
        base.FillParamJson(paramJson);

        // Concatenating with an empty string sends the id as text, e.g. 42 becomes "42".
        paramJson[Constants.PLAYER_ID_KEY] = string.Empty + playerId;
        paramJson[Constants.ACCESS_TOKEN_KEY] = accessToken;
        paramJson[Constants.FRIEND_DISPLAY_ID_KEY] = friendDisplayId;
        paramJson[Constants.TYPE_KEY] = type;
        paramJson[Constants.PARAMS_KEY] = paramsString;
    }

    /**
     * On success
     */
    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json[Constants.SUCCESS_KEY].AsBool)
        {
            // With no success listener set, the reply is not parsed at all.
            if (successListener != null)
            {
                long friendEventId = json[Constants.FRIEND_EVENT_ID_KEY].AsLong;

                JSONNode friendsJson = json[Constants.FRIENDS_KEY];
                var friendJsons = new List<JSONNode>();
                // If the friends entry is null, the listener gets an empty list rather than null;
                // the same holds for the friend events list below.
                if (friendsJson != null)
                {
                    for (int i = 0; i < friendsJson.Count; i++)
                    {
                        friendJsons.Add(friendsJson[i]);
                    }
                }

                JSONNode friendEventsJson = json[Constants.FRIEND_EVENTS_KEY];
                var friendEventJsons = new List<JSONNode>();
                if (friendEventsJson != null)
                {
                    for (int i = 0; i < friendEventsJson.Count; i++)
                    {
                        friendEventJsons.Add(friendEventsJson[i]);
                    }
                }

                successListener(friendEventId, friendJsons, friendEventJsons, dialogReference);
            }
        }
        else if (failureListener != null)
        {
            ApiFailure failure = ApiFailure.CreateFromJson(json);
            failureListener(failure, dialogReference);
        }

        // Cleared on every reply path, so a later reply on this loader reaches neither listener.
        failureListener = null;
        successListener = null;
    }
    
    /**
     * On error
     */
    protected override void OnLoaderError(ApiFailure failure)
    {
        // Here the failure comes from the base class instead of the reply JSON; the listeners are
        // cleared the same way as after a reply.
        if (failureListener != null)
        {
            failureListener(failure, dialogReference);
        }

        failureListener = null;
        successListener = null;
    }
}
