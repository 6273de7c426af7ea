/*
 * Submits the result of one finished play to the server's submit_play path and reports back
 * through one of two callbacks. StartLoading copies the play's counts, scores and footprint into
 * public fields and starts the request. FillParamJson later writes those fields as strings into
 * the signed parameter JSON. The response goes to the success or failure listener together with
 * the dialog given at start, and both listeners are then cleared.
 */
using System;
using System.Globalization;
using UnityEngine;
using SimpleJSON;

public class SubmitPlayLoader : SignedLoader
{
    public int playerId;
    public string accessToken;
    public long playId;
    public int perfectCount;
    public int greatCount;
    public int goodCount;
    public int missCount;
    public int collectedCollectibleCount;
    public int maxCombo;
    public float score;
    public float maxScore;
    public float percentage;
    public string footprint;

    /// <summary>
    /// Passed back unchanged to whichever listener fires.
    /// </summary>
    public Dialog dialogReference;

    public delegate void SuccessListener(Dialog dialogReference);
    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);

    public SuccessListener successListener;
    public FailureLisener failureListener;

    /// <summary>
    /// Every value must be stored before the closing StartLoading call, because FillParamJson reads
    /// these fields rather than the arguments.
    /// </summary>
    public void StartLoading(int playerId, string accessToken, long playId,
            int perfectCount, int greatCount, int goodCount, int missCount, int maxCombo, float score, float maxScore, float percentage,
            string footprint, int collectedCollectibleCount,
            SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.playId = playId;
        this.perfectCount = perfectCount;
        this.greatCount = greatCount;
        this.goodCount = goodCount;
        this.missCount = missCount;

        this.maxScore = maxScore;
        this.score = score;

        this.maxCombo = maxCombo;
        this.percentage = percentage;

        this.footprint = footprint;
        this.collectedCollectibleCount = collectedCollectibleCount;

        this.dialogReference = dialogReference;
        this.successListener = successListener;
        this.failureListener = failureListener;
        StartLoading();
    }

    //================================================================================
    // Internal
    //================================================================================
    protected override string GetApiPath()
    {
        return "/submit_play";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        // The base fills its own entries first, then this loader adds the play fields to the same
        // JSON node.
        base.FillParamJson(paramJson);

        // Integers are sent as text by concatenating them with an empty string; for example,
        // perfectCount 12 becomes "12" and playId 9000000000 becomes "9000000000".
        paramJson["player_id"] = String.Empty+playerId;
        paramJson["access_token"] = accessToken;
        paramJson["play_id"] = String.Empty+playId;
        paramJson["perfect"] = String.Empty+perfectCount;
        paramJson["great"] = String.Empty+greatCount;
        paramJson["good"] = String.Empty+goodCount;
        paramJson["miss"] = String.Empty+missCount;

        paramJson["collected_collectible_count"] = string.Empty + collectedCollectibleCount;

        paramJson["combo"] = String.Empty+maxCombo;

        // Float scores are turned into text with invariant culture formatting, so the decimal
        // separator does not depend on the device locale.
        paramJson["score"] = String.Empty+score.ToString(CultureInfo.InvariantCulture);
        paramJson["max_score"] = String.Empty+maxScore.ToString(CultureInfo.InvariantCulture);

        paramJson["footprint"] = String.Empty + footprint.ToString();
    }

    protected override void OnJsonLoaded(JSONNode json) {
        // Only a true result field counts as accepted; any other value goes to the failure path
        // with an ApiFailure parsed from the same body.
        if (json[Constant.JSON_FIELD_NAME_RESULT].AsBool)
        {
            // 성공
            if (successListener != null) {
                successListener(dialogReference);
            }
        }
        else
        {
            // 요청은 성공했으나, 갱신 실패
            if (failureListener != null) {
                // The failure object is built only when a failure listener is set.
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener(failure, dialogReference);
            }
        }

        // Clearing both listeners after handling means a later response or error on this loader
        // calls nothing until StartLoading sets new ones.
        successListener = null;
        failureListener = null;
    }

    /// <summary>
    /// Loader-level errors skip the result check and go straight to the failure listener with the
    /// supplied failure.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener(failure, dialogReference);
        }
         
        successListener = null;
        failureListener = null;
    }
}
