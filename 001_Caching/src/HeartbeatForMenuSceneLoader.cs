using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Sends the heartbeat request with the player's id and access token, then hands the parsed
/// response to exactly one of the two stored listeners.
/// </summary>
public class HeartbeatForMenuSceneLoader : SignedLoader
{
	/// <summary>
	/// In the success path every list argument is a new List built for that call, so a receiver
	/// always gets a non-null list, empty when the response held no array for it.
	/// </summary>
	public delegate void SuccessListener(JSONNode playerJson, long adChestId, List<JSONNode> mailJsons, string rankingString, List<JSONNode> playerBillingOfferJsons, int unreadNewsCount, List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, List<JSONNode> profitSummaryJsons);
	public delegate void FailureListener(ApiFailure failure);

	public int playerId;
	public string accessToken;
	public SuccessListener successListener;
	public FailureListener failureListener;

	public HeartbeatForMenuSceneLoader ()
	{
	}

	/// <summary>
	/// The fields are assigned before the parameterless StartLoading runs, because FillParamJson
	/// reads playerId and accessToken, and the response handlers read the listeners.
	/// </summary>
	public void StartLoading (
		int playerId,
		string accessToken,
		SuccessListener successListener,
		FailureListener failureListener)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;
		this.failureListener = failureListener;
		StartLoading ();
	}

	protected override string GetApiPath ()
	{
		return Consts.HEARTBEAT_API_PATH;
	}

	/// <summary>
	/// The base parameters are filled first, then the player id is added as a string (42 becomes
	/// "42") next to the raw access token.
	/// </summary>
	public override void FillParamJson (JSONNode paramJson)
	{
		base.FillParamJson (paramJson);

		paramJson [HeartbeatApi.PARAM_NAME_PLAYER_ID] = "" + playerId;
		paramJson [HeartbeatApi.PARAM_NAME_ACCESS_TOKEN] = accessToken;
	}

	/// <summary>
	/// A true status field selects the success path. Any other status builds an ApiFailure from the
	/// same JSON. If the matching listener is null, the response is dropped without a callback.
	/// </summary>
	protected override void OnJsonLoaded (JSONNode json)
	{
		if (json [HeartbeatApi.RESPONSE_DATA_NAME_STATUS].AsBool) {
			if (successListener != null) {
				JSONNode playerJson = json [HeartbeatApi.RESPONSE_DATA_NAME_PLAYER];

				// The ad chest id starts at 0 and is then replaced with the field's AsLong value.
				long adChestId = 0;

				adChestId = json [HeartbeatApi.RESPONSE_DATA_NAME_AD_CHEST_ID].AsLong;

				// Each response array is copied element by element into its own list. A null node
				// skips the loop and leaves the list empty.
				JSONNode friendsJsonArray = json [HeartbeatApi.RESPONSE_DATA_NAME_FRIENDS];
				List<JSONNode> friendJsons = new List<JSONNode> ();
				if (friendsJsonArray != null) {
					for (int i = 0; i < friendsJsonArray.Count; i++) {
						JSONNode friendJson = friendsJsonArray [i];
						friendJsons.Add (friendJson);
					}
				}

				String rankingString = (string) json [HeartbeatApi.RESPONSE_DATA_NAME_RANKING];

				// Mails are read through AsArray, so the loop runs only when that node yields a
				// JSONArray.
				JSONArray mailsJsonArray = json [HeartbeatApi.RESPONSE_DATA_NAME_MAILS].AsArray;
				List<JSONNode> mailJsons = new List<JSONNode> ();
				if (mailsJsonArray == null) {
					SkyLogger.Log("HeartbeatApi status = ");
				}
				if (mailsJsonArray != null) {
					for (int i = 0; i < mailsJsonArray.Count; i++) {
						mailJsons.Add (mailsJsonArray [i]);
					}
				}

				JSONNode billingOffersJsons = json [HeartbeatApi.RESPONSE_DATA_NAME_PLAYER_BILLING_OFFERS];
				List<JSONNode> playerBillingOfferJsons = new List<JSONNode> ();
				if (billingOffersJsons != null) {
					for (int i = 0; i < billingOffersJsons.Count; i++) {
						playerBillingOfferJsons.Add (billingOffersJsons [i]);
					}
				}

				JSONNode friendEventJsonArray = json [HeartbeatApi.RESPONSE_DATA_NAME_FRIEND_EVENTS];
				List<JSONNode> friendEventJsons = new List<JSONNode> ();
				if (friendEventJsonArray != null) {
					for (int i = 0; i < friendEventJsonArray.Count; i++) {
						JSONNode friendEventJson = friendEventJsonArray [i];
						friendEventJsons.Add (friendEventJson);
					}
				}

				JSONNode profitSummaryJsonArray = json [HeartbeatApi.RESPONSE_DATA_NAME_PROFIT_SUMMARIES];
				List<JSONNode> profitSummaryJsons = new List<JSONNode> ();
				if (profitSummaryJsonArray != null) {
					for (int i = 0; i < profitSummaryJsonArray.Count; i++) {
						JSONNode profitSummaryJson = profitSummaryJsonArray [i];
						profitSummaryJsons.Add (profitSummaryJson);
					}
				}

				// The unread count is read with AsInt and is passed on to the listener without
				// further checks.
				int unreadNewsCount = json [HeartbeatApi.RESPONSE_DATA_NAME_UNREAD_NEWS_COUNT].AsInt;

				successListener (playerJson, adChestId, mailJsons, rankingString, playerBillingOfferJsons, unreadNewsCount, friendJsons, friendEventJsons, profitSummaryJsons);
			} 
		} else {
			if (failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson (json);
				failureListener (failure);
			}
		}
		// Both listeners are cleared after either outcome, so one StartLoading call reaches its
		// callbacks at most once.
		successListener = null;
		failureListener = null;
	}

	/// <summary>
	/// Returns null for null input or a zero-length string, otherwise the input cast to string; for
	/// example "" gives null and "abc" gives "abc".
	/// </summary>
	private static string NullIfNecessary (object input)
	{
		if (input == null) {
			return null;
		} else if (((String)input).Length == 0) {
			return null;
		} else if (((String)input).Equals (null)) {
			return null;
		}
		return (String)input;
	}

	/// <summary>
	/// A loader-level failure goes to the failure listener. Both listeners are then cleared,
	/// exactly as after a parsed response.
	/// </summary>
	protected override void OnLoaderError (ApiFailure failure)
	{
		if (failureListener != null) {
			failureListener (failure);
		}
		successListener = null;
		failureListener = null;
	}
}
