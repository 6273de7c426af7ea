/*
 * Requests a friend event's status for one player and reports the integer status to a one-shot
 * callback. StartLoading stores the request values and listeners, then hands off to the
 * SignedLoader base. The overrides below supply the API path and the signed parameters, and
 * receive the outcome. A parsed reply goes to OnJsonLoaded and a transport error goes to
 * OnLoaderError; either way at most one listener fires, and both are then cleared.
 */
using SimpleJSON;

public class GetFriendEventStatusLoader : SignedLoader
{
	public int playerId;

	public string accessToken;

	public long friendEventId;

	public GetFriendEventStatusLoader.SuccessListener successListener;

	public GetFriendEventStatusLoader.FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, long friendEventId, GetFriendEventStatusLoader.SuccessListener successListener, GetFriendEventStatusLoader.FailureListener failureListener)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.friendEventId = friendEventId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		base.StartLoading();
	}

	protected override string GetApiPath()
	{
		return ApiConst.URL_GET_FRIEND_EVENT_STATUS;
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		// Numbers are sent as strings, so a playerId of 7 and a friendEventId of 12345 become "7"
		// and "12345".
		paramJson[ApiConst.PARAM_PLAYERID] = string.Empty + this.playerId;
		paramJson[ApiConst.PARAM_ACCESSTOKEN] = this.accessToken;
		paramJson[ApiConst.PARAM_FRIENDEVENTID] = string.Empty + this.friendEventId;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		// Only a true success flag takes this branch; any other reply is turned into an ApiFailure
		// for the failure listener.
		if (json[ApiConst.RESPONSE_IS_SUCCESSFUL].AsBool)
		{
			if (this.successListener != null)
			{
				int status = json[ApiConst.RESPONSE_STATUS].AsInt;
				this.successListener(status);
			}
			// Both listeners are cleared even when none was set, dropping the references so each
			// callback serves a single request.
			this.successListener = null;
			this.failureListener = null;
		}
		else
		{
			ApiFailure ex;
			if (this.failureListener != null)
			{
				ex = ApiFailure.CreateFromJson(json);
				this.failureListener(ex);
			}
			this.successListener = null;
			this.failureListener = null;
		}
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (this.failureListener != null)
		{
			this.failureListener(failure);
		}
		this.successListener = null;
		this.failureListener = null;
	}

	public delegate void FailureListener(ApiFailure failure);

	public delegate void SuccessListener(int status);
}
