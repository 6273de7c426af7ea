/*
 * Submits the result of one play as a form POST and forwards the parsed server response to caller
 * callbacks. The result covers the judgement counts, max combo, scores, percentage, footprint and
 * opponent id and score. StartLoading records every value in public fields and then starts the
 * inherited loading, and GetPostData turns those fields into a WWWForm. OnJsonLoaded unpacks
 * several objects and lists and passes them, with the dialog, to the success listener, or builds
 * an ApiFailure for the failure listener. OnLoaderError forwards loader errors, and either path
 * clears both listeners afterwards.
 */
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

public class GameSceneSubmitPlayLoader : Loader {
	public int playerId;
	public string accessToken;
	public long playId;
	public int perfectCount;
	public int greatCount;
	public int goodCount;
	public int missCount;
	public int maxCombo;
	public float score;
	public float maxScore;
	public float percentage;
	public string footprint;
	public long foePlayerId;
	public float foeScore;
	public Dialog dialogReference;
	public SuccessListener successListener;
	public FailureLisener failureListener;

	public delegate void SuccessListener(JSONNode playerJson, JSONNode arenaTicketJson, JSONNode playJson, JSONNode progressNode, List<JSONNode> playerItemJsons, List<JSONNode> missionJsons, List<JSONNode> profitSummaryJsons, JSONNode rewardJson, List<JSONNode> extraRewardJsons, List<JSONNode> completedMissionJsons, Dialog dialogReference);
	public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);

	/// <summary>
	/// The assignments come before the inherited StartLoading because GetPostData reads these
	/// fields to build the form. Calling this again overwrites every value and both listeners.
	/// </summary>
	public void StartLoading(
		int playerId,
		string accessToken,
		long playId,
		int perfectCount,
		int greatCount,
		int goodCount,
		int missCount,
		int maxCombo,
		float score,
		float maxScore,
		float percentage,
		string footprint,
		long foePlayerId,
		float foeScore,
		SuccessListener successListener,
		FailureLisener failureListener,
		Dialog dialogReference) {

		this.playerId = playerId;
		this.accessToken = accessToken;
		this.playId = playId;
		this.perfectCount = perfectCount;
		this.greatCount = greatCount;
		this.goodCount = goodCount;
		this.missCount = missCount;
		this.maxCombo = maxCombo;
		this.score = score;
		this.maxScore = maxScore;
		this.percentage = percentage;
		this.footprint = footprint;
		this.foePlayerId = foePlayerId;
		this.foeScore = foeScore;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;

		StartLoading();
	}

	protected override string GetApiPath() {
		return ApiPath.GAME_SCENE_SUBMIT_PLAY;
	}

	protected override WWWForm GetPostData() {
		WWWForm form = new WWWForm();
		// Ids are turned into strings by concatenation. The long play id has to be sent as text
		// because WWWForm has no long overload, while the counts below use the int overload
		// directly.
		form.AddField(ApiField.PLAYER_ID, "" + playerId);
		form.AddField(ApiField.ACCESS_TOKEN, accessToken);
		form.AddField(ApiField.PLAY_ID, "" + playId);
		form.AddField(ApiField.PERFECT_COUNT, perfectCount);
		form.AddField(ApiField.GREAT_COUNT, greatCount);
		form.AddField(ApiField.GOOD_COUNT, goodCount);
		form.AddField(ApiField.MISS_COUNT, missCount);
		form.AddField(ApiField.MAX_COMBO, maxCombo);
		// The floats are formatted with the invariant culture, so the decimal separator the server
		// receives does not depend on the device locale.
		form.AddField(ApiField.SCORE, score.ToString(CultureInfo.InvariantCulture));
		form.AddField(ApiField.MAXSCORE, maxScore.ToString(CultureInfo.InvariantCulture));
		form.AddField(ApiField.PERCENTAGE, percentage.ToString(CultureInfo.InvariantCulture));
		form.AddField(ApiField.FOOTPRINT, footprint.ToString());
		form.AddField(ApiField.FOE_PLAYER_ID, foePlayerId.ToString());
		form.AddField(ApiField.FOE_SCORE, foeScore.ToString(CultureInfo.InvariantCulture));
		return form;
	}

	protected override void OnJsonLoaded(JSONNode json) {
		// Anything other than a true success flag goes to the failure listener, with an ApiFailure
		// parsed from the same JSON. When no listener is set, nothing is reported.
		if (json[ApiField.SUCCESS].AsBool) {
			if (successListener != null) {
				// The player, arena ticket, play and progress objects are taken with AsObject and
				// passed on directly.
				JSONNode playerJson = json[ApiField.PLAYER].AsObject;
				JSONNode arenaTicketJson = json[ApiField.ARENA_TICKET].AsObject;
				JSONNode playJson = json[ApiField.PLAY].AsObject;
				JSONNode progressNode = json [ApiField.PROGRESS].AsObject ;
				JSONArray playerItemArray = json[ApiField.PLAYER_ITEM].AsArray ;
				List<JSONNode> playerItemJsons = new List<JSONNode>();
				// Each array field is copied into a new list, and the null check leaves the list
				// empty instead of null.
				if (playerItemArray != null) {
					foreach (JSONNode playerItemJson in playerItemArray) {
						playerItemJsons.Add(playerItemJson);
					}
				}
				JSONArray missionArray = json[ApiField.MISSION].AsArray;
				List<JSONNode> missionJsons = new List<JSONNode>();
				if (missionArray != null) {
					foreach (JSONNode missionJson in missionArray) {
						missionJsons.Add(missionJson);
					}
				}
				// Profit and extra reward are not cast with AsArray but read by index from 0 to
				// Count - 1. For example, a node with Count 3 yields entries 0, 1 and 2 in order.
				JSONNode profitSummaryArray = json[ApiField.PROFIT];
				List<JSONNode> profitSummaryJsons = new List<JSONNode>();
				if (profitSummaryArray != null) {
					for (int i = 0; i < profitSummaryArray.Count; i++) {
						profitSummaryJsons.Add(profitSummaryArray[i]);
					}
				}
				JSONNode rewardJson = json [ApiField.REWARD].AsObject ;
				JSONNode extraRewardArray = json [ApiField.EXTRA_REWARD];
				List<JSONNode> extraRewardJsons = new List<JSONNode>();
				if (extraRewardArray != null) {
					for (int i = 0; i < extraRewardArray.Count; i++) {
						extraRewardJsons.Add(extraRewardArray[i]);
					}
				}
				// Completed missions are gathered with the same AsArray and null-check pattern as
				// items and missions.
				JSONArray completedMissionArray = json [ApiField.COMPLETED_MISSION].AsArray;
				List<JSONNode> completedMissionJsons = new List<JSONNode> ();
				if (completedMissionArray != null) {
					foreach (JSONNode compMissionJson in completedMissionArray) {
						completedMissionJsons.Add (compMissionJson);
					}
				}
				// The dialog given to StartLoading is handed back unchanged with the results.
				successListener.Invoke(playerJson, arenaTicketJson, playJson, progressNode, playerItemJsons, missionJsons, profitSummaryJsons, rewardJson, extraRewardJsons, completedMissionJsons, dialogReference);
			}
		} else if (failureListener != null) {
			ApiFailure failure = ApiFailure.CreateFromJson(json);
			failureListener.Invoke(failure, dialogReference);
		}
		// Both listeners are cleared whether the response succeeded or failed, so a later callback
		// finds them null and reports nothing.
		successListener = null;
		failureListener = null;
	}

	/// <summary>
	/// Loader errors arrive here with a ready ApiFailure and go to the failure listener. The
	/// clearing below applies to this path too.
	/// </summary>
	protected override void OnLoaderError(ApiFailure failure) {
		if (failureListener != null) {
			failureListener.Invoke(failure, dialogReference);
		}
		successListener = null;
		failureListener = null;
	}
}
