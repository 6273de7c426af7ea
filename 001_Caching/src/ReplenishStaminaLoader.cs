/*
 * Sends a replenish-stamina request to service/replenish_stamina and reports the result through
 * delegates supplied by the caller. StartLoading stores the player id, access token,
 * recommendation id, both listeners and a Dialog, then calls the base StartLoading. FillParamJson
 * adds those values to whatever the base class puts in the request. If the reply has
 * is_game_api_success set to true, the player object and profit entries go to the success
 * listener. Any other reply is turned into an ApiFailure for the failure listener, and loader
 * errors also go to the failure listener. Both listeners are cleared after any outcome, so each
 * StartLoading call gives at most one callback.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ReplenishStaminaLoader : SignedLoader
{
    public delegate void SuccessListener(JSONNode playerJson, List<JSONNode> profitJsons, Dialog dialogReference);
    public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);

    public int playerId;
    public string accessToken;
    public long recommendationId;

    /// <summary>
    /// Passed back unchanged to whichever listener fires, so the callback knows which dialog the
    /// request belongs to.
    /// </summary>
    public Dialog dialogReference;

    public SuccessListener successListener = null;
    public FailureListener failureListener = null;

    public void StartLoading(int playerId, string accessToken, long recommendationId, SuccessListener successListener, FailureListener failureListener, Dialog dialogReference)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.recommendationId = recommendationId;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;
        StartLoading();
    }

    protected override string GetApiPath()
    {
        return "service/replenish_stamina";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
        // Concatenating with string.Empty sends the ids as strings, so 42 becomes "42".
        paramJson["player_id"] = string.Empty + playerId;
        paramJson["access_token"] = accessToken;
        paramJson["recommendation_id"] = string.Empty + recommendationId;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json["is_game_api_success"].AsBool)
        {
            if (successListener != null)
            {
                JSONNode playerJson = json["player"].AsObject;
                JSONArray profitArray = json["profit"].AsArray;
                List<JSONNode> profitJsons = new List<JSONNode>();
                // If AsArray gives null, the listener still receives an empty list rather than
                // null.
                if (profitArray != null)
                {
                    for (int iCurrent = 0; iCurrent < profitArray.Count; iCurrent++)
                    {
                        profitJsons.Add(profitArray[iCurrent]);
                    }
                }
                successListener(playerJson, profitJsons, dialogReference);
            }
        }
        else if (failureListener != null)
        {
            ApiFailure failure = ApiFailure.CreateFromJson(json);
            failureListener(failure, dialogReference);
        }
        successListener = null;
        failureListener = null;
    }

    protected override void OnLoaderError(ApiFailure failure)
    {
        if (failureListener != null) failureListener(failure, dialogReference);
        successListener = null;
        failureListener = null;
    }
}
