/*
 * Calls the precreate_play/v2 API for a song and difficulty, optionally tied to a multiplayer
 * match and an arena ticket, and reports the outcome through one of two callbacks. StartLoading
 * copies every argument into fields before starting the base load, since FillParamJson builds the
 * request from those fields. Results reach OnJsonLoaded or OnLoaderError, each of which calls at
 * most one listener and then clears both.
 */
#pragma warning disable
public class PrecreatePlayForArenaLoader : SignedLoader
{
	public PrecreatePlayForArenaLoader() : base()
	{
	}

	public delegate void SuccessListener();

	public delegate void FailureListener(ApiFailure failure);

	public int playerId;

	public string accessToken;

	public int songId;

	public int difficultyAsInt;

	public bool isMultiplayer;

	public bool isMultiplayerMaster;

	public string matchToken;

	public int arenaTicketId;

	public SuccessListener successListener;

	public FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, int songId, int difficultyAsInt, bool isMultiplayer, bool isMultiplayerMaster,
		string matchToken, int arenaTicketId, SuccessListener successListener, FailureListener failureListener)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.songId = songId;
		this.difficultyAsInt = difficultyAsInt;
		this.isMultiplayer = isMultiplayer;
		this.isMultiplayerMaster = isMultiplayerMaster;
		this.matchToken = matchToken;
		this.arenaTicketId = arenaTicketId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		// Called only after every field above is set, because FillParamJson reads them to build
		// the request.
		StartLoading();
	}

	protected override string GetApiPath()
	{
		return "precreate_play/v2";
	}

	public override void FillParamJson(SimpleJSON.JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		// Numbers are sent as strings: concatenating with an empty string turns a playerId of 42
		// into "42".
		paramJson["player_id"] = System.String.Empty + playerId;
		paramJson["access_token"] = accessToken;
		paramJson["song_id"] = System.String.Empty + songId;
		paramJson["difficulty"] = System.String.Empty + difficultyAsInt;
		// Flags go out as "1" or "0", so isMultiplayer true sends "1".
		paramJson["is_multiplayer"] = System.String.Empty + (isMultiplayer ? 1 : 0);
		paramJson["is_multiplayer_master"] = System.String.Empty + (isMultiplayerMaster ? 1 : 0);
		// The concatenation makes a null matchToken go out as an empty string rather than null.
		paramJson["multiplayer_match_token"] = System.String.Empty + matchToken;
		paramJson["arena_ticket_id"] = System.String.Empty + arenaTicketId;
	}

	protected override void OnJsonLoaded(SimpleJSON.JSONNode json)
	{
		ApiFailure apiFailure;

		// Only a response whose is_created reads true counts as success; every other response
		// takes the failure path.
		if (json["is_created"].AsBool)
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
				// The failure is built from the response only when a listener is there to receive
				// it.
				apiFailure = ApiFailure.CreateFromJson(json);
				failureListener(apiFailure);
			}
		}

		// Clearing both listeners stops a later response or error from firing callbacks again and
		// drops the references to the caller.
		successListener = null;
		failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (failureListener != null)
		{
			failureListener(failure);
		}

		// Same clearing as after a loaded response, so each start reports its outcome at most
		// once.
		successListener = null;
		failureListener = null;
	}
}
