// The start program's stand-in for the test scene's file: its root object.
public static partial class SceneFiles
{
	static readonly bool testScene = Register("TestScene", () => Roots(typeof(TestScene)));
}
