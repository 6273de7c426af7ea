/*
 * Requests a gacha draw through a signed request and passes the parsed response to caller
 * callbacks. StartLoading stores the player, token, currency and multiplier, then starts the
 * inherited loading. FillParamJson copies those fields into the parameter JSON. OnJsonLoaded or
 * OnLoaderError then reports the outcome to one of two listeners, along with the dialog that was
 * passed in. Both listeners are cleared after either outcome, so each is invoked at most once per
 * StartLoading call.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class GachaLoader : SignedLoader {
	public int playerId ;
	public string accessToken ;
	public string currency ;
	public int multiplier ;
	public Dialog dialogReference ;
	public SuccessListener successListener ;
	public FailureListener failureListener ;

	public delegate void SuccessListener(JSONNode playerJson, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> profitJsons, JSONNode recommendationJson, Dialog dialogReference);
	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);

	/// <summary>
	/// Every field is assigned before the inherited StartLoading runs, so FillParamJson reads this
	/// call's values and not those of a previous request.
	/// </summary>
	public void StartLoading(int playerId, string accessToken, string currency, int multiplier, SuccessListener successListener, FailureListener failureListener, Dialog dialogReference) {
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.currency = currency;
		this.multiplier = multiplier;
		this.dialogReference = dialogReference;
		this.successListener = successListener;
		this.failureListener = failureListener;

		StartLoading();
	}

	protected override string GetApiPath() {
		return ApiPath.GACHA;
	}

	/// <summary>
	/// The base parameters are filled first. The integers are sent as decimal strings, so a
	/// multiplier of 10 becomes "10".
	/// </summary>
	public override void FillParamJson(JSONNode paramJson) {
		base.FillParamJson(paramJson);
		paramJson[ApiField.PLAYER_ID] = "" + playerId;
		paramJson[ApiField.ACCESS_TOKEN] = accessToken;
		paramJson[ApiField.CURRENCY] = currency;
		paramJson[ApiField.MULTIPLIER] = "" + multiplier;
	}

	protected override void OnJsonLoaded(JSONNode json) {
		// Any success flag that is not true sends the response to the failure listener, which gets
		// an ApiFailure built from the same JSON.
		if (json[ApiField.SUCCESS].AsBool) {
			if (successListener != null) {
				JSONNode playerJson = json[ApiField.PLAYER].AsObject;
				JSONArray songProgressArray = json[ApiField.SONG_PROGRESS].AsArray;
				List<JSONNode> songProgressJsons = new List<JSONNode>();
				// The null check leaves the list empty rather than null when the field gives no
				// array. Items and profits use the same pattern.
				if (songProgressArray != null) {
					foreach (JSONNode songProgressJson in songProgressArray) {
						songProgressJsons.Add(songProgressJson);
					}
				}
				JSONArray playerItemArray = json[ApiField.PLAYER_ITEM].AsArray ;
				List<JSONNode> playerItemJsons = new List<JSONNode>();
				if (playerItemArray != null) {
					foreach (JSONNode playerItemJson in playerItemArray) {
						playerItemJsons.Add(playerItemJson);
					}
				}
				JSONArray profitArray = json[ApiField.PROFIT].AsArray;
				List<JSONNode> profitJsons = new List<JSONNode> ();
				if (profitArray != null) {
					foreach (JSONNode profitJson in profitArray) {
						profitJsons.Add (profitJson);
					}
				}
				JSONNode recommendationJson = json[ApiField.RECOMMENDATION].AsObject;
				successListener.Invoke(playerJson, songProgressJsons, playerItemJsons, profitJsons, recommendationJson, dialogReference);
			}
		} else if (failureListener != null) {
			ApiFailure failure = ApiFailure.CreateFromJson(json);
			failureListener.Invoke(failure, dialogReference);
		}
		// Both listeners are cleared after either branch, so a repeated callback on this loader
		// finds them null and invokes nothing.
		this.successListener = null;
		this.failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure) {
		if (failureListener != null) {
			failureListener.Invoke(failure, dialogReference);
		}
		// Transport errors arrive with a ready ApiFailure and clear the listeners in the same way.
		this.successListener = null;
		this.failureListener = null;
	}
}
