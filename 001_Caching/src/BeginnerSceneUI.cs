using UnityEngine;

public class BeginnerSceneUI : AbstractUI
{
	// Singleton for easy access
	public static BeginnerSceneUI instance;

	// The target width and height, i.e. the width and height of the UI when everything is resized to fit the device's screen
	private int targetWidth = 960;

	private int targetHeight = 640;

	// Reference to world camera
	public Camera worldCamera;

	// Refence to UI camera
	public Camera uiCamera;

	// Reference to frame renderer object
	public BeginnerSceneFrame frame;

	// Reference to score view
	public BeginnerSceneScoreView scoreView;

	// Reference to mascots
	public BeginnerSceneMascot hachiko1;

	public BeginnerSceneMascot hachiko2;

	// Reference to hint view
	public BeginnerSceneHintView hintView;

	// Reference to the dialog box
	public BeginnerSceneDialogBox dialogBox;

	// Reference to the name input panel
	public BeginnerSceneNameInputPanel nameInputPanel;

	// Reference to the avatar selection panel
	public BeginnerSceneAvatarSelectionPanel avatarSelectionPanel;

	// Reference to card preview
	public BeginnerSceneCardPreview cardPreview;

	// Reference to title scene loading panel
	public TitleSceneLoadingPanel loadingPanel;

	// Reference to view responsible for play default song
	public BeginnerSceneDefaultSongEffect defaultSongEffect;

	// Reference to background renderer
	public SpriteRenderer backgroundRenderer;

	// Intializing
	void Awake()
	{
		// Set singleton instance
		instance = this;

		// Disable auto-rotation
		Screen.autorotateToLandscapeLeft = false;
		// All four autorotate flags are cleared so the orientation set when this scene loads stays
		// fixed while the tutorial runs.
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;

		// Adjust the UI to the screen's aspect ratio
		AdaptAspectRatio();
	}

	void Start()
	{
	}

	void Update()
	{
		// Adjust UI for new aspect ratio in the editor since developer can change resolution
	    if(Application.platform == RuntimePlatform.OSXEditor)
			AdaptAspectRatio();
	}

	/// <summary>
	/// The cameras and views are all scaled from the same bounded ratio so they stay in step with
	/// each other.
	/// </summary>
	void AdaptAspectRatio()
	{
		// We use bounded screen ratio

		// Target screen ratio
		float targetWidthRatio = targetWidth * 1f / targetHeight;

		// Screen ratio
		float screenRatio = ScreenSizeHelper.GetBoundedScreenRatio();

		// For extreme ratio, we must adjust further i.e. scale UI so that it ends in the end of screen rather than being cut
		float newTargetWidth = targetWidth / screenRatio;

		// Resize UI camera to fir the screen
		uiCamera.orthographicSize = targetWidthRatio / screenRatio;

		// Set main camera orthographick size
		Camera.main.orthographicSize = 11 * (1 + (targetWidthRatio / screenRatio - 1) / 2);

		// Adjust frame based of screen's ratio
		frame.AdaptAscpectRatio(newTargetWidth);

		// Adjust defalt song effect view based of screen's ratio
		defaultSongEffect.AdaptAspectRatio(newTargetWidth);

		// Adjust camera rect based on screen's aspect ratio
		ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(new Camera[] { Camera.main, uiCamera });
	}

	public void RequestSwitchToTitleScene()
	{
		// Assets dropped by this scene are unloaded before the mask plays, ahead of the title
		// scene loading.
		Resources.UnloadUnusedAssets();

		// The scene change is attached before the mask is activated, so the listener is in place
		// when the mask reports back; a second request adds a second loader.
		exitMask.listener += delegate()
		{
			Application.LoadLevel("TitleScene");
		};

		exitMask.gameObject.SetActive(true);
	}
}
