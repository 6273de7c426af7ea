// Request and reply keys of the gacha and game-scene submit-play calls.
public class ApiField
{
	/// <summary>
	/// Request keys; the first two match the player_id and access_token keys of the other key
	/// classes.
	/// </summary>
	public const string PLAYER_ID = "player_id";
	public const string ACCESS_TOKEN = "access_token";
	public const string PLAY_ID = "play_id";
	public const string CURRENCY = "currency";
	public const string MULTIPLIER = "multiplier";

	/// <summary>
	/// Result counts per grade, in the same Perfect, Great, Good, Miss order as NotePressedGrade;
	/// the key strings are the bare grade names.
	/// </summary>
	public const string PERFECT_COUNT = "perfect";
	public const string GREAT_COUNT = "great";
	public const string GOOD_COUNT = "good";
	public const string MISS_COUNT = "miss";
	public const string MAX_COMBO = "combo";
	public const string SCORE = "score";
	public const string MAXSCORE = "max_score";
	public const string PERCENTAGE = "percentage";
	public const string FOOTPRINT = "footprint";
	/// <summary>
	/// The opponent's player id and score.
	/// </summary>
	public const string FOE_PLAYER_ID = "foe_player_id";
	public const string FOE_SCORE = "foe_score";

	/// <summary>
	/// Reply keys; SUCCESS reads the same "success" key as the result flags in the other key
	/// classes.
	/// </summary>
	public const string SUCCESS = "success";
	public const string PLAYER = "player";
	public const string SONG_PROGRESS = "song_progress";
	public const string PLAYER_ITEM = "player_item";
	public const string PROFIT = "profit_summary";
	public const string RECOMMENDATION = "recommendation";
	public const string ARENA_TICKET = "arena_ticket";
	public const string PLAY = "play";
	public const string PROGRESS = "progress";
	public const string MISSION = "missions";
	public const string REWARD = "reward";
	public const string EXTRA_REWARD = "extra_rewards";
	public const string COMPLETED_MISSION = "completed_missions";
}
