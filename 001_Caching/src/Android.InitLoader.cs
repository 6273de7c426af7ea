/*
 * Calls the "player/init" endpoint with a player id and access token, then splits the JSON reply
 * into separate pieces for one success callback. StartLoading stores the id, token and both
 * listeners in fields before starting the base loader, so FillParamJson can read them when it
 * builds the request. OnJsonLoaded and OnLoaderError each call at most one listener and then clear
 * both, so a single StartLoading call reports its outcome once. A successful reply also writes its
 * multi-language strings into GlobalVariables.overridingLocalization before the callback runs.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class InitLoader : SignedLoader
{
	/// <summary>
	/// Every list argument is a new List and is never null, though it may be empty. Object
	/// arguments read with AsObject or AsArray can be null when the reply lacks that field or holds
	/// another JSON type there.
	/// </summary>
	public delegate void SuccessListener(
		JSONNode globalConfigJson,
		JSONNode textsJson,
		JSONNode imageProfilesJson,
		JSONNode newsConfigJson,
		JSONNode currentArenaWeekJson,
		List<JSONNode> collectionEventJsons,
		JSONNode playerJson,
		JSONNode arenaTicketJson,
		JSONNode playerCollectionEventJson,
		List<JSONNode> missionJsons,
		List<JSONNode> songProgressJsons,
		List<JSONNode> playerItemJsons,
		List<JSONNode> songJsons,
		List<JSONNode> songArtProfileJsons,
		List<JSONNode> itemJsons,
		int beginnerSceneProgressStep,
		List<JSONNode> profitSummaryJsons,
		List<JSONNode> mailJsons,
		JSONNode recommendationJson,
		List<JSONNode> downloadDialogHintJsons,
		JSONNode creditListJson
	);

	public delegate void FailureListener(ApiFailure failure);

	public int playerId;
	public string accessToken;
	public SuccessListener successListener;
	public FailureListener failureListener;

	
	/// <summary>
	/// All four fields must be set before the base StartLoading runs, because FillParamJson reads
	/// playerId and accessToken while it builds the request.
	/// </summary>
	public void StartLoading(
		int playerId,
		string accessToken,
		SuccessListener successListener,
		FailureListener failureListener
	) {
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;
		this.failureListener = failureListener;
		StartLoading();
	}

	
	protected override string GetApiPath() {
		return "player/init";
	}

	
	/// <summary>
	/// The base parameters are filled first, then this request's own keys. Numeric values are
	/// turned into strings by prefixing "", so the player id 42 is sent as "42".
	/// </summary>
	public override void FillParamJson(JSONNode paramJson) {
		base.FillParamJson(paramJson);
		paramJson["player_id"] = "" + playerId;
		paramJson["access_token"] = accessToken;
		paramJson["platform"] = Application.platform.ToString();
		paramJson["app_version"] = "" + 71;
		// on Android set hid_handler to empty for now
		if (Application.platform == RuntimePlatform.Android) {
			paramJson["hid_handler"] = string.Empty;
		}
	}

	
	protected override void OnJsonLoaded(JSONNode json) {
		// A reply without a "success" field reads as false, so it takes the failure path. The
		// ApiFailure is then built from the reply body itself.
		if (!json["success"].AsBool) {
			if (failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				failureListener(failure);
			}
			successListener = null;
			failureListener = null;
			return;
		}

		// With no success listener, the method returns before any parsing. That means the
		// multi-language overrides further down are not applied either.
		if (successListener == null) {
			failureListener = null;
			return;
		}

		// AsObject and AsArray give null when the field is missing or has a different JSON type,
		// and that null goes to the listener unchanged.
		JSONNode _globalConfigJson = json["global_config"].AsObject;
		JSONNode _textsJson = json["texts"].AsArray;
		JSONNode _imageProfilesJson = json["image_profiles"].AsArray;
		JSONNode _newsConfigJson = json["news_config"].AsObject;
		JSONNode _currentArenaWeekJson = json["current_arena_week"].AsObject;

		var _collectionEventJsons = new List<JSONNode>();
		// As with the arrays below, a missing or non-array field leaves this list empty.
		var _collectionEventJsonsArray = json["collection_events"].AsArray;
		for (int i = 0; _collectionEventJsonsArray != null && i < _collectionEventJsonsArray.Count; i++) {
			JSONNode tempCollectionEventJson = _collectionEventJsonsArray[i];
			_collectionEventJsons.Add(tempCollectionEventJson);
		}
		JSONNode _playerJson = json["player"].AsObject;
		JSONNode _arenaTicketJson = json["arena_ticket"].AsObject;
		JSONNode _playerCollectionEventJson = json["player_collection_event"].AsObject;

		var _missionJsons = new List<JSONNode>();
		var _missionJsonsArray = json["missions"].AsArray;
		if (_missionJsonsArray != null) {
			for (int i = 0; i < _missionJsonsArray.Count; i++) {
				JSONNode tempMissionJson = _missionJsonsArray[i];
				_missionJsons.Add(tempMissionJson);
			}
		}
		var _songProgressJsons = new List<JSONNode>();
		var _songProgressJsonsArray = json["song_progresses"].AsArray;
		if (_songProgressJsonsArray != null) {
			for (int i = 0; i < _songProgressJsonsArray.Count; i++) {
				JSONNode tempSongProgressJson = _songProgressJsonsArray[i];
				_songProgressJsons.Add(tempSongProgressJson);
			}
		}
		var _playerItemJsons = new List<JSONNode>();
		var _playerItemJsonsArray = json["player_items"].AsArray;
		if (_playerItemJsonsArray != null) {
			for (int i = 0; i < _playerItemJsonsArray.Count; i++) {
				JSONNode tempPlayerItemJson = _playerItemJsonsArray[i];
				_playerItemJsons.Add(tempPlayerItemJson);
			}
		}

		// Mails, songs, song art profiles and items are only logged when their array is missing.
		// Loading still goes on, and each of these lists is passed empty.
		var _mailJsons = new List<JSONNode>();
		var _mailJsonsArray = json["mails"].AsArray;
		if (_mailJsonsArray == null) {
			SkyLogger.Log("InitLoader: mails array is missing.");
		}
		if (_mailJsonsArray != null) {
			for (int i = 0; i < _mailJsonsArray.Count; i++) {
				JSONNode tempMailJson = _mailJsonsArray[i];
				_mailJsons.Add(tempMailJson);
			}
		}

		var _songJsons = new List<JSONNode>();
		var _songJsonsArray = json["songs"].AsArray;
		if (_songJsonsArray == null) {
			SkyLogger.Log("InitLoader: songs array is missing.");
		}
		if (_songJsonsArray != null) {
			for (int i = 0; i < _songJsonsArray.Count; i++) {
				JSONNode tempSongJson = _songJsonsArray[i];
				_songJsons.Add(tempSongJson);
			}
		}
		var _songArtProfileJsons = new List<JSONNode>();
		var _songArtProfileJsonsArray = json["song_art_profiles"].AsArray;
		if (_songArtProfileJsonsArray == null) {
			SkyLogger.Log("InitLoader: song art profiles array is missing.");
		}
		if (_songArtProfileJsonsArray != null) {
			for (int i = 0; i < _songArtProfileJsonsArray.Count; i++) {
				JSONNode tempSongArtProfileJson = _songArtProfileJsonsArray[i];
				_songArtProfileJsons.Add(tempSongArtProfileJson);
			}
		}
		var _itemJsons = new List<JSONNode>();
		var _itemJsonsArray = json["items"].AsArray;
		if (_itemJsonsArray == null) {
			SkyLogger.Log("InitLoader: items array is missing.");
		}
		if (_itemJsonsArray != null) {
			for (int i = 0; i < _itemJsonsArray.Count; i++) {
				JSONNode tempItemJson = _itemJsonsArray[i];
				_itemJsons.Add(tempItemJson);
			}
		}

		// A missing or non-numeric step is read as 0.
		int _beginnerSceneProgressStep = json["beginner_scene_progress_step"].AsInt;

		var _profitSummaryJsons = new List<JSONNode>();
		// This field is read as a raw node without AsArray and is walked by Count and index. The
		// same applies to download_dialog_hints below.
		JSONNode _profitSummaryJsonsArray = json["profits_summaries"];
		if (_profitSummaryJsonsArray != null) {
			for (int i = 0; i < _profitSummaryJsonsArray.Count; i++) {
				JSONNode tempProfitSummaryJson = _profitSummaryJsonsArray[i];
				_profitSummaryJsons.Add(tempProfitSummaryJson);
			}
		}

		JSONNode _recommendationJson = json["recommendation"].AsObject;

		// Each entry is stored under its "key" value, with its text built from the entry's "texts"
		// field. Because it is an assignment by key, a later entry with the same key replaces an
		// earlier one. This runs before successListener is called, so the listener already sees
		// the overrides.
		JSONNode _multiLanguageStringsNode = json["multi_language_strings"];
		if (_multiLanguageStringsNode != null)
		{
			for (int i=0; i<_multiLanguageStringsNode.Count; i++)
			{
				var _multiLanguageStringNode = _multiLanguageStringsNode[i];
				string key = _multiLanguageStringNode["key"];
				MultiLanguageString multiLanguageString = MultiLanguageString.FromJson(_multiLanguageStringNode, "texts");
				GlobalVariables.overridingLocalization[key] = multiLanguageString;
			}
		}

		var _downloadDialogHintJsons = new List<JSONNode>();
		JSONNode _downloadDialogHintJsonsArray = json["download_dialog_hints"];
		if (_downloadDialogHintJsonsArray != null) {
			for (int i = 0; i < _downloadDialogHintJsonsArray.Count; i++) {
				JSONNode tempDownloadDialogHintJson = _downloadDialogHintJsonsArray[i];
				_downloadDialogHintJsons.Add(tempDownloadDialogHintJson);
			}
		}

		// The credit list is passed as it stands, with no type check.
		JSONNode _creditListJson = json["credit_list"];

		successListener(
			_globalConfigJson,
			_textsJson,
			_imageProfilesJson,
			_newsConfigJson,
			_currentArenaWeekJson,
			_collectionEventJsons,
			_playerJson,
			_arenaTicketJson,
			_playerCollectionEventJson,
			_missionJsons,
			_songProgressJsons,
			_playerItemJsons,
			_songJsons,
			_songArtProfileJsons,
			_itemJsons,
			_beginnerSceneProgressStep,
			_profitSummaryJsons,
			_mailJsons,
			_recommendationJson,
			_downloadDialogHintJsons,
			_creditListJson
		);
		// Clearing both listeners after the callback means that any later hook call on this loader
		// reaches no listener.
		successListener = null;
		failureListener = null;
	}

	
	/// <summary>
	/// This is the error path that runs without a parsed reply. The failure listener gets the
	/// failure as given, and then both listeners are cleared, just as after a reply.
	/// </summary>
	protected override void OnLoaderError(ApiFailure failure) {
		if (failureListener != null) {
			failureListener(failure);
		}
		successListener = null;
		failureListener = null;
	}
}
