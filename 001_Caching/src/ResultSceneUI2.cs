/*
 * Runs the result screen. On start it fits the cameras and profit bar to the screen ratio, shows
 * the add-friend button if the scene parameters ask for it, and replaces the stored profit
 * summaries with the bar's digested list. Pressing the dismiss panel (or Escape while it is
 * active) opens a profit summary dialog. When that dialog closes, an interstitial ad may play,
 * then a flag is set that Update consumes to begin the exit. The exit puts a mask under the UI
 * camera; once the mask reports ready, shared result state and sprites are released, the scene is
 * destroyed and the menu scene loads half a second later.
 */
using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;

public class ResultSceneUI2 : MonoBehaviour {
	private int targetWidth = 2048;
	private int targetHeight = 1152;
	
	public Camera mainCamera;
	public Camera uiCamera;
	public GameObject exitMaskPrefab;
	
	public bool updateAspectRatioOnUpdate;
	
	public GameObject dismissPanelObject;
	public GameObject addFriendButtonObject;
	public SceneDestroyer sceneDestroyer;	
	public MenuSceneMusicPlayer musicPlayer;
	
	public ResultSceneProfitSummaryBar profitBar;
	
	/// <summary>
	/// Set from dialog or ad callbacks and acted on in the next Update, so EnterMenuScene runs once
	/// from the frame loop; Update clears it after use.
	/// </summary>
	[HideInInspector]public bool requestedEnterMenuScene = false;
	
	void Start() {
		AdaptAspectRatio();
		
		addFriendButtonObject.SetActive(SceneParameters.Result.showAddFriendButton);
		
		SceneParameters.Result.profitSummaries = profitBar.DigestProfitSummaries(SceneParameters.Result.profitSummaries);
	} 
	
	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(dismissPanelObject.activeInHierarchy) {
				OnDismissPanelPressed();
			}
		}
		if(updateAspectRatioOnUpdate) {
			AdaptAspectRatio();
		}
		
		if(requestedEnterMenuScene) {
			EnterMenuScene();
			requestedEnterMenuScene = false;
		}
	}
	
	void AdaptAspectRatio() {
		float screenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
		float standardWidth = targetWidth * 1.0f / targetHeight;
		
		// Width in pixels at the current ratio, e.g. 2048 / 1.333 = 1536 on a 4:3 screen.
		var scaleFactor = targetWidth / screenRatio;
		// With standardWidth 2048/1152 ≈ 1.778, a 16:9 screen gives sizes 1 and 5.76, while a 4:3
		// screen gives 1.333 and 7.68, so narrower screens see more vertically.
		uiCamera.orthographicSize = standardWidth / screenRatio;
		mainCamera.orthographicSize = 5.76f * standardWidth / screenRatio;
		profitBar.AdaptAspectRatio(scaleFactor);
		ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(new [] { Camera.main, uiCamera});
	}
	
	public void OnDismissPanelPressed() {
		dismissPanelObject.SetActive(false);
		DialogCreator.instance.CreateProfitSummaryDialog(SceneParameters.Result.profitSummaries, new Action(OnProfitSummaryDialogDismissed));
	}
	
	public void OnProfitSummaryDialogDismissed() {
		if(SceneParameters.Result.showAd){
			MenuSceneMusicPlayer.instance.shouldStopMusic = true;
			AdManager.ShowLoadedInterstitial(new Action(RequestEnterMenuScene));
		} else {				
			RequestEnterMenuScene();
		}
	}
	
	public void RequestEnterMenuScene() {
		// Undoes the stop request made before the ad, so music stops only when the exit itself
		// sets it again.
		MenuSceneMusicPlayer.instance.shouldStopMusic = false;
		requestedEnterMenuScene = true;
	}
	
	void EnterMenuScene() {
		GameObject exitMaskObj = Instantiate(exitMaskPrefab) as GameObject;
		exitMaskObj.transform.parent = uiCamera.transform;
		exitMaskObj.transform.localPosition = new Vector3(0, 0, 1);
		exitMaskObj.transform.localScale = Vector3.one;
		exitMaskObj.SetActive(true);
		exitMaskObj.GetComponent<ExitingMask>().listener += new Action(OnExitingMaskReadyForMenuScene);
		musicPlayer.shouldStopMusic = true;
		AdManager.DestroyAds();
	}
	
	void OnExitingMaskReadyForMenuScene() {
		
		GlobalVariables.play = null;
		
		if(SceneParameters.Result.backgroundSprite != null) {
			UnityEngine.Object.Destroy(SceneParameters.Result.backgroundSprite);
		}
		if(SceneParameters.Result.largeNameSprite != null) {
			UnityEngine.Object.Destroy(SceneParameters.Result.largeNameSprite);
		}
		
		SceneParameters.Result.largeNameSprite = null;
		SceneParameters.Result.backgroundSprite = null;
		SceneParameters.Game.song = null;
		
		sceneDestroyer.DestroyScene();
		// Invoke finds the method by its string name, so renaming LoadMenuScene breaks this call
		// without a compile error.
		Invoke("LoadMenuScene", 0.5f);
		
		// Runs after the sprite references are destroyed and cleared, so unloading can free them.
		Resources.UnloadUnusedAssets();
	}
	
	private void LoadMenuScene() {
		Application.LoadLevel("MenuScene");
	}
	
	public void OnAddFriendButtonPressed() {
		// Returns without a dialog when there is no verdict or no opponent.
		var p = SceneParameters.Result.verdict != null ? SceneParameters.Result.verdict.foePlayer : null;
		if(p == null) { return; }
		DialogCreator.instance.CreateConfirmDialog(string.Format(Localization.Get("Do you want to add this user as a friend ({0}) ?"), p.name), () => { AddFriend(p.displayId, "request"); });
	}
	
	private void AddFriend(string displayId, string action) {
		var loadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();
		SkyLogger.Log("AddFriend action = " + action);
		GetComponent<AddFriendLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), displayId, action, OnAddFriendSuccess, (failure, dialogReference) => { ApiFailureHelper.HandleApiFailureAfterDialogDismissed((Dialog)dialogReference, (ApiFailure)failure); }, loadingDialog);
	}
	
	private void OnAddFriendSuccess(List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference) {
		// The handler is attached before Dismiss, so the OK dialog and hiding the button happen
		// once the loading dialog closes.
		dialogReference.dismissAction += new Action(() => { 
			DialogCreator.instance.CreateOkDialog(Localization.Get("Friend Request Sent"), null);
			addFriendButtonObject.SetActive(false);
		});
		dialogReference.Dismiss();
	}
}
