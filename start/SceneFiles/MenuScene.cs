// The start program's stand-in for the menu scene's file: its root objects (the menu issue grows it).
public static partial class SceneFiles
{
	static readonly bool menuScene = Register("MenuScene", () =>
	{
		Roots(typeof(MenuSceneProfilePanel), typeof(ItemImageCache));
	});
}
