/*
 * Polls the server for the verdict on one play, sending the player credentials, the playId and a
 * waitingExpired flag as strings. The reply takes one of three routes. A false result becomes an
 * ApiFailure for the failure listener. A true result with a "verdict" object unpacks that object
 * and the rest of the reply into the success listener's eleven arguments. A true result without
 * one calls the pending listener. All three listeners come in through StartLoading and are cleared
 * after every parsed reply.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class RequestVerdictLoader : SignedLoader
{
	public RequestVerdictLoader()
	{
	}

	public int playerId;
	public string accessToken;
	public long playId;
	public bool waitingExpired;
	public SuccessListener successListener;
	public PendingListener pendingListener;
	public FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, long playId, bool waitingExpired, SuccessListener successListener, PendingListener pendingListener, FailureListener failureListener)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.playId = playId;
		this.waitingExpired = waitingExpired;
		this.successListener = successListener;
		this.pendingListener = pendingListener;
		this.failureListener = failureListener;
		StartLoading();
	}

	protected override string GetApiPath()
	{
		return "play/request_verdict";
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);

		paramJson["playerId"] = "" + playerId;
		paramJson["accessToken"] = accessToken;
		paramJson["playId"] = "" + playId;
		paramJson["waitingExpired"] = waitingExpired ? "true" : "false";
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json["result"].AsBool)
		{
			// A "verdict" object means the verdict is ready; anything else with a true result
			// counts as pending, so the caller may ask again.
			if (json["verdict"].AsObject != null)
			{
				if (successListener != null)
				{
					JSONNode verdictJsonObject = json["verdict"].AsObject;
					// These objects are passed on without null checks, so the success listener
					// must handle any part the server leaves out.
					JSONNode playerJsonObject = json["player"].AsObject; 
					JSONNode arenaTicketJsonObject = json["arenaTicket"].AsObject;
					JSONNode playerCollectionEventNodeJsonObject = json["playerCollectionEvent"].AsObject;
					JSONNode progressNode = json["progressObject"].AsObject;

					// Build back json
					JSONNode playerItemJsonArray = json["playerItemArray"].AsArray;
					List<JSONNode> playerItemJsonList = new List<JSONNode>();
					// Each array is copied item by item into a list, and a missing array leaves an
					// empty list.
					if (playerItemJsonArray != null)
					{
						for (int i = 0; i < playerItemJsonArray.Count; i++)
						{
							playerItemJsonList.Add(playerItemJsonArray[i]);
						}
					}

					JSONNode missionJsonArray = json["missionArray"].AsArray;
					List<JSONNode> missionJsonList = new List<JSONNode>();
					if (missionJsonArray != null)
					{
						for (int i = 0; i < missionJsonArray.Count; i++)
						{
							missionJsonList.Add(missionJsonArray[i]);
						}
					}

					// Unlike the two arrays above, this key is read without AsArray and iterated
					// by its Count.
					JSONNode profitSummaryJsonArray = json["profitSummaryArray"];
					List<JSONNode> profitSummaryJsonList = new List<JSONNode>();
					if (profitSummaryJsonArray != null)
					{
						for (int i = 0; i < profitSummaryJsonArray.Count; i++)
						{
							profitSummaryJsonList.Add(profitSummaryJsonArray[i]);
						}
					}

					// The two display flags come straight from the reply, as does the
					// recommendation object, which is the listener's last argument.
					bool showAddFriendButton = json["showAddFriendButton"].AsBool;
					bool showAd = json["showAd"].AsBool;
					JSONNode recommendationJsonObject = json["recommendation"].AsObject;

					successListener(verdictJsonObject, playerJsonObject, arenaTicketJsonObject, 
					                playerCollectionEventNodeJsonObject, progressNode, playerItemJsonList, 
					                missionJsonList, profitSummaryJsonList, showAddFriendButton, showAd, 
					                recommendationJsonObject);
				}
			}
			else
			{
				// No data is passed, so the caller decides whether and when to request again.
				if (pendingListener != null)
				{
					pendingListener();
				}
			}
		}
		else
		{
			if (failureListener != null)
			{
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener(failure);
			}
		}
		// Clearing all three stops a reused loader from firing callbacks left over from an earlier
		// poll.
		failureListener = null;
		pendingListener = null;
		successListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		// A loader error never reaches the pending listener, and only the failure listener is
		// told.
		if (failureListener != null)
		{
			failureListener(failure);
		}
		successListener = null;
		failureListener = null;
	}


	// InnerTypes
	public delegate void SuccessListener(JSONNode verdictJson, JSONNode playerJson, JSONNode arenaTicketJson, JSONNode playerCollectionEventJson,
	                                     JSONNode progressNode, List<JSONNode> playerItemJsons, List<JSONNode> missionJsons, List<JSONNode> profitSummaryJsons,
	                                     bool showAddFreindButton, bool showAd, JSONNode recommendationJson);
	public delegate void PendingListener();
	public delegate void FailureListener(ApiFailure failure);
}
