/*
 * Sends a signed request that claims a purchased song for a player, then turns the JSON reply into
 * the arguments of one caller-supplied callback. The public StartLoading overload stores the
 * request values and listeners in fields. FillParamJson reads those fields, and OnJsonLoaded or
 * OnLoaderError reads the listeners. Whichever outcome arrives, the dialog passed in goes back
 * unchanged to the callback that fires, and both listeners are then cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ClaimPurchasedSongLoader : SignedLoader {
	public int playerId;
	public string accessToken;
	public int songId;
	public Dialog dialogReference;

	public delegate void SuccessListener(
		JSONNode playerJson, List<JSONNode> songProgressJsons, List<JSONNode> profitSummaryJsons, Dialog dialogReference);
	public SuccessListener successListener;
	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
	public FailureListener failureListener;

	/// <summary>
	/// Every value is stored before the parameterless StartLoading() runs, so whenever
	/// FillParamJson or the reply handlers read these fields they hold this request's values.
	/// </summary>
	public void StartLoading(
		int playerId, string accessToken, int songId,
		SuccessListener successListener, FailureListener failureListener, Dialog dialogReference) {
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.songId = songId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}

	protected override string GetApiPath() {
		return "api/claim_purchased_song";
	}

	/// <summary>
	/// The base parameters are added first, then the ids are sent as strings, for example playerId
	/// 42 becomes "42".
	/// </summary>
	public override void FillParamJson(JSONNode paramJson) {
		base.FillParamJson(paramJson);
		paramJson["utc_seconds"] = string.Empty + songId;
		paramJson["player_id"] = string.Empty + playerId;
		paramJson["access_token"] = accessToken;
	}

	protected override void OnJsonLoaded(JSONNode json) {
		if(json["success"].AsBool) {
			if(successListener != null) {
				JSONNode playerJson = json["player"];

				// A missing or non-array song_progresses gives a null AsArray, so the listener
				// gets an empty list rather than null; a three-element array gives a list of three
				// nodes.
				JSONArray songProgressJsonArray = json["song_progresses"].AsArray;
				var songProgressJsons = new List<JSONNode>();
				if(songProgressJsonArray != null) {
					for(int i = 0; i < songProgressJsonArray.Count; ++i) {
						songProgressJsons.Add(songProgressJsonArray[i]);
					}
				}

				// Unlike song_progresses, this is used as a plain node without AsArray; its Count
				// and indexer fill the list when it is not null.
				JSONNode profitSummaryJsonArray = json["profit_summaries"];
				var profitSummaryJsons = new List<JSONNode>();
				if(profitSummaryJsonArray != null) {
					for(int i = 0; i < profitSummaryJsonArray.Count; ++i) {
						profitSummaryJsons.Add(profitSummaryJsonArray[i]);
					}
				}

				successListener(playerJson, songProgressJsons, profitSummaryJsons, dialogReference);
			}
		} else {
			if(failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener(failure, dialogReference);
			}
		}
		// Clearing both listeners after any reply means a later callback from this loader cannot
		// reach a stale caller.
		successListener = null;
		failureListener = null;
	}

	private static string NullIfNecessary(object input) {
		if(input == null || ((string)input).Length == 0 || ((string)input).Equals("null"))
			return null;
		else
			return (string)input;
	}

	/// <summary>
	/// The given failure goes straight to the listener without being built from JSON.
	/// </summary>
	protected override void OnLoaderError(ApiFailure failure) {
		if(failureListener != null) {
			failureListener(failure, dialogReference);
		}
		successListener = null;
		failureListener = null;
	}
}
