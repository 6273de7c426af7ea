/*
 * Asks the server for a player by Google identity through the signed loader base class.
 * StartLoading stores the ids, token and callbacks before handing off to the base loader, and the
 * overrides supply the API path and request parameters. Each of the two result handlers invokes at
 * most one listener and then clears both.
 */
using SimpleJSON;
using UnityEngine;

public class FetchPlayerByGoogleLoader : SignedLoader
{
	public delegate void FailureListener(ApiFailure failure);

	public delegate void SuccessListener(JSONNode playerJson);

	public int playerId;

	public string accessToken;

	public string googleId;

	public SuccessListener successListener;

	public FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, string googleId, SuccessListener successListener, FailureListener failureListener)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.googleId = googleId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		base.StartLoading();
	}

	protected override string GetApiPath()
	{
		return "get_player_by_google";
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		// The player id is sent as a string, so 42 becomes "42".
		paramJson["player_id"] = string.Empty + playerId;
		paramJson["access_token"] = accessToken;
		paramJson["google_id"] = googleId;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		// A response that is not verified counts as a failure, and the failure is built from that
		// same JSON.
		if (json["is_verified"].AsBool)
		{
			if (successListener != null)
			{
				successListener(json["player"].AsObject);
			}
		}
		else if (failureListener != null)
		{
			failureListener(ApiFailure.CreateFromJson(json));
		}
		// Clearing both listeners means any later response for this loader reaches no callback,
		// and the callback targets are no longer referenced.
		successListener = null;
		failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (failureListener != null)
		{
			failureListener(failure);
		}
		successListener = null;
		failureListener = null;
	}
}
