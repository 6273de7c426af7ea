/*
 * Fetches a ranking and delivers each player's raw JSON node as a list, sending count as a request
 * parameter. StartLoading converts playerId to a string, adds the listeners to the delegate fields
 * and starts the SignedLoader base. FillParamJson then sends the three values, and OnJsonLoaded
 * unpacks the "players" array. Both listeners are cleared after every outcome.
 */
using System.Collections.Generic;
using SimpleJSON;

public class GetRankingLoader : SignedLoader
{
	public string playerId;

	public string accessToken;

	public int count;

	public GetRankingLoader.SuccessListener successListener;

	public GetRankingLoader.FailureLisener failureListener;

	public void StartLoading(int playerId, string accessToken, int count, GetRankingLoader.SuccessListener successListener, GetRankingLoader.FailureLisener failureListener)
	{
		// playerId is stored already converted, so 42 becomes "42" and FillParamJson writes it as
		// is.
		this.playerId = string.Empty + playerId;
		this.accessToken = accessToken;
		this.count = count;
		// Here += combines delegates. Because the fields are cleared after each result, this
		// normally equals assignment. A second StartLoading before a result leaves both callers
		// subscribed, and both are invoked.
		this.successListener += successListener;
		this.failureListener += failureListener;
		base.StartLoading();
	}

	protected override string GetApiPath()
	{
		return ApiConst.URL_GET_RANKING;
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		paramJson[ApiConst.PARAM_PLAYERID] = this.playerId;
		paramJson[ApiConst.PARAM_ACCESSTOKEN] = this.accessToken;
		paramJson["count"] = string.Empty + this.count;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json[ApiConst.RESPONSE_IS_SUCCESSFUL].AsBool)
		{
			if (this.successListener != null)
			{
				JSONArray asArray = json["players"].AsArray;
				List<JSONNode> list = new List<JSONNode>();
				// When AsArray yields null, the listener still runs with an empty list, so callers
				// need no null check. An array of 3 entries gives a list of 3 nodes in the same
				// order.
				if (asArray != null)
				{
					for (int i = 0; i < asArray.Count; i++)
					{
						list.Add(asArray[i]);
					}
				}
				this.successListener(list);
			}
			this.successListener = null;
			this.failureListener = null;
		}
		else
		{
			if (this.failureListener != null)
			{
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				this.failureListener(failure);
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

	public delegate void FailureLisener(ApiFailure failure);

	public delegate void SuccessListener(List<JSONNode> playerJsons);
}
