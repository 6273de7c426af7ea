/*
 * Asks the server to create an account automatically through a signed request and hands the
 * returned player object to a success callback. Otherwise it hands an ApiFailure to a failure
 * callback, passing back the caller's dialog either way. Listeners are stored by StartLoading and
 * cleared after any reply.
 */
using SimpleJSON;
using UnityEngine;

public class CreateAutoAccountLoader : SignedLoader {
	public Dialog dialogReference;

	public delegate void SuccessListener(JSONNode playerJson, Dialog dialogReference);
	public SuccessListener successListener;
	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
	public FailureListener failureListener;

	public void StartLoading(SuccessListener successListener, FailureListener failureListener, Dialog dialogReference) {
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}

	protected override string GetApiPath() {
		return "api/create_auto_account";
	}

	public override void FillParamJson(JSONNode paramJson) {
		base.FillParamJson(paramJson);
		// The signup type is sent as the fixed string "71". The platform enum value is turned into
		// its name, for example "Android".
		paramJson["player_signup_type_id"] = string.Empty + 71;
		paramJson["device_type"] = string.Empty + Application.platform;
	}

	protected override void OnJsonLoaded(JSONNode json) {
		if(json["success"].AsBool) {
			if(successListener != null) {
				// AsObject yields the player node only when the reply holds a JSON object there.
				JSONNode playerJson = json["player"].AsObject;
					successListener(playerJson, dialogReference);
			}
		} else {
			if(failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener(failure, dialogReference);
			}
		}
		successListener = null;
		failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure) {
		if(failureListener != null) {
			failureListener(failure, dialogReference);
		}
		successListener = null;
		failureListener = null;
	}
}
