// Request and reply keys of the menu scene's heartbeat.
public class HeartbeatApi
{
	/// <summary>
	/// Request keys: the same player_id and access_token pair the other calls send.
	/// </summary>
	public const string PARAM_NAME_PLAYER_ID = "player_id";
	public const string PARAM_NAME_ACCESS_TOKEN = "access_token";

	/// <summary>
	/// STATUS reads the "success" flag; the other keys name the reply's parts, from the player
	/// object to the unread news count that MenuSceneNewsBar keeps.
	/// </summary>
	public const string RESPONSE_DATA_NAME_STATUS = "success";
	public const string RESPONSE_DATA_NAME_PLAYER = "player";
	public const string RESPONSE_DATA_NAME_AD_CHEST_ID = "ad_chest_id";
	public const string RESPONSE_DATA_NAME_FRIENDS = "friends";
	public const string RESPONSE_DATA_NAME_RANKING = "ranking";
	public const string RESPONSE_DATA_NAME_MAILS = "mails";
	public const string RESPONSE_DATA_NAME_PLAYER_BILLING_OFFERS = "player_billing_offers";
	public const string RESPONSE_DATA_NAME_FRIEND_EVENTS = "friend_events";
	public const string RESPONSE_DATA_NAME_PROFIT_SUMMARIES = "profit_summaries";
	public const string RESPONSE_DATA_NAME_UNREAD_NEWS_COUNT = "unread_news_count";
}
