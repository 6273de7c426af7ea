/*
 * Looks up a player's name by display ID and hands it to a one-shot callback, together with a
 * Dialog supplied by the caller. StartLoading records the request values, the listeners and the
 * dialog, then starts the SignedLoader base. The overrides below give the API path, fill the
 * signed parameters and handle the result. The dialog is never read here; it is passed back
 * unchanged with either a success or a failure, so the callback can act on it. After any outcome,
 * both listeners are cleared.
 */
using SimpleJSON;

public class GetPlayerNameLoader : SignedLoader
{
	public int playerId;

	public string accessToken;

	public string displayId;

	public Dialog dialogReference;

	public GetPlayerNameLoader.SuccessListener successListener;

	public GetPlayerNameLoader.FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, string displayId, GetPlayerNameLoader.SuccessListener successListener, GetPlayerNameLoader.FailureListener failureListener, Dialog dialogReference)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.displayId = displayId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		base.StartLoading();
	}

	protected override string GetApiPath()
	{
		return ApiConst.URL_GET_PLAYERNAME;
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		paramJson[ApiConst.PARAM_PLAYERID] = string.Empty + this.playerId;
		paramJson[ApiConst.PARAM_ACCESSTOKEN] = this.accessToken;
		// Concatenating with string.Empty turns a null displayId into "" instead of a null value.
		paramJson[ApiConst.PARAM_DISPLAYID] = string.Empty + this.displayId;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json[ApiConst.RESPONSE_IS_SUCCESSFUL].AsBool)
		{
			if (this.successListener != null)
			{
				string playerName = (string)json[ApiConst.RESPONSE_NAME];
				this.successListener(playerName, this.dialogReference);
			}
			this.successListener = null;
			this.failureListener = null;
		}
		else
		{
			if (this.failureListener != null)
			{
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				// The failure from the reply goes out with the same dialog as a success would,
				// keeping both outcomes tied to one dialog.
				this.failureListener(failure, this.dialogReference);
			}
			this.successListener = null;
			this.failureListener = null;
		}
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (this.failureListener != null)
		{
			// Transport errors also carry the dialog, so both failure paths look the same to the
			// callback.
			this.failureListener(failure, this.dialogReference);
		}
		this.successListener = null;
		this.failureListener = null;
	}

	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);

	public delegate void SuccessListener(string playerName, Dialog dialogReference);
}
