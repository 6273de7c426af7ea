/*
 * Asks the server for a transfer code for a player and hands the reply to caller-supplied
 * listeners. StartLoading takes the listeners and a dialog along with the credentials, and the
 * dialog is passed back unchanged to whichever listener fires. A true result yields the items
 * under the reply's "profitSummaryArray" key as a list, and anything else becomes an ApiFailure.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class RequestTransferCodeLoader : SignedLoader
{
	public RequestTransferCodeLoader()
	{
	}

	public int playerId;
	public string accessToken;
	public Dialog dialogReference;
	public SuccessListener successListener;
	public FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, SuccessListener successListener, FailureListener failureListener, Dialog dialogReference)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}

	protected override string GetApiPath()
	{
		return "player/request_transfer_code";
	}

	public override void FillParamJson(JSONNode paramJson)
	{
		base.FillParamJson(paramJson);

		paramJson["playerId"] = "" + playerId;
		paramJson["accessToken"] = accessToken;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json["result"].AsBool)
		{
			if (successListener != null)
			{
				// Build back json
				JSONNode transferCodeJsonArray = json["profitSummaryArray"];

				List<JSONNode> jsonList = new List<JSONNode>();
				// When the key is absent the loop is skipped, so the listener gets an empty list,
				// not null.
				if (transferCodeJsonArray != null)
				{
					for (int i = 0; i < transferCodeJsonArray.Count; i++)
					{
						jsonList.Add(transferCodeJsonArray[i]);
					}
				}

				successListener(jsonList, dialogReference);
			}
		}
		else
		{
			if (failureListener != null)
			{
				// Server-reported failures are parsed from the reply itself, while OnLoaderError
				// receives one already built.
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener(failure, dialogReference);
			}
		}
		// Listeners are cleared after each reply, but dialogReference is kept until the next
		// StartLoading.
		failureListener = null;
		successListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (failureListener != null)
		{
			failureListener(failure, dialogReference);
		}
		successListener = null;
		failureListener = null;
	}


	// InnerTypes
	public delegate void SuccessListener(List<JSONNode> profitSummaryJsons, Dialog dialogReference);
	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
}
