// The start program's stand-in for the title scene's file: its root objects.
public static partial class SceneFiles
{
	static readonly bool titleScene = Register("TitleScene", () =>
	{
		Wiring.StartInactive.Add(typeof(TitleSceneLoginPanel));
		Roots(typeof(TitleScene), typeof(TitleSceneUI), typeof(TitleSceneInitManager), typeof(TitleSceneTapToPlayPanel),
			typeof(TitleSceneLoginPanel), typeof(TitleSceneServerIpManager), typeof(ExitingMask), typeof(SceneDestroyer), typeof(ItemImageCache));
		// The sign-in loaders the login panel's callbacks ask its object for.
		var loginPanel = Wiring.Roots[typeof(TitleSceneLoginPanel)].gameObject;
		loginPanel.AddComponent<LoginWithGoogleLoader>();
		loginPanel.AddComponent<LoginWithFacebookLoader>();
	});
}
