/*
 * Sets up the title scene at startup. Start records the stored start version, applies the saved
 * language and screen settings, and loads the saved theme. It then starts the game services,
 * social SDK and analytics helpers, in that order. On Android, every focus callback, whether focus
 * is gained or lost, re-enters immersive fullscreen mode and stops the music player.
 */
using UnityEngine;

public class TitleScene : MonoBehaviour 
{
	void OnApplicationFocus(bool focusStatus)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
		{
			SkyLogger.Log("Theme.cs - <<TitleScene>> - OnApplicationFocus");
			DalberixAndroidHelper.EnterImmersiveFullscreenMode();
			DalberixAndroidHelper.StopMusicPlayer();
			break;
		}
		}
	}
	
	void Start()
	{
		int startVersion = PlayerPrefs.GetInt("startVersion", 0);

		// The default of 0 on a first launch also counts as below 71, so the upgrade hook runs
		// there too. Writing 71 afterwards keeps the hook from running again.
		if (startVersion < 71)
		{
			PerformUpgradeAction(startVersion, 71);
		}

		PlayerPrefs.SetInt("startVersion", 71);

		if (Application.platform == RuntimePlatform.Android)
		{
			// On Android, the camera factor preference is reset to 0 on every launch.
			PlayerPrefs.SetFloat("inGameCameraFactor", 0);
			PlayerPrefs.Save();
		}

		PlayerPrefs.Save();

		// A language chosen in an earlier session is applied again; with none stored the default stays.
		if (PlayerPrefs.HasKey(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246640)))
		{
			GlobalVariables.ReadPerferedLanguage();
		}

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Uses ThemeHelper.themeDefault when no theme has been saved.
		ThemeHelper.LoadTheme(PlayerPrefs.GetString("currentTheme", ThemeHelper.themeDefault));

		GooglePlayGameServiceManager.Init();

		// Skipped when chinaProof is set, when the SDK is already initialized, or on the macOS
		// standalone player.
		if(!GlobalVariables.chinaProof && !FB.IsInitialized && Application.platform != RuntimePlatform.OSXPlayer)
		{
			FB.Init(null, null, null);
		}
		
		AnalyticHelper.Init();
	}

	void PerformUpgradeAction(int fromVersion, int toVersion)
	{
		// Only writes a log line; no stored data is changed.
		SkyLogger.Log(string.Format("Performing upgrade action from version {0} to {1}", fromVersion, toVersion));
	}
}
