// Keys and paths of the play, friend event, bind-to-google, cancel-play and ad-chest calls, and names
// used by the arena award screen, the billing panel, the ads and the editor scene.
public class Constants
{
	public const string CREATE_PLAY_PATH = "plays/create";
	public const string CREATE_FRIEND_EVENT_PATH = "/social/create_friend_event";

	public const string PLAYER_ID_KEY = "player_id";
	public const string ACCESS_TOKEN_KEY = "access_token";
	public const string SESSION_CODE_KEY = "session_code";
	public const string GAME_MODE_KEY = "game_mode";
	public const string SONG_ID_KEY = "song_id";
	public const string DIFFICULTY_KEY = "difficulty";
	public const string RANDOM_KEY = "random_mode";
	public const string COLLECTION_ENABLED_KEY = "collection_enabled";
	public const string COLLECTION_MULTIPLIER = "collection_multiplier";
	public const string IS_MULTIPLAYER_KEY = "is_multiplayer";
	public const string IS_MULTIPLAYER_MASTER_KEY = "is_multiplayer_master";
	public const string MATCH_TOKEN_KEY = "multiplayer_match_token";
	public const string OPPONENT_PLAYER_ID = "opponent_player_id";
	public const string FRIEND_DISPLAY_ID_KEY = "friend_display_id";
	public const string TYPE_KEY = "type";
	public const string PARAMS_KEY = "params";

	public const string SUCCESS_KEY = "success";
	public const string PLAYER_KEY = "player";
	public const string ALLOW_BETTING_KEY = "allow_betting";
	public const string ALLOWED_BETS_KEY = "allowed_bets";
	public const string DEFAULT_BET_INDEX_KEY = "default_bet_index";
	public const string FRIEND_EVENT_ID_KEY = "friend_event_id";
	public const string FRIENDS_KEY = "friends";
	public const string FRIEND_EVENTS_KEY = "friend_events";

	public const string TRUE = "true";
	public const string FALSE = "false";

	// Ad unit and test device (placeholders: the ads stand-in serves any id).
	public const string STR_10 = "ad-unit-interstitial";
	public const string STR_11 = "ad-test-device";

	// ArenaAwardScreen's own coroutine and Invoke names, and its animator flag.
	public const string STR_102 = "SpawnCrownTokens";
	public const string STR_103 = "OnSpawnCrownTokensCompleted";
	public const string STR_104 = "DeliverCrownTokens";
	public const string STR_106 = "OnCoinTokensDeliverCompleted";
	public const string STR_107 = "OnDismissAnimationCompletedDelayed";
	public const string STR_63 = "isReady";

	// MenuSceneBillingPanel: the animator flag of the shown panel, and the coin product id prefix
	// BillingManager filters by.
	public const string panelShowParam = "show";
	public static readonly string coinIapIdPrefix = CryptoMaster.Obfuscate("Jz26T0");

	// EditorScene's chart (a Resources path) and EditorSceneBpmLineManager's line name and tag.
	public const string path = "Editor/jsonNotes";
	public const string bpmLine = "bpmLine";
	public const string Unknown = "Untagged";

	public class Url
	{
		public const string API_BIND_PLAYER_TO_GOOGLE = "/social/bind_player_to_google";
		public const string API_CANCEL_PLAY = "plays/cancel";
		public const string API_CLAIM_AD_CHEST_REWARD = "service/claim_ad_chest_reward";
	}
}
