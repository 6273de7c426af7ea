/*
 * Sends a collection-event gacha request for a player and hands the parsed response to
 * caller-supplied callbacks. StartLoading stores the request values, listeners and dialog in
 * fields, then calls the base loader. FillParamJson reads those fields to build the request
 * parameters. OnJsonLoaded and OnLoaderError report the result to one of the two listeners. After
 * each outcome, both listeners are cleared, so later callbacks reach no caller.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaForCollectionEventLoader : SignedLoader
{
    public int playerId;
    public String accessToken;
    public int eventId;
    public String currency;
    public int multiplier;
    /// <summary>
    /// Passed back untouched to whichever listener runs, so the caller can act on the dialog that
    /// started the request.
    /// </summary>
    public Dialog dialogReference;
    public SuccessListener successListener;
    public FailureLisener failureListener;
    public delegate void SuccessListener(JSONNode playerJson, JSONNode playerCollectionEventJson, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> profitSummaryJsons, Dialog dialogReference);
    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);

    /// <summary>
    /// The fields must be set before the base StartLoading runs, since parameter filling reads
    /// them.
    /// </summary>
    public void StartLoading(int playerId, String accessToken, int eventId, String currency, int multiplier, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.eventId = eventId;
        this.currency = currency;
        this.multiplier = multiplier;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;
        StartLoading();
    }

    protected override String GetApiPath() {
        return "api/gacha_for_collection_event";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        // Adds the request fields to whatever the base class puts in the parameters. Numbers are
        // sent as strings, for example event 12 becomes "12".
        base.FillParamJson(paramJson);
        paramJson["player_id"] = string.Empty + playerId;
        paramJson["access_token"] = accessToken;

        paramJson["event_id"] = string.Empty + eventId;
        // The currency argument goes out under the key "coin".
        paramJson["coin"] = currency;
        paramJson["multiplier"] = string.Empty + multiplier;
    }

    protected override void OnJsonLoaded(JSONNode json) {
        // A server response with "failure" set to true is turned into an ApiFailure. It is built
        // only when a failure listener exists.
        if (json["failure"].AsBool)
        {
            if (failureListener != null)
            {
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener(failure, dialogReference);
            }
            successListener = null;
            failureListener = null;
            return;
        }

        JSONNode playerJson = json["player"].AsObject;
        JSONNode playerCollectionEventJson = json["player_collection_event"].AsObject;
        JSONArray songProgressJsonArray = json["song_progress"].AsArray;
        JSONArray playerItemJsonArray = json["player_item"].AsArray;
        // Unlike the other two arrays, profit_summary is iterated as a plain node by index and
        // count.
        JSONNode profitSummaryJsonArray = json["profit_summary"];

        // If an array is null, its list stays empty, so the success listener receives three
        // non-null lists.
        List<JSONNode> songProgressJsons = new List<JSONNode>();
        List<JSONNode> playerItemJsons = new List<JSONNode>();
        List<JSONNode> profitSummaryJsons = new List<JSONNode>();

        if (songProgressJsonArray != null)
        {
            for (int i = 0; i < songProgressJsonArray.Count; i++)
            {
                songProgressJsons.Add(songProgressJsonArray[i]);
            }
        }

        if (playerItemJsonArray != null)
        {
            for (int i = 0; i < playerItemJsonArray.Count; i++)
            {
                playerItemJsons.Add(playerItemJsonArray[i]);
            }
        }

        if (profitSummaryJsonArray != null)
        {
            for (int i = 0; i < profitSummaryJsonArray.Count; i++)
            {
                profitSummaryJsons.Add(profitSummaryJsonArray[i]);
            }
        }

        // Clearing both listeners afterwards drops the loader's references to the caller's
        // delegates.
        successListener(playerJson, playerCollectionEventJson, songProgressJsons, playerItemJsons, profitSummaryJsons, dialogReference);
        successListener = null;
        failureListener = null;
    }

    /// <summary>
    /// Transport or loader errors reach the same failure listener as server-reported failures,
    /// along with the dialog.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure)
    {
        // if theres a failure listener, call that ..
        if (failureListener != null)
        {
            failureListener(failure, dialogReference);
        }
        successListener = null;
        failureListener = null;
    }
}
