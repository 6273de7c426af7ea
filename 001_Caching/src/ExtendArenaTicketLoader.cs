/*
 * Asks the signed "/api/v2/players/extend-arena-ticket" endpoint to extend a player's arena
 * ticket. It returns the updated player, the ticket, the profits and a recommendation to the
 * caller's callbacks. StartLoading stores the ids, token, listeners and dialog, then starts the
 * request. FillParamJson adds the player and ticket parameters after the base parameters. A "not
 * ok" reply or a failed request goes to the failure listener, and every outcome clears both
 * listeners.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class ExtendArenaTicketLoader : SignedLoader
{
    public int playerId;
    public string accessToken;
    public int arenaTicketId;
    public Dialog dialogReference;

    public delegate void SuccessListener(JSONNode playerJson, JSONNode arenaTicketJson, List<JSONNode> profitJsons, JSONNode recommendationJson, Dialog dialogReference);
    public SuccessListener successListener;

    public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
    public FailureListener failureListener;

    public void StartLoading(int playerId, string accessToken, int arenaTicketId, SuccessListener successListener,
                                                        FailureListener failureListener, Dialog dialogReference)
    {
        // Both ids are kept as ints and are only turned into strings when the parameters are
        // filled.
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.arenaTicketId = arenaTicketId;
        // Plain assignment replaces any listener left over from an earlier start.
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;

        base.StartLoading();
    }

    protected override string GetApiPath() => "/api/v2/players/extend-arena-ticket";
    public override void FillParamJson(JSONNode paramJson)
    {
        // Base parameters are written first, so any key of the same name set below overwrites the
        // base value.
        base.FillParamJson(paramJson);

        paramJson["player_id"] = "" + playerId;
        paramJson["access_token"] = accessToken;

        paramJson["arena_ticket_id"] = "" + arenaTicketId;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        // If "ok" is not true, an ApiFailure is built from the reply, and the success listener is
        // discarded without being called.
        if (!json["ok"].AsBool)
        {
            if (failureListener != null)
            {
                var apiFailure = ApiFailure.CreateFromJson(json);
                failureListener(apiFailure, dialogReference);
                failureListener = null;
            }

            successListener = null;
            return;
        }

        if (successListener != null)
        {
            JSONNode playerJson = json["player"].AsObject;
            JSONNode arenaTicketJson = json["arena_ticket"].AsObject;
            JSONArray profitArray = json["profits"].AsArray;
            List<JSONNode> profitJsons = new List<JSONNode>();

            // A missing profits array gives the listener an empty list rather than null.
            if (profitArray != null)
            {
                for (int i = 0; i < profitArray.Count; i++)
                {
                    profitJsons.Add(profitArray[i]);
                }
            }

            JSONNode recommendationJson = json["recommendation"].AsObject;

            successListener(playerJson, arenaTicketJson, profitJsons, recommendationJson, dialogReference);
        }

        // Both listeners are cleared once the reply is handled, so one start produces at most one
        // callback.
        successListener = null;
        failureListener = null;
    }

    protected override void OnLoaderError(ApiFailure failure)
    {
        if (failureListener != null)
        {
            failureListener(failure, dialogReference);
        }

        failureListener = null;
        successListener = null;
    }
}
