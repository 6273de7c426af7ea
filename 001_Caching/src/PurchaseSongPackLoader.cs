/*
 * Calls the purchase_song_pack/v5 API for a player and song pack and, on success, splits the
 * response into the separate values the success callback takes. The song_progress, player_item and
 * profit arrays are each copied into a fresh list, while player and recommendation are passed as
 * objects. The stored dialog goes with whichever callback fires. StartLoading stores its arguments
 * before the base load begins, and both listeners are cleared once a result or an error has been
 * handled.
 */
#pragma warning disable
public class PurchaseSongPackLoader : SignedLoader
{
	public PurchaseSongPackLoader() : base()
	{
	}

	public delegate void SuccessListener(SimpleJSON.JSONNode playerJson, System.Collections.Generic.List<SimpleJSON.JSONNode> songProgressJsons,
		System.Collections.Generic.List<SimpleJSON.JSONNode> playerItemJsons, System.Collections.Generic.List<SimpleJSON.JSONNode> profitJsons,
		SimpleJSON.JSONNode recommendationJson, Dialog dialogReference);

	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);

	public int playerId;

	public string accessToken;

	public int songPackId;

	/// <summary>
	/// Not part of the request; it is passed back unchanged to the success or failure listener.
	/// </summary>
	public Dialog dialogReference;

	public SuccessListener successListener;

	public FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, int songPackId, SuccessListener successListener, FailureListener failureListener,
		Dialog dialogReference)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.songPackId = songPackId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}

	protected override string GetApiPath()
	{
		return "purchase_song_pack/v5";
	}

	public override void FillParamJson(SimpleJSON.JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		paramJson["player_id"] = System.String.Empty + playerId;
		paramJson["access_token"] = accessToken;
		// Sent as a decimal string, like the player id.
		paramJson["song_pack_id"] = System.String.Empty + songPackId;
	}

	protected override void OnJsonLoaded(SimpleJSON.JSONNode json)
	{
		SimpleJSON.JSONNode playerJson;
		SimpleJSON.JSONArray songProgressJsonArray;
		System.Collections.Generic.List<SimpleJSON.JSONNode> songProgressJsons;

		System.Collections.Generic.List<SimpleJSON.JSONNode> playerItemJsons;

		System.Collections.Generic.List<SimpleJSON.JSONNode> profitJsons;

		SimpleJSON.JSONNode recommendationJson;
		ApiFailure failure = default;

		{
			// Any response without a true is_created goes to the failure branch, and none of the
			// arrays are read.
			if (json["is_created"].AsBool)
			{
				if (successListener != null)
				{
					// AsObject yields the player node only when it is a JSON object, so the
					// listener can receive null here.
					playerJson = json["player"].AsObject;
					// AsArray yields null for a field that is not an array, and the null check
					// below turns that into an empty list.
					songProgressJsonArray = json["song_progress"].AsArray;
					songProgressJsons = new System.Collections.Generic.List<SimpleJSON.JSONNode>();

					if (songProgressJsonArray != null)
					{
						for (int i = 0; i < songProgressJsonArray.Count; i++)
						{
							songProgressJsons.Add(songProgressJsonArray[i]);
						}
					}

					// Same copy pattern: a missing player_item array leaves an empty list, never
					// null.
					var playerItemJsonArray = json["player_item"].AsArray;
					playerItemJsons = new System.Collections.Generic.List<SimpleJSON.JSONNode>();

					if (playerItemJsonArray != null)
					{
						for (int i = 0; i < playerItemJsonArray.Count; i++)
						{
							playerItemJsons.Add(playerItemJsonArray[i]);
						}
					}

					// Profit entries are copied in order, so two entries become a two-item list.
					var profitJsonArray = json["profit"].AsArray;
					profitJsons = new System.Collections.Generic.List<SimpleJSON.JSONNode>();

					if (profitJsonArray != null)
					{
						for (int i = 0; i < profitJsonArray.Count; i++)
						{
							profitJsons.Add(profitJsonArray[i]);
						}
					}

					// Like player, this is null when the field is not a JSON object.
					recommendationJson = json["recommendation"].AsObject;

					// All three lists are non-null here, even when the response held none of the
					// arrays.
					successListener(playerJson, songProgressJsons, playerItemJsons, profitJsons, recommendationJson, dialogReference);
				}
			}
			else
			{
				if (failureListener != null)
				{
					// The failure is built from the response body only when a listener exists.
					failure = ApiFailure.CreateFromJson(json);
					failureListener(failure, dialogReference);
				}
			}
		}

		// Cleared on both branches, so a repeated response cannot call the listeners a second
		// time.
		successListener = null;
		failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (failureListener != null)
		{
			// Errors raised by the base loader use the same failure listener and dialog as
			// failures reported in the response.
			failureListener(failure, dialogReference);
		}

		successListener = null;
		failureListener = null;
	}
}
