/*
 * Asks the server to verify an arena ticket with its win and life values and reports the outcome
 * to one of two callbacks. StartLoading turns the numeric inputs into strings once and stores
 * them, so FillParamJson only copies the fields into the signed parameter JSON. A true result
 * calls the success listener and anything else calls the failure listener; both are cleared
 * afterwards.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class VerifyArenaTicketLoader : SignedLoader
{
    public string playerId;
    public string accessToken;
    public string ticketId;
    public string win;
    public string life;

    public Dialog dialogReference;

    public delegate void SuccessListener(Dialog dialogReference);
    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);

    public SuccessListener successListener;
    public FailureLisener failureListener;

    public void StartLoading(int playerId, string accessToken, long ticketId, int win, int life,
            SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference) {
        // Conversion happens here, not at send time; for example, ticketId 42 is stored as "42"
        // and win 1 as "1".
        this.playerId = String.Empty+playerId;
        this.accessToken = accessToken;
        this.ticketId = String.Empty+ticketId;
        this.win = String.Empty+win;
        this.life = String.Empty+life;

        this.dialogReference = dialogReference;
        // Listeners are combined with +=, so if an earlier call's listeners are still set, both
        // sets are invoked on the next outcome.
        this.successListener += successListener;
        this.failureListener += failureListener;
        StartLoading();
    }

    //================================================================================
    // Internal
    //================================================================================
    protected override string GetApiPath()
    {
        return "/verify_arena_ticket";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
        paramJson["player_id"] = playerId;
        paramJson["access_token"] = accessToken;
        paramJson["ticket_id"] = ticketId;
        paramJson["win"] = win;
        paramJson["life"] = life;
    }

    protected override void OnJsonLoaded(JSONNode json) {
        if (json[Constant.JSON_FIELD_NAME_RESULT].AsBool) {
            // 성공
            if (successListener != null) {
                successListener(dialogReference);
            }
        } else {
            // 요청은 성공했으나, 갱신 실패
            if (failureListener != null) {
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener(failure, dialogReference);
            }
        }

        // Nulling resets the combined delegates, so a later StartLoading starts from only its own
        // listeners.
        successListener = null;
        failureListener = null;
    }

    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener(failure, dialogReference);
        }
 
        successListener = null;
        failureListener = null;
    }
}
