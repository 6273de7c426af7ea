/*
 * Connects to Google Play Games. It configures and activates the platform, signs in the local user
 * and reports the result through the two listener delegates, and maps game results to achievement
 * unlocks. Init and StartLogin each build the same configuration, so login does not rely on Init
 * having run. Achievements are reported only while the local user is authenticated.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GooglePlayGameServiceManager
{
	public delegate void LoginSuccessListener(string userId, string userName);
	public delegate void LoginFailureListener();

	public static bool serviceEnabled = true;

	public static void Init ()
	{
		SkyLogger.Log ("Initializing play games platform");

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.RequireGooglePlus()
				.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		if(PlayGamesPlatform.Instance != null) {
			SkyLogger.Log ("Is authenticated = "+((PlayGamesPlatform)Social.Active).IsAuthenticated());
		} else {
			SkyLogger.Log("playGamesPlatform is null");
		}
	}


	public static bool IsAuthenticated(){
		if (PlayGamesPlatform.Instance == null) {
			return false;
		}
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public static void StartLogin (LoginSuccessListener successListener, LoginFailureListener failureListener = null)
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.RequireGooglePlus()
				.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		// Authentication is asynchronous. The callback shows the user name and id as toasts before
		// passing them to the success listener, and either listener may be null.
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				string userId = Social.localUser.id;
				string userName = Social.localUser.userName;
				GCM.ShowToast(userName);
				GCM.ShowToast(userId);
				if(successListener != null) {
					successListener(userId, userName);
				}
			} else {
				GCM.ShowToast("error");
				if(failureListener != null){
					failureListener();
				}
			}
		});
	}

	public static void EvaluateVerdictForAchievement (Verdict verdict)
	{
		// Difficulties 0, 1 and 2 each have their own 40 percent achievement, and other
		// difficulties skip it. Percentages are rounded first, so 39.6 counts as 40.
		if (verdict.difficulty == 0) {
			if (Mathf.RoundToInt(verdict.ownPercentage) >= 40) {
				UnlockAchievement (GPGSIds.achievement_normal_over_40_percent_cleared_easy);
			}
		} else if (verdict.difficulty == 1) {
			if (Mathf.RoundToInt(verdict.ownPercentage) >= 40) {
				UnlockAchievement (GPGSIds.achievement_normal_over_40_percent_cleared_hard);
			}
		} else if (verdict.difficulty == 2) {
			if (Mathf.RoundToInt(verdict.ownPercentage) >= 40) {
				UnlockAchievement (GPGSIds.achievement_normal_over_40_percent_cleared_legend);
			}
		}

		// Combo thresholds are strict and cumulative: a max combo of 250 unlocks the 100 and 200
		// achievements, while exactly 100 unlocks none.
		if (verdict.ownMaxCombo > 100) {
			UnlockAchievement(GPGSIds.achievement_normal_max_combo_100);
		}

		if (verdict.ownMaxCombo > 200) {
			UnlockAchievement(GPGSIds.achievement_normal_max_combo_200);
		}

		if (verdict.ownMaxCombo > 500) {
			UnlockAchievement(GPGSIds.achievement_normal_max_combo_500);
		}

		if (verdict.isMultiplayer) {
			if (verdict.ownWin) {
				UnlockAchievement(GPGSIds.achievement_normal_multiplayer_victory);
			}
		}

		// A zero miss count also needs a max combo above 0, so a result with max combo 0 does not
		// earn the no-miss achievement.
		if (verdict.ownMissCount == 0) {
			if (verdict.ownMaxCombo > 0) {
				UnlockAchievement(GPGSIds.achievement_normal_no_miss);
			}
		}

		if (Mathf.RoundToInt(verdict.ownPercentage) >= 90) {
			UnlockAchievement(GPGSIds.achievement_normal_over_90_percent_cleared_easy);
		}

		if (Mathf.RoundToInt(verdict.ownPercentage) == 100) {
			UnlockAchievement(GPGSIds.achievement_normal_100_percent_cleared_easy);
		}
	}

	public static void UnlockAchievement (string key)
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress(key, 100, null);
		}
	}

	/// <summary>
	/// Initializes first when no platform instance exists, because signing out goes through the
	/// active Play Games platform.
	/// </summary>
	public static void Logout ()
	{
		if (PlayGamesPlatform.Instance == null) {
			Init();
		}

		((PlayGamesPlatform)Social.Active).SignOut();
	}
}
