/*
 * Runs the menu scene's top-level UI. On start it shows the collection-event badge and icon, fills
 * the news marquee, hooks player updates, and starts a quarter-second loop that turns button
 * colliders on or off depending on whether any panel is open. Most button handlers first ask
 * panelManager whether a panel is open and then open their own panel through it. The back button
 * moves the scene from Casual or Arena back to Mode, disabling itself until the dismissed UI set
 * calls back. AdaptAspectRatio fits cameras, the scroll clip region and a button holder to the
 * screen ratio. Other scripts reach it through the static instance set in Awake.
 */
using System.Collections;
using UnityEngine;


public class MenuSceneUI : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other scripts can use it from their Start; the most recently awakened
	/// component overwrites it.
	/// </summary>
	public static MenuSceneUI instance;


    public Camera uiCamera;

    public Transform topPanelTransform;

    public MenuSceneUISetManager uiSetManager;
    public MenuScenePanelManager panelManager;

    public MenuSceneModeUISet modeUISet;
    public MenuSceneCasualUISet casualUISet;
    public MenuSceneArenaAwardPanel arenaAwardPanel;

    public MenuSceneBottomPanel bottomPanel;

    public MarqueeBar newsBar;

    public GameObject nameCardObject;
    public UIPanel scrollPanel;
    public UILabel newCollectionEventLabel, newMissionLabel;
    public StaminaDisplay staminaDisplay;
    public UILabel rankingLabel;

    public UIButton cardButton, backButton, collectionEventButton, missionButton, shopButton, settingsButton, newsButton;

    public MenuSceneNotificationManager notificationManager;

    
    /// <summary>
    /// Reference layout size that AdaptAspectRatio compares the real screen against.
    /// </summary>
    int targetWidth = 768, targetHeight = 1322, minHeight = 1096;
    /// <summary>
    /// When true, Update re-runs AdaptAspectRatio every frame; otherwise it runs only in OnEnable.
    /// </summary>
    public bool adaptAspectRatioOnUpdate;

    public bool bottomLevelUIEnabled = false;


    void Awake() {
        instance = this;
    }


    // Use this for initialization
    void Start () {
        if (GlobalVariables.playerCollectionEvent != null) {
            // The player's event id must be a key in collectionEvents, or the dictionary indexer
            // throws.
            CollectionEvent ce = GlobalVariables.collectionEvents[GlobalVariables.playerCollectionEvent.eventId];
            // The read flag is stored per event id and set to 1 by OnCollectionEventButtonPressed,
            // so the "new" label shows until the button is first pressed.
            bool read = PlayerPrefs.GetInt("CollectionEventRead" + ce.id, 0) != 0;
            this.newCollectionEventLabel.gameObject.SetActive(! read);
            // The button is activated only inside the callback, once its sprite has been assigned.
            CollectibleIconCache.RequestItemIcon(GlobalVariables.playerCollectionEvent.eventId, (s) => {
                this.collectionEventButton.GetComponent<UI2DSprite>().sprite2D = s;
                this.collectionEventButton.gameObject.SetActive(true);
            });
        }

        this.newsBar.content = GlobalVariables.news.announcement.ToString();
        this.newsBar.Reset();

        // Refresh once now if player data is already loaded, then subscribe so later billing
        // updates refresh the UI too.
        if (GlobalVariables.player != null) {
            this.OnPlayerUpdate();
        }
        BillingManager.instance.onPlayerUpdated += this.OnPlayerUpdate;

        staminaDisplay.SetValue(GlobalVariables.player);

        StartCoroutine(this.UpdatePerQuarterSecond());
    }


    void OnEnable() {
        this.AdaptAspectRatio();
    }


    /// <summary>
    /// Polls panel state four times a second rather than every frame; Unity stops the coroutine
    /// when this object is deactivated or destroyed.
    /// </summary>
    private IEnumerator UpdatePerQuarterSecond()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);

            // While any panel is open, the buttons behind it stop receiving clicks by losing their
            // colliders.
            if (IsAnyPanelActive())
            {
                shopButton.GetComponent<Collider>().enabled = false;
                missionButton.GetComponent<Collider>().enabled = false;
                settingsButton.GetComponent<Collider>().enabled = false;
                newsButton.GetComponent<Collider>().enabled = false;
                nameCardObject.GetComponent<Collider>().enabled = false;

                this.casualUISet.SetInteractable(false);

                if (uiSetManager.IsArenaUISetAvailable())
                {
                    uiSetManager.arenaUISet.SetInteractable(false);
                }

            }
            else
            {
                shopButton.GetComponent<Collider>().enabled = true;
                missionButton.GetComponent<Collider>().enabled = true;
                settingsButton.GetComponent<Collider>().enabled = true;
                newsButton.GetComponent<Collider>().enabled = true;


                if (this.casualUISet != null) {

                    // The mode set accepts input only while the casual set is not active, so the
                    // two sets never take input at the same time.
                    if (this.casualUISet.isActiveAndEnabled) {
                        this.modeUISet.SetInteractable(false);
                    } else {
                        this.modeUISet.SetInteractable(true);
                    }

                    this.casualUISet.SetInteractable(true);
                    // The name card collider is re-enabled only inside this null check.
                    nameCardObject.GetComponent<Collider>().enabled = true;
                }
                if (uiSetManager.IsArenaUISetAvailable())
                {
                    uiSetManager.arenaUISet.SetInteractable(true);
                }

            }
        }
    }


    public bool IsAnyPanelActive() {
        return this.panelManager.IsAnyPanelActive();
    }


    /// <summary>
    /// Pushes fresh player data to dependent widgets. For example, 3 unread missions shows the
    /// label "3", while 0 hides it.
    /// </summary>
    public void OnPlayerUpdate() {

        this.bottomPanel.OnPlayerUpdate();

        int unreadMissionCount = GlobalVariables.GetUnreadMissionCount();
        if (unreadMissionCount > 0) {
            this.newMissionLabel.text = "" + unreadMissionCount;
            this.newMissionLabel.gameObject.SetActive(true);
        } else {
            this.newMissionLabel.gameObject.SetActive(false);
        }

        // The casual set is refreshed only while it is active in the hierarchy.
        if (this.casualUISet.gameObject.activeInHierarchy) {
            this.casualUISet.OnPlayerUpdate();
        }

        this.panelManager.OnPlayerUpdate();
        this.notificationManager.OnPlayerUpdate();
    }


	public void OnLanguageChanged() {
        // Re-reads the announcement and restarts the marquee so the new text takes effect.
        this.newsBar.content = GlobalVariables.news.announcement.ToString();
        this.newsBar.Reset();
        
        if (uiSetManager.IsArenaUISetAvailable()) {
            uiSetManager.arenaUISet.OnLanguageChanged();
        }
    }


    void Update() {
        // Unity reports the Android back key as Escape, so both share this path.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            this.HandleBackButton();
        }

        if (adaptAspectRatioOnUpdate) {
            this.AdaptAspectRatio();
        }
    }


    /// <summary>
    /// Priority order: an open special screen swallows the press, then a dialog may consume it, and
    /// only then do panels and scene state handle it.
    /// </summary>
    void HandleBackButton() {
        if (SpecialScreenCreator.instance.HasScreen()) {
            return;
        }

        if (DialogCreator.instance.HandleBackButton()) {
            return;
        }

        this.OnBackButtonPressed();
    }


    public void OnBackButtonPressed() {
        // Closing an open panel takes precedence over any state change.
        if (this.panelManager.HandleBackButton()) {
            return;
        }

        SoundEffectPlayer.instance.PlayNegativeButtonSfx();

        // The negative sound still plays when the back button is disabled; only the state change
        // is skipped.
        if (!this.backButton.isEnabled) {
            return;
        }

        if (MenuScene.instance.state == MenuScene.State.Mode) {
            // Confirming calls Application.Quit; the cancel action is null.
            ConfirmDialog dialog = DialogCreator.instance.CreateConfirmDialog(Localization.Get("are_you_sure_quit"), new System.Action(Application.Quit), null);
            dialog.isSad = true;
        } else if (MenuScene.instance.state == MenuScene.State.Casual) {
            // Disabling the back button before dismissing means repeated presses are ignored until
            // OnCasualUISetDismissed or OnArenaUISetDismissed re-enables it.
            this.backButton.isEnabled = false;
            MenuScene.instance.state = MenuScene.State.Mode;
            this.casualUISet.Dismiss();
        } else if (MenuScene.instance.state == MenuScene.State.Arena) {
            this.backButton.isEnabled = false;
            MenuSceneMusicPlayer.instance.Stop();
            MenuScene.instance.state = MenuScene.State.Mode;
            this.uiSetManager.arenaUISet.Dismiss();
        }
    }


    public void OnCasualUISetReady() {
        this.backButton.isEnabled = true;
    }

    public void OnCasualUISetDismissed() {
        this.backButton.isEnabled = true;
        this.modeUISet.gameObject.SetActive(true);
    }

    /// <summary>
    /// After the casual set leaves, this re-shows the mode set and forwards straight to its arena
    /// handler, chaining into the arena flow.
    /// </summary>
    public void OnCasualUISetDismissedForArena() {
        this.backButton.isEnabled = true;
        this.uiSetManager.modeUISet.gameObject.SetActive(true);
        this.uiSetManager.modeUISet.OnArenaButtonPressed();
    }


    public void OnArenaUISetReady() {
        this.backButton.isEnabled = true;
    }

    public void OnArenaUISetDismissed() {
        this.backButton.isEnabled = true;
        this.modeUISet.gameObject.SetActive(true);
        this.uiSetManager.OnArenaUISetDismissed();
    }



    public void OnNameCardPressed() {
        if (this.IsAnyPanelActive()) {
            return;
        }

        UICard card = this.nameCardObject.GetComponent<UICard>();
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        this.panelManager.OpenCardEditPanel();
    }


	public void OnCollectionEventButtonPressed() {
        if (MenuSceneUI.instance.panelManager.IsAnyPanelActive()) {
            return;
        }

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();

        MenuSceneUI.instance.panelManager.OpenCollectionEventPanel();

        if (GlobalVariables.playerCollectionEvent != null) {
            CollectionEvent ce = GlobalVariables.collectionEvents[GlobalVariables.playerCollectionEvent.eventId];

            // Marks this event as read for future launches; Save writes PlayerPrefs to storage
            // immediately instead of waiting for a normal quit.
            PlayerPrefs.SetInt("CollectionEventRead" + ce.id, 1);

            PlayerPrefs.Save();

            this.newCollectionEventLabel.gameObject.SetActive(false);
        }
    }


    public void OnShopButtonPressed() {
        if (IsAnyPanelActive()) {
            return;
        }

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();

        // When billing is flagged as unsupported, an OK dialog is shown instead of the shop.
        if (BillingManager.instance.billingNotSupported) {
            DialogCreator.instance.CreateOkDialog(Localization.Get("only_available_iphone_android"));
        } else {
            panelManager.OpenShopPanel();
        }

    }


    public void OnSettingsButtonPressed() {
        if (IsAnyPanelActive()) {
            return;
        }

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        panelManager.OpenSettingsPanel();
    }


    public void OnMissionButtonPressed() {
        if (IsAnyPanelActive()) {
            return;
        }

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        panelManager.OpenMissionPanel();
    }


    public void OnMoreSongButtonPressed() {
        if (IsAnyPanelActive()) {
            return;
        }

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        panelManager.OpenGachaPanel();
    }
	
	
	public void OnNewsButtonPressed() {
        if (panelManager.IsAnyPanelActive()) {
            return;
        }

        NewsConfig news = GlobalVariables.news;

        // A popup opens only when hasPopup is set and the URL is non-blank after trimming;
        // otherwise the negative sound is the only feedback.
        if (news.hasPopup && news.popupUrl.ToString().Trim() != string.Empty) {
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
            
			SpecialScreenCreator.instance.CreateWebViewScreen(Localization.Get("notice"), GlobalVariables.news.popupUrl, null);
        } else {
            SoundEffectPlayer.instance.PlayNegativeButtonSfx();
        }
    }


    public void OnRankingPressed() {
        // Opens the ranking page in a web view screen without checking for open panels.
        SpecialScreenCreator.instance.CreateWebViewScreen(Localization.Get("ranking"), GlobalVariables.config.rankingPageUrl, null);
    }


    /// <summary>
    /// Opens the gacha panel like OnMoreSongButtonPressed but without a button sound.
    /// </summary>
    public void ShowDrawSongPanel() {
        if (this.IsAnyPanelActive()) {
            return;
        }

        this.panelManager.OpenGachaPanel();
    }


    private void AdaptAspectRatio() {
        // Worked example: targetRatio = 768/1322 ≈ 0.581. For a screen ratio of 0.5, h = 768/0.5 =
        // 1536, the UI camera size is 0.581/0.5 ≈ 1.162, and the camera offset is (1322 − 1536)/2
        // = −107. At ratio 0.581, h = 1322, the size is 1 and the offset is 0.
        float targetRatio = targetWidth * 1f / targetHeight;
        float ratio = ScreenSizeHelper.GetBoundedScreenRatio();

        // h is the layout height at the reference width, so ratio is treated as width over height.
        float h = targetWidth / ratio;

        this.uiCamera.orthographicSize = targetRatio / ratio;

        float cameraOffsetY = (targetHeight - h) / 2f;
        this.uiCamera.gameObject.transform.localPosition = new Vector3(0f, cameraOffsetY, -10f);

        this.bottomPanel.AdaptAspectRatio(h);

        Vector4 clipRegion = this.scrollPanel.baseClipRegion;
        // Clip height is h minus 84; with ratio 0.5 that gives w = 1452 and y = −726. Setting y to
        // −w/2 keeps the region's top edge at the panel origin.
        clipRegion.w = h - 84f;
        clipRegion.y = -clipRegion.w / 2f;
        this.scrollPanel.baseClipRegion = clipRegion;

        float buttonOffsetY = (targetHeight - h) / 2f;
        // Anchors the draw-song holder to the bottom edge plus the camera shift; with h = 1536
        // that gives y = −768 − 107 = −875.
        this.casualUISet.drawSongButtonHolderTransform.localPosition = new Vector3(768f, -h / 2f + buttonOffsetY, 0f);

        // The main camera scales by the same factor as the UI camera, from a base size of 7.68.
        Camera.main.orthographicSize = 7.68f * targetRatio / ratio;


        // Runs after both cameras' sizes are set, so the helper sees final values.
        ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(new Camera[] { Camera.main, this.uiCamera });
    }


    /// <summary>
    /// Disables these buttons while matching is true and re-enables them when it turns false.
    /// </summary>
    public void OnArenaMatchingStateChange(bool matching) {
        this.cardButton.isEnabled = !matching;
        this.backButton.isEnabled = !matching;
        this.missionButton.isEnabled = !matching;
        this.shopButton.isEnabled = !matching;
        this.settingsButton.isEnabled = !matching;
    }
    
}
