/// <summary>
/// Scene names compared with Application.loadedLevelName.
/// </summary>
public static class Scenes
{
	public const string Tutorial = "TutorialScene";
}
