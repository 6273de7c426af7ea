// Keys and paths of the player-name, friend-event-status, ranking and server-ip calls.
public class ApiConst
{
	public const string PARAM_PLAYERID = "player_id";
	public const string PARAM_ACCESSTOKEN = "access_token";
	public const string PARAM_DISPLAYID = "friend_display_id";
	public const string PARAM_FRIENDEVENTID = "friend_event_id";

	public const string RESPONSE_IS_SUCCESSFUL = "success";
	public const string RESPONSE_NAME = "name";
	public const string RESPONSE_STATUS = "status";

	public const string URL_GET_FRIEND_EVENT_STATUS = "/social/get_friend_event_status";
	public const string URL_GET_PLAYERNAME = "/social/get_player_name";
	public const string URL_GET_RANKING = "/social/get_ranking";
	// Appended after "<domain>/api/" by GetServerIpLoader.
	public const string URL_GET_SERVER_IP = "get_server_ip";
}
