// Reply keys of the bind-to-google, cancel-play and ad-chest calls.
public class ApiPathData
{
	/// <summary>
	/// Reply keys; DATA is the "player" object and DATA_2 the "arena_ticket" one.
	/// </summary>
	public const string IS_SUCCEED = "success";
	public const string DATA = "player";
	public const string DATA_2 = "arena_ticket";
	public const string BINDING = "bindings";
	/// <summary>
	/// Flags for whether the player is bound to Facebook or to Google.
	/// </summary>
	public const string IS_BOUND_TO_FACEBOOK = "player_bound_to_facebook";
	public const string IS_BOUND_TO_GOOGLE = "player_bound_to_google";
	/// <summary>
	/// The same ad_chest_id key as in HeartbeatApi.
	/// </summary>
	public const string AD_CHEST_ID = "ad_chest_id";
	public const string SONG_PROGRESSES = "song_progresses";
	public const string ITEMS = "player_items";
	public const string PLAYER_COLLECTION_EVENT = "player_collection_event";
	public const string PROFIT_SUMMARY = "profit_summaries";
}
