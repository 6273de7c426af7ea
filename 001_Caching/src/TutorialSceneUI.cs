/*
 * Sets up the tutorial scene's screen by locking auto-rotation and fitting both cameras and the
 * exit button to the screen ratio. Escape or the exit button clears the music clip and game audio,
 * unloads unused assets and shows the exit mask. Once the mask reports ready, the menu scene loads
 * asynchronously.
 */
using UnityEngine;
using System.Collections;

public class TutorialSceneUI : MonoBehaviour {
	public static TutorialSceneUI instance;
	private int targetWidth = 960, targetHeight = 640;
	public Camera worldCamera, uiCamera;
	public GameScenePausePanel pausePanel;
	public SpriteRenderer backgroundRenderer;
	public TutorialSceneExitButton exitButton;
	public ExitingMask exitMask;
	
	void Awake () {
		instance = this;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		AdaptAspectRatio();
	}
	
	void Start () {
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnExitButtonPressed();
		}
		// On other platforms the layout is computed only once, in Awake.
		if (Application.platform == RuntimePlatform.OSXEditor) {
			AdaptAspectRatio();
		}
	}

	private void AdaptAspectRatio () {
		float ratio = (float) targetWidth / targetHeight, boundedRatio = ScreenSizeHelper.GetBoundedScreenRatio();
		float width = targetWidth / boundedRatio;
		uiCamera.orthographicSize = ratio / boundedRatio;
		// For example, when boundedRatio equals 960/640 = 1.5 the world size is 11, and at a ratio
		// of 1.0 it is 11 × 1.25 = 13.75.
		Camera.main.orthographicSize = 11f * (1f + (ratio / boundedRatio - 1f) / 2f);
		Vector3 position = exitButton.transform.position;
		// Places the button 2 units in from the left and top edges of the main camera's view.
		position.x = -Camera.main.orthographicSize * boundedRatio + 2f;
		position.y = Camera.main.orthographicSize - 2f;
		exitButton.transform.position = position;
		ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(new Camera[] { Camera.main, uiCamera });
	}

	public void OnExitButtonPressed () {
		RequestSwitchToMenuScene();
	}

	public void RequestSwitchToMenuScene () {
		MusicManager.instance.source.clip = null;
		TutorialSceneGameManager.instance.audio = null;
		Resources.UnloadUnusedAssets();
		exitMask.listener += OnExitMaskForMenuSceneReady;
		exitMask.gameObject.SetActive(true);
	}

	private void OnExitMaskForMenuSceneReady () {
		StartCoroutine(LoadMenuSceneAsync());
	}

	private IEnumerator LoadMenuSceneAsync () {
		AsyncOperation async = Application.LoadLevelAsync("MenuScene");
		yield return async;
	}
}
