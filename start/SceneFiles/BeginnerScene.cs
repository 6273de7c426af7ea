// The start program's stand-in for the beginner scene's file: its root objects (the beginner issue grows it).
public static partial class SceneFiles
{
	static readonly bool beginnerScene = Register(GameConstants.BEGINNER_SCENE_NAME, () =>
	{
		Roots(typeof(BeginnerSceneUI));
	});
}
