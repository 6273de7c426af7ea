/*
 * Sends a play-start request to the "plays/start" API for one player. On success it passes the
 * parsed player, play and song JSON and an optional story string to a success callback supplied by
 * the caller; otherwise it passes an ApiFailure to a failure callback. StartLoading stores the
 * request values in fields, and FillParamJson then writes them into the request. Both result
 * handlers clear the callbacks, so each fires at most once per StartLoading call.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class StartPlayLoader : SignedLoader {

    public int playerId;
    public string accessToken;
    public long playId;
    public string language;
    public int bet;
    public SuccessListener successListener;
    public FailureListener failureListener;

    public delegate void SuccessListener(JSONNode playerJson, JSONNode playJson, JSONNode songJson, string storyString);
    public delegate void FailureListener(ApiFailure failure);

    /// <summary>
    /// The fields must be set before the inherited parameterless StartLoading runs, because
    /// FillParamJson reads them.
    /// </summary>
    public void StartLoading(int playerId, string accessToken, long playId, int bet, GlobalVariables.Language language, SuccessListener successListener, FailureListener failureListener) {
        this.playerId = playerId;
        
        this.accessToken = accessToken;
        this.playId = playId;
        
        this.language = language.ToString();

        this.bet = bet;
        
        this.successListener = successListener;
        this.failureListener = failureListener;

        StartLoading();
    }

    protected override string GetApiPath() {
        return "plays/start";
    }
    
    public override void FillParamJson(JSONNode paramJson) {
        base.FillParamJson(paramJson);

        // Numbers are sent as strings by joining them to an empty string, so a playerId of 42
        // becomes "42".
        paramJson["player_id"] = string.Empty + playerId;
        paramJson["access_token"] = accessToken;
        
        paramJson["play_id"] = string.Empty + playId;

        paramJson["bet"] = string.Empty + bet;

        paramJson["language"] = language;

        // Sends an empty string when this preference was never stored.
        paramJson["Addr"] = PlayerPrefs.GetString("Addr", string.Empty);
    }
    
    protected override void OnJsonLoaded(JSONNode json) {
        if (json["success"].AsBool) {
            if (successListener != null) {
                JSONNode player = json["player"];
                JSONNode play = json["play"];
                JSONNode song = json["song"];
                string storyString = NullIfNecessary((string) json["story"]);
                
                successListener.Invoke(player, play, song, storyString);
            }
        } else {
            if (failureListener != null) {
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener.Invoke(failure);
            }
        }
        
        // Dropping both callbacks after one response stops a repeated or late response from
        // invoking them again.
        successListener = null;
        failureListener = null;
    }

    /// <summary>
    /// Null, an empty string and the literal text "(null)" all return null. Any other text, such as
    /// "intro", comes back unchanged.
    /// </summary>
    static string NullIfNecessary(object input) {
        if (input == null || ((string) input).Length == 0 || ((string) input).Equals("(null)")) {
            return null;
        }

        return (string) input;
    }

    /// <summary>
    /// Errors raised by the base loader reach the same failure callback as unsuccessful responses.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener.Invoke(failure);
        }

        successListener = null;
        failureListener = null;
    }
}
