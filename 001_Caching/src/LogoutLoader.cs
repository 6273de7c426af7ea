/*
 * Sends a signed device logout for a player id and access token. It then calls a parameterless
 * success listener, or a failure listener with an ApiFailure. Both listeners are cleared after any
 * reply or loader error, so each fires at most once per request.
 */
using SimpleJSON;

public class LogoutLoader : SignedLoader
{
	public int playerId;
	public string accessToken;
    public string extra;
	#region Delegates
	public delegate void SuccessListener();
	public LogoutLoader.SuccessListener successListener;
	public delegate void FailureListener(ApiFailure failure);
	public LogoutLoader.FailureListener failureListener;
	#endregion

	#region SimpleJson

	public void StartLoading(int playerId, string accessToken, SuccessListener successListener, FailureListener failureListener)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;
		this.failureListener = failureListener;

		StartLoading();
	}

	protected override string GetApiPath()
	{
		return "api/deviceLogout.php";
	}

	public override void FillParamJson(SimpleJSON.JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		// The int is turned into decimal text, so playerId 42 is sent as "42".
		paramJson["player_id"] = string.Concat(string.Empty, playerId);
		paramJson["access_token"] = accessToken;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json["success"].AsBool) {
			if (successListener != null)
			{
				successListener();
            }
        }
        else
        {
			if (failureListener != null)
			{
				// The failure details are built from the same reply JSON whose success flag did
				// not read as true.
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener(failure);
            }
        }

		// no longer needed.
        successListener = null;
        failureListener = null;
    }

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (failureListener != null) {
			failureListener(failure);
		}

		this.failureListener = null;
        this.successListener = null;
    }
	#endregion
}
