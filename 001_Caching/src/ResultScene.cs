/*
 * Sets up the result scene when it loads: it publishes itself as the static instance, allows only
 * landscape rotation, counts visits in PlayerPrefs, prepares an interstitial when asked to, and
 * reports the verdict for achievements.
 */
using UnityEngine;

public class ResultScene : MonoBehaviour {

	public static ResultScene instance;

	void Awake() {

		instance = this;

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		
		{
			int count = PlayerPrefs.GetInt(GlobalVariables.PLAYER_PREFERENCE_RESULT_SCENE_APPEAR_COUNT, 0);
			PlayerPrefs.SetInt(GlobalVariables.PLAYER_PREFERENCE_RESULT_SCENE_APPEAR_COUNT, count + 1);
			// Save writes the incremented count to disk right away.
			PlayerPrefs.Save();
		}

		if (SceneParameters.Result.showAd) {

			AdManager.PrepareInterstitial();
		}

		GooglePlayGameServiceManager.EvaluateVerdictForAchievement(SceneParameters.Result.verdict);
	}
	
	// Use this for initialization
	void Start () {
		AnalyticHelper.TrackStart(this);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
