// The start program's stand-in for the scene file of MainMenuController (a Photon main menu that
// loads GameScene; no code names its scene, so it is called MainMenuScene here): its root object.
public static partial class SceneFiles
{
	static readonly bool mainMenuScene = Register("MainMenuScene", () => Roots(typeof(MainMenuController)));
}
