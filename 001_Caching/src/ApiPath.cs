// API paths of the gacha and game-scene submit-play calls.
public class ApiPath
{
	public const string GACHA = "api/gacha";
	public const string GAME_SCENE_SUBMIT_PLAY = "game_scene/submit_play";
}
