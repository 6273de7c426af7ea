/*
 * Asks the server for a list of host strings and sends the request to an API domain chosen for
 * each call. StartLoading records that domain, the player's credentials and the listeners, then
 * starts the SignedLoader base. GetUrl, GetApiPath and FillParamJson shape the request, and
 * OnJsonLoaded turns the "hosts" array into strings. Unlike the other loaders, this one does not
 * clear its listeners after a result; they are only replaced by the next StartLoading.
 */
using System.Collections.Generic;
using SimpleJSON;

public class GetServerIpLoader : SignedLoader
{
	public string usingApiDomain;

	public int playerId;

	public string accessToken;

	public GetServerIpLoader.SuccessListener successListener;

	public GetServerIpLoader.FailureListener failureListener;

	// サーバーを変更したくなったらこのメソッドの戻り値を変更する
	protected override string GetUrl()
	{
		// With domain D and API path P the URL is "D/api/P", so D must not end with a slash or the
		// path gets a double one.
		return this.usingApiDomain + "/api/" + GetApiPath();
	}

	public void StartLoading(string usingApiIp, int playerId, string accessToken, GetServerIpLoader.SuccessListener successListener, GetServerIpLoader.FailureListener failureListener)
	{
		// The parameter usingApiIp fills usingApiDomain, the field that GetUrl reads.
		this.usingApiDomain = usingApiIp;
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;
		this.failureListener = failureListener;
		base.StartLoading();
	}

	protected override string GetApiPath()
	{
		return ApiConst.URL_GET_SERVER_IP;
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		paramJson[ApiConst.PARAM_PLAYERID] = string.Empty + this.playerId;
		paramJson[ApiConst.PARAM_ACCESSTOKEN] = this.accessToken;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		SkyLogger.Log("Response failed. json:" + json.ToString());
		if (json[ApiConst.RESPONSE_IS_SUCCESSFUL].AsBool)
		{
			if (this.successListener != null)
			{
				JSONArray hostsArray = json["hosts"].AsArray;
				List<string> hosts = new List<string>();
				if (hostsArray != null)
				{
					for (int i = 0; i < hostsArray.Count; i++)
					{
						// Each element goes through SimpleJSON's implicit string conversion and is
						// logged before it is added.
						string host = hostsArray[i];
						SkyLogger.Log("host: " + host);
						hosts.Add(host);
					}
				}
				else
				{
					// A missing array is only logged here, and the listener still receives an
					// empty list.
					SkyLogger.Log("Response data is null.");
				}
				this.successListener(hosts);
			}
		}
		else
		{
			if (this.failureListener != null)
			{
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				this.failureListener(failure);
			}
		}
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (this.failureListener != null)
		{
			// Transport errors reach the same failure listener as error replies from the server.
			this.failureListener(failure);
		}
	}

	public delegate void FailureListener(ApiFailure failure);

	public delegate void SuccessListener(List<string> ipList);
}
