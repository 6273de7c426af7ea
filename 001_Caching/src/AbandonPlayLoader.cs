/*
 * Sends an abandon-play request through SignedLoader and hands the reply to one of two callbacks,
 * each also given the stored dialog. StartLoading saves the ids, token and callbacks and then runs
 * the inherited StartLoading. FillParamJson adds playerId, playId and accessToken after the base
 * parameters. A reply with "done" true passes "resultMap" and "extraMap" to the success callback.
 * Any other reply, or a loader error, gives the failure callback an ApiFailure. Both callbacks are
 * cleared after the first reply, so later replies call nothing.
 */
using SimpleJSON;
using UnityEngine;

public class AbandonPlayLoader : SignedLoader {
	public int playerId;
	public string accessToken;
	public string playId;
	public Dialog dialogReference;

	public delegate void SuccessListener(JSONNode playerJson, JSONNode arenaTicketJson, Dialog dialogReference);
	public SuccessListener successListener;

	public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);
	public FailureLisener failureListener;

	public void StartLoading( int playerId, string accessToken, long playId, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference) {
		this.accessToken = accessToken;
		this.failureListener = failureListener;
		this.playerId = playerId;
		this.dialogReference = dialogReference;
		this.successListener = successListener;

		// The long play id is kept as text, so 42 becomes "42", because FillParamJson writes it
		// into the JSON as a string.
		this.playId = string.Empty + playId;
		StartLoading();
	}

	protected override string GetApiPath() {
		return "/yahoo/api/gameapps/abandon_play";
	}

	public override void FillParamJson(JSONNode paramJson) {
		base.FillParamJson(paramJson);
		paramJson["playerId"] = string.Empty + playerId;
		paramJson["playId"] = playId;
		paramJson["accessToken"] = accessToken;
	}

	protected override void OnJsonLoaded(JSONNode json) {
		if(json["done"].AsBool) {
			JSONNode playerJson = json["resultMap"].AsObject;
			JSONNode arenaJson = json["extraMap"].AsObject;
			if(successListener != null) {
				successListener.Invoke(playerJson, arenaJson, dialogReference);
			}
		}else{
			if(failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener.Invoke(failure, dialogReference);
			}
		}
		successListener = null;
		failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure) {
		if(failureListener != null) {
			failureListener.Invoke(failure, dialogReference);
		}
		successListener = null;
		failureListener = null;

	}
}
