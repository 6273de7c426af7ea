/*
 * Closes one mail for a player through a plain form POST, in contrast to the signed JSON
 * parameters used by the other loaders. It returns the refreshed player, profit summaries, mails,
 * song progresses and player items to one success callback. StartLoading stores the ids and
 * listeners, and GetPostData reads them to build the form. OnJsonLoaded splits a successful reply
 * into lists, builds an ApiFailure from an unsuccessful one, and in every case clears both
 * listeners afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class CloseMailLoader : Loader {
	public int playerId;
	public string accessToken;
	public long mailId;
	public Dialog dialogReference;

	public delegate void SuccessListener(
		JSONNode playerJson, List<JSONNode> profitSummaryJsons, List<JSONNode> mailJsons, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, Dialog dialogReference);
	public SuccessListener successListener;
	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
	public FailureListener failureListener;

	/// <summary>
	/// Fields are assigned before the request starts so that GetPostData and the reply handlers see
	/// this call's ids, listeners and dialog.
	/// </summary>
	public void StartLoading(
		int playerId, string accessToken, long mailId,
		SuccessListener successListener, FailureListener failureListener, Dialog dialogReference) {
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.mailId = mailId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}

	protected override string GetApiPath() {
		return "api/close_mail";
	}

	/// <summary>
	/// WWWForm.AddField has int and string overloads but none for long, so playerId is passed as an
	/// int while mailId is converted to a string, for example 9000000000 becomes "9000000000".
	/// </summary>
	protected override WWWForm GetPostData() {
		WWWForm form = new WWWForm();
		form.AddField("player_id", playerId);
		form.AddField("access_token", accessToken);
		form.AddField("mail_id", string.Empty + mailId);
		return form;
	}

	protected override void OnJsonLoaded(JSONNode json) {
		if(json["success"].AsBool) {
			if(successListener != null) {
				// Success is only parsed when a success listener exists; otherwise the reply is
				// dropped and only the listeners are cleared.
				JSONNode playerJson = json["player"].AsObject;

				JSONNode profitSummaryJsonArray = json["profit_summaries"];
				var profitSummaryJsons = new List<JSONNode>();
				if(profitSummaryJsonArray != null) {
					for(int i = 0; i < profitSummaryJsonArray.Count; ++i) {
						profitSummaryJsons.Add(profitSummaryJsonArray[i]);
					}
				}
				
				// When mails is missing or not an array, the listener still receives an empty
				// list, never null.
				JSONArray mailJsonArray = json["mails"].AsArray;
				if(mailJsonArray == null) {
					Debug.Log("other error");
				}
				var mailJsons = new List<JSONNode>();
				if(mailJsonArray != null) {
					for(int i = 0; i < mailJsonArray.Count; ++i) {
						mailJsons.Add(mailJsonArray[i]);
					}
				}

				JSONArray songProgressJsonArray = json["song_progresses"].AsArray;
				var songProgressJsons = new List<JSONNode>();
				if(songProgressJsonArray != null) {
					for(int i = 0; i < songProgressJsonArray.Count; ++i) {
						songProgressJsons.Add(songProgressJsonArray[i]);
					}
				}

				JSONArray playerItemJsonArray = json["player_items"].AsArray;
				var playerItemJsons = new List<JSONNode>();
				if(playerItemJsonArray != null) {
					for(int i = 0; i < playerItemJsonArray.Count; ++i) {
						playerItemJsons.Add(playerItemJsonArray[i]);
					}
				}

				// Argument order follows the SuccessListener delegate: player, profit summaries,
				// mails, song progresses, items, dialog.
				successListener(playerJson, profitSummaryJsons, mailJsons, songProgressJsons, playerItemJsons, dialogReference);
			}
		} else {
			if(failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener(failure, dialogReference);
			}
		}
		// Both listeners are cleared after either outcome, so each StartLoading call produces at
		// most one callback.
		successListener = null;
		failureListener = null;
	}

	/// <summary>
	/// A failure reported by the loader reaches the same failure listener as an unsuccessful JSON
	/// reply.
	/// </summary>
	protected override void OnLoaderError(ApiFailure failure) {
		if(failureListener != null) {
			failureListener(failure, dialogReference);
		}
		successListener = null;
		failureListener = null;
	}
}
