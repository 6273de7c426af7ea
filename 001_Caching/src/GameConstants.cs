/// <summary>
/// Holds the beginner scene's name as a string constant.
/// </summary>
public static class GameConstants
{
	public const string BEGINNER_SCENE_NAME = "BeginnerScene";
}
