/*
 * Asks the signed "/api/v2/players/enter-arena" endpoint to enter the arena for a player, and
 * passes the parsed reply to the caller's callbacks along with the stored dialog. StartLoading
 * stores the inputs and starts the base request. FillParamJson then supplies the id and token. The
 * reply arrives in OnJsonLoaded, or in OnLoaderError if the request itself fails. Each of these
 * calls at most one listener and then clears both.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class EnterArenaLoader : SignedLoader
{
    public string playerId;
    public string accessToken;
    public Dialog dialogReference;

    public delegate void SuccessListener(JSONNode playerJson, JSONNode currentArenaWeekJson, JSONNode arenaTicketJson, List<JSONNode> mailJsons, List<JSONNode> profitSummaryJsons, Dialog dialogReference);
    public SuccessListener successListener;

    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);
    public FailureLisener failureListener;

    public void StartLoading(int playerId, string accessToken, SuccessListener successListener,
                                                               FailureLisener failureListener, Dialog dialogReference)
    {
        // The numeric id is converted once here, because it is sent as a string parameter value.
        this.playerId = "" + playerId;
        this.accessToken = accessToken;
        // Listeners are combined with += onto any that are still attached, so a second
        // StartLoading before a reply is handled adds callbacks instead of replacing them.
        this.successListener += successListener;
        this.failureListener += failureListener;
        this.dialogReference = dialogReference;

        base.StartLoading();
    }

    protected override string GetApiPath() => "/api/v2/players/enter-arena";
    public override void FillParamJson(JSONNode paramJson)
    {
        paramJson["player_id"] = playerId;
        paramJson["access_token"] = accessToken;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        // If "ok" is not true, the reply itself is turned into an ApiFailure, and the success
        // listener is dropped without being called.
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
            JSONNode currentArenaWeekJson = json["current_arena_week"].AsObject;
            JSONNode arenaTicketJson = json["arena_ticket"].AsObject;
            JSONArray mailArrayJson = json["mails"].AsArray;
            List<JSONNode> mailJsonList = new List<JSONNode>();

            // If the mails array is missing, that is logged, and the listener gets an empty list
            // rather than null.
            if (mailArrayJson == null)
            {
                SkyLogger.Log("mails json is null");
            }
            else
            {
                for (int i = 0; i < mailArrayJson.Count; i++)
                {
                    mailJsonList.Add(mailArrayJson[i]);
                }
            }

            // Profits are read as a plain node, not through AsArray. If it is non-null, each child
            // is copied by index; otherwise the list stays empty.
            JSONNode profitSummaryArrayJson = json["profits"];
            List<JSONNode> profitSummaryJsonList = new List<JSONNode>();

            if (profitSummaryArrayJson != null)
            {
                for (int i = 0; i < profitSummaryArrayJson.Count; i++)
                {
                    profitSummaryJsonList.Add(profitSummaryArrayJson[i]);
                }
            }

            successListener(playerJson, currentArenaWeekJson, arenaTicketJson, mailJsonList, profitSummaryJsonList, dialogReference);
        }

        // Clearing both listeners after a reply releases the callbacks, so they cannot be called
        // again unless StartLoading attaches them anew.
        successListener = null;
        failureListener = null;
    }

    /// <summary>
    /// A failed request passes the base loader's ApiFailure straight to the failure listener, then
    /// clears both listeners.
    /// </summary>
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
