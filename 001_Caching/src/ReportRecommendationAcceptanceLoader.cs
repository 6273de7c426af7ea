/*
 * Reports to the server whether a player accepted a recommendation, through the signed-loader
 * base, using the API path and parameters set here. StartLoading stores the four values that
 * FillParamJson later writes, all as strings. The reply goes to one of two no-argument listeners,
 * which this overload does not take, so they must be assigned to the fields before it is called.
 */
using SimpleJSON;

public class ReportRecommendationAcceptanceLoader : SignedLoader
{
	public ReportRecommendationAcceptanceLoader()
	{
	}

	public int playerId;
	public string accessToken;
	public long recommendationId;
	public bool accepted;
	public SuccessListener successListener;
	public FailureLisener failureListener;

	public void StartLoading(int playerId, string accessToken, long recommendationId, bool accepted)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.recommendationId = recommendationId;
		this.accepted = accepted;
		StartLoading();
	}

	protected override string GetApiPath()
	{
		return "player/report_recommendation_acceptance";
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);

		paramJson["playerId"] = "" + playerId;
		paramJson["accessToken"] = accessToken;
		paramJson["recommendationId"] = "" + recommendationId;
		// The flag is sent as the literal text true or false rather than as a JSON boolean.
		paramJson["accepted"] = accepted ? "true" : "false";
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json["result"].AsBool)
		{
			if (successListener != null)
			{
				successListener();
			}
		}
		else
		{
			if (failureListener != null)
			{
				failureListener();
			}
		}
		// Both listeners are cleared after every reply, so a reused loader needs them assigned
		// again.
		successListener = null;
		failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (failureListener != null)
		{
			failureListener();
		}
		successListener = null;
		failureListener = null;
	}


	// InnerTypes
	public delegate void SuccessListener();
	public delegate void FailureLisener();
}
