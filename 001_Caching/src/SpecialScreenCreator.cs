/*
 * Opens modal screens by loading prefabs from Resources under UIScreen, filling in their fields
 * and disabling the UI camera while each screen is open. EnableUICamera is appended to each
 * screen's dismissal delegate, so closing the screen restores input and triggers an unload of
 * unused assets. The web view screen also disables the UI layer camera and restores it on
 * dismissal. HasScreen reports an open screen from the camera state.
 */
using System;
using UnityEngine;

public class SpecialScreenCreator : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null before that runs and holds the last instance to wake.
	/// </summary>
	public static SpecialScreenCreator instance;
	public Camera uiLayerCamera;
	public UICamera uiCamera;

	void Awake () {
		instance = this;
	}

	public AwardScreen CreateAwardScreen(int songId, bool isNew, Action dismissAction) {
		DisableUICamera();
		GameObject screenObj = GameObject.Instantiate(Resources.Load("UIScreen/AwardScreen", typeof(GameObject))) as GameObject;
		AwardScreen screen = screenObj.GetComponent<AwardScreen>();
		screen.songId = songId;
		screen.isNew = isNew;
		// Assigning first replaces any delegate already on the prefab component. The += then
		// appends to it, so the caller's action runs before the camera is re-enabled; this also
		// works when dismissAction is null.
		screen.dismissAction = dismissAction;
		screen.dismissAction += EnableUICamera;
		return screen;
	}

	public EmptyGachaScreen CreateEmptyGachaScreen(Action dismissAction) {
		// A collection event id of 0 is passed as the default.
		return CreateEmptyGachaScreen(0, dismissAction);
	}

	public EmptyGachaScreen CreateEmptyGachaScreen(int collectionEventId, Action dismissAction) {
		DisableUICamera();
		GameObject screenObj = GameObject.Instantiate(Resources.Load("UIScreen/EmptyGachaScreen", typeof(GameObject))) as GameObject;
		EmptyGachaScreen screen = screenObj.GetComponent<EmptyGachaScreen>();
		screen.collectionEventId = collectionEventId;
		screen.dismissAction = dismissAction;
		screen.dismissAction += EnableUICamera;
		return screen;
	}

	public CollectionEventAwardScreen CreateCollectionEventAwardScreen(int eventId, int songId ,int itemId, int collectibleCount, bool isNew, Action dismissAction) {
		DisableUICamera();
		GameObject screenObj = GameObject.Instantiate(Resources.Load("UIScreen/CollectionEventAwardScreen", typeof(GameObject))) as GameObject;
		CollectionEventAwardScreen screen = screenObj.GetComponent<CollectionEventAwardScreen>();
		screen.eventId = eventId;
		screen.songId = songId;
		screen.itemId = itemId;
		screen.collectibleAmount = collectibleCount;
		screen.isNew = isNew;
		screen.dismissAction = dismissAction;
		screen.dismissAction += EnableUICamera;
		return screen;
	}

	public ArenaAwardScreen CreateArenaAwardScreen(int winCount, Action dismissAction) {
		DisableUICamera();
		GameObject screenObj = GameObject.Instantiate(Resources.Load("UIScreen/ArenaAwardScreen", typeof(GameObject))) as GameObject;
		ArenaAwardScreen screen = screenObj.GetComponent<ArenaAwardScreen>();
		screen.winCount = winCount;
		screen.dismissAction = dismissAction;
		screen.dismissAction += EnableUICamera;
		return screen;
	}

	public WebViewScreen CreateWebViewScreen(string title, MultiLanguageString url, Action dismissAction) {
		DisableUICamera();
		DisableUILayerCamera();
		GameObject screenObj = GameObject.Instantiate(Resources.Load("UIScreen/WebViewScreen", typeof(GameObject))) as GameObject;
		WebViewScreen screen = screenObj.GetComponent<WebViewScreen>();
		screen.title = title;
		screen.url = url;
		screen.dismissAction = dismissAction;
		screen.dismissAction += EnableUICamera;
		// Both cameras are restored after the caller's action, in the same order they were added.
		screen.dismissAction += EnableUILayerCamera;
		return screen;
	}

	public CalibratorScreen CreateCalibratorScreen(Calibrator.CalibratorCompletedListener onSuccess, Action onFail) {
		DisableUICamera();
		GameObject screenObj = GameObject.Instantiate(Resources.Load("UIScreen/CalibratorScreen", typeof(GameObject))) as GameObject;
		CalibratorScreen screen = screenObj.GetComponent<CalibratorScreen>();
		// onSuccess is replaced, while onFail and dismissAction are added with +=, so delegates
		// already on the prefab component are kept.
		screen.onSuccess = onSuccess;
		screen.onFail += onFail;
		screen.dismissAction += EnableUICamera;
		return screen;
	}

	public void DisableUICamera() {
		uiCamera.enabled = false;
	}

	public void EnableUICamera() {
		// UnloadUnusedAssets runs asynchronously on every dismissal, freeing assets that nothing
		// references any more.
		Resources.UnloadUnusedAssets();
		uiCamera.enabled = true;
	}

	public void DisableUILayerCamera() {
		uiLayerCamera.enabled = false;
	}

	public void EnableUILayerCamera() {
		uiLayerCamera.enabled = true;
	}

	public bool HasScreen() {
		// The camera flag stands in for a screen count, so if two screens are open the first
		// dismissal re-enables the camera and this returns false while the second is still
		// showing.
		return !uiCamera.enabled;
	}
}
