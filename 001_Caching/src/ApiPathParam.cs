// Request keys of the bind-to-google, cancel-play and ad-chest calls.
public class ApiPathParam
{
	public const string PLAYER_ID = "player_id";
	public const string ACCESS_TOKEN = "access_token";
	public const string LOGIN_ID = "login_id";
	public const string EXTRA = "extra";
	public const string PLAY_ID = "play_id";
	public const string AD_CHEST_ID = "ad_chest_id";
	public const string WATCHING_DURATION = "watching_duration";
}
