// Reply keys of the submit-play, verify-arena-ticket and create-auto-account calls.
public class Constant
{
	public const string JSON_FIELD_NAME_RESULT = "success";
	public const string JSON_FIELD_NAME_PLAYER = "player";
	public const string JSON_FIELD_NAME_SONG_PROGRESSES = "song_progresses";
	public const string JSON_FIELD_NAME_PLAYER_ITEMS = "player_items";
	public const string JSON_FIELD_NAME_MISSIONS = "missions";
}
