// The start program's stand-in for the UI test scene's file: its root object.
public static partial class SceneFiles
{
	static readonly bool uiTestScene = Register("UITestScene", () => Roots(typeof(UITestScene)));
}
