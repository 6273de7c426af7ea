/*
 * Asks the server to refill the player's stamina and hands back the updated player info and the
 * profit entries. StartLoading stores the credentials, the callbacks and the dialog, then starts
 * the inherited load, and GetPostData posts the credentials as form fields. Both a rejected result
 * and a transport error reach the failure listener as an ApiFailure. The listeners are cleared
 * after every outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MenuSceneReplenishSteminaLoader : Loader {
	public int playerId;
	public string accessToken;

	public Dialog dialogReference;

	public delegate void SuccessListener(JSONNode playerJson,
		List<JSONNode> profitJsons,
		Dialog dialogReference);
	public SuccessListener successListener = null;

	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
	public FailureListener failureListener = null;

	public void StartLoading(int playerId,
		string accessToken,
		SuccessListener successListener,
		FailureListener failureListener,
		Dialog dialogReference) {
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}

	protected override string GetApiPath() {
		return ApiPaths.MENU_SCENE_REPLENISH_STEMINA;
	}

	/// <summary>
	/// Only the player id and the access token are posted, as plain form fields, with no
	/// FillParamJson step.
	/// </summary>
	protected override UnityEngine.WWWForm GetPostData() {
		WWWForm form = new WWWForm();
		form.AddField(ApiKeyNames.PLAYER_ID, playerId);
		form.AddField(ApiKeyNames.ACCESS_TOKEN, accessToken);
		return form;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json[ApiKeyNames.RESULT].AsBool)
		{
			if (successListener != null)
			{
				JSONNode playerJson = json[ApiKeyNames.INFO].AsObject;
				
				JSONArray arr = json[ApiKeyNames.PROFIT_SUMMARY].AsArray;
				List<JSONNode> profitJsons = new List<JSONNode>();
				// A null profit array still gives the listener an empty list.
				if (arr != null) {
					for (int i = 0; i < arr.Count; ++i) {
						profitJsons.Add(arr[i]);
					}
				}
				
				successListener(playerJson,
					profitJsons,
					dialogReference);
			}
		}
		else
		{
			if (failureListener != null)
			{
				// A rejected result is turned into an ApiFailure from the response JSON, so the
				// listener gets the same type it gets for transport errors.
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				
				failureListener(failure,
					dialogReference);
			}
		}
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
