/*
 * Shows a web page in a UniWebView under a title bar with a close button, and runs a follow-up
 * menu action when the screen is dismissed. Start fills the localized URL with the player's
 * display id, loads the page, sizes the camera and places the button and title. Update sends
 * Escape and taps on the close button's collider to OnCloseButtonPressed, which runs dismissAction
 * at once and destroys the view 0.1 s later. Page messages add to or replace dismissAction and
 * then close the screen the same way.
 */
using UnityEngine;

public class WebViewScreen : MonoBehaviour
{
	public MultiLanguageString url;
	public string title = "";
	public Camera camera;
	public UniWebView webView;
	public Transform closeButtonTransform;
	public Collider2D closeButtonCollider;
	public Transform titleTransform;
	public TextMesh titleText;

	/// <summary>
	/// Reused buffer for OverlapPointNonAlloc, so a tap records at most three colliders without
	/// allocating.
	/// </summary>
	private Collider2D[] collidersForOverlap;
	/// <summary>
	/// Has only the "AwardScreen" layer bit set, so taps test colliders on that layer alone.
	/// </summary>
	private int closeButtonLayerMask;
	/// <summary>
	/// Runs when the screen closes, while the web view still exists.
	/// </summary>
	public System.Action dismissAction = null;
	
	void Start()
	{
		collidersForOverlap = new Collider2D[3];
		
		closeButtonLayerMask = 1 << LayerMask.NameToLayer("AwardScreen");
		// The localized URL is a format string whose {0} receives the player's display id.
		webView.url = string.Format(url.ToString(), GlobalVariables.player.displayId);
		webView.backButtonEnable = false;
		webView.Load();
		
		UniWebViewEdgeInsets edgeInsets = webView.insets;
		edgeInsets.left = 0;
		edgeInsets.right = 0;
		edgeInsets.bottom = 0;
		edgeInsets.top = UniWebViewHelper.screenWidth / 10;
		webView.SetTransparentBackground(true);
		
		int referenceWidth = 2048;
		int referenceHeight = 1536;
		float referenceRatio = referenceWidth * 1.0f / referenceHeight;
		float screenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
		float scaledHeight = referenceWidth / screenRatio;
		// At a 4:3 screen the ratio is 2048/1536, so the size stays 7.68; wider screens give a
		// smaller size.
		camera.orthographicSize = 7.68f * referenceRatio / screenRatio;	// fit web view to screen height
		
		Vector3 closeButtonPosition = closeButtonTransform.position;
		// At a 4:3 screen scaledHeight is 1536, giving x = 1536 × 1.333 / 100 / 2 − 1 = 9.24 and y
		// = 7.68 − 1 = 6.68, one unit in from the top-right corner.
		closeButtonPosition.x = scaledHeight * screenRatio / 100.0f / 2.0f - 1.0f;
		closeButtonPosition.y = scaledHeight / 100.0f / 2.0f - 1.0f;
		closeButtonTransform.localPosition = closeButtonPosition;
		
		// The title shares the button's height but is centered horizontally.
		Vector3 titlePosition = closeButtonPosition;
		titlePosition.x = 0;
		titleTransform.localPosition = titlePosition;
		titleText.text = title;
		
		webView.OnReceivedMessage += OnReceivedMessage;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnCloseButtonPressed();
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			// The tap is converted with Camera.main, not with the camera field.
			Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Physics2D.OverlapPointNonAlloc(touchPosition, collidersForOverlap, closeButtonLayerMask);
			for (int i = 0; i < collidersForOverlap.Length; i++)
			{
				if (collidersForOverlap[i] == closeButtonCollider)
				{
					OnCloseButtonPressed();
					break;
				}
			}
		}
	}
	
	private void OnCloseButtonPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		
		if (dismissAction != null)
		{
			dismissAction();
		}
		
		// Invoke finds the method by its name string, so renaming OnCloseButtonPressedDelayed
		// silently stops the teardown.
		Invoke("OnCloseButtonPressedDelayed", 0.1f);
	}
	
	private void OnCloseButtonPressedDelayed()
	{
		if (webView != null)
		{
			webView.Stop();
			webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			// Removes the web view component at once; Destroy then removes the whole object at the
			// end of the frame.
			DestroyImmediate(webView);
			webView = null;
		}

		Destroy(gameObject);
	}
	
	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		Debug.Log(message.rawMessage);
		// Each known path queues a follow-up and closes the screen; any other path is only logged.
		if (string.Equals(message.path, "UnityExternal.ReloadTrack"))
		{
			int songId;
			System.Int32.TryParse(message.args["id"], out songId);
			if (songId != -1)
			{
				dismissAction += delegate() { 
					if (MenuSceneUI.instance.panelManager != null) {
						MenuSceneUI.instance.panelManager.OpenDifficultyPanel(songId);
					}
				};
				OnCloseButtonPressed();
			}
		}
		else if (string.Equals(message.path, "UnityExternal.OpenCollectionEvent"))
		{
			int eventId;
			System.Int32.TryParse(message.args["id"], out eventId);
			if (eventId != -1)
			{
				dismissAction += delegate() {
					// The event id is checked when the screen closes, so an event that has ended
					// shows a dialog instead of the panel.
					if (GlobalVariables.playerCollectionEvent == null || eventId != GlobalVariables.playerCollectionEvent.eventId)
					{
						DialogCreator.instance.CreateOkDialog(Localization.Get("No_More_Collection_Events_Available"), null);
					}
					else if (MenuSceneUI.instance.panelManager != null) {
						MenuSceneUI.instance.panelManager.OpenCollectionEventPanel();
					}
				};
				OnCloseButtonPressed();
			}
		}
		else if (string.Equals(message.path, "UnityExternal.OpenFullscreenPage"))
		{
			string productName = message.args["productName"];
			if (productName != null)
			{
				// Plain assignment drops any handlers added earlier, so only the purchase check
				// runs on close.
				dismissAction = delegate() {
					if (BillingManager.instance.billingNotSupported)
					{
						DialogCreator.instance.CreateOkDialog(Localization.Get("Service_Not_Supported_Title"), null);
					}
					else
					{
						BillingManager.instance.InitiatePurchase(productName);
					}
				};
		
				OnCloseButtonPressed();
			}
		}
		// dismiss and open shop panel when clicking buy gems
		else if (string.Equals(message.path, "Buy_Gems_1.html"))
		{
			dismissAction += delegate() {
				if (BillingManager.instance.billingNotSupported)
				{
					DialogCreator.instance.CreateOkDialog(Localization.Get("Service_Not_Supported_Title"), null);
				}
				else if (MenuSceneUI.instance.panelManager != null) {
					MenuSceneUI.instance.panelManager.OpenShopPanel();
				}
			};
			OnCloseButtonPressed();
		}
		else if (string.Equals(message.path, "Event_Arena.html"))
		{
			dismissAction += delegate() {
				MenuSceneUISetManager uiSetManager = MenuSceneUI.instance.uiSetManager;
				MenuSceneModeUISet modeUISet = uiSetManager.modeUISet;
				MenuSceneCasualUISet casualUISet = uiSetManager.casualUISet;
				// The arena action goes to the mode UI set if it is active, otherwise to the
				// casual one.
				if (modeUISet != null && modeUISet.isActiveAndEnabled) {
					modeUISet.OnArenaButtonPressed();
				} else if (casualUISet != null && casualUISet.isActiveAndEnabled) {
					casualUISet.DismissForArena();
				}
			};
			OnCloseButtonPressed();
		}
	}
}
