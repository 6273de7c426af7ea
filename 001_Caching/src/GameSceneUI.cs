/*
 * Runs the game scene's screen-level UI: Awake publishes the static instance, applies background
 * sprites from SceneParameters.Game and lays out the cameras and profile views for the screen
 * ratio, while button handlers toggle pause, auto mode and playback speed. Scene changes go
 * through the exit mask: a Request method puts a handler on its listener and activates the mask,
 * and that handler releases shared scene parameters, destroys the scene and loads the next level,
 * for the result scene only after the song's large name image has been read.
 */
using System;
using UnityEngine;

public class GameSceneUI : MonoBehaviour {
    public const int targetWidth = 2048;
    public const int targetHeight = 1152;
    public static GameSceneUI instance;
    public Camera worldCamera;
    public Camera uiCamera;
    public GameSceneMatchPanel matchPanel;
    public GameScenePausePanel pausePanel;
    public SpriteRenderer backgroundRenderer;
    public GameSceneBackground background;
    public GameSceneFrameRateDisplay frameRateDisplay;
    public GameSceneProfileView ownProfileView;
    public GameSceneProfileView foeProfileView;
    public GameSceneLeadingDisplay leadingDisplay;
    public SceneDestroyer sceneDestroyer;
    public ExitingMask exitMask;
    public UIButton autoButton;
    public UILabel autoLabel;
    public UIButton speedButton;
    public UILabel speedLabel;

    public float lastTimePauseButtonPressed;

    public bool adaptAspectRatioOnUpdate;

    public GameSceneUI() {
    }


    /// <summary>
    /// Sprites are copied only when the array exists and its first entry is non-null; the layout
    /// calls run either way, and the background adapts after its sprites are set.
    /// </summary>
    private void Awake() {
        instance = this;
        if (SceneParameters.Game.backgroundSprites != null && SceneParameters.Game.backgroundSprites[0] != null)
        {
            this.background.focusY = SceneParameters.Game.backgroundFocus;
            this.backgroundRenderer.sprite = SceneParameters.Game.backgroundSprites[0];
            this.background.secondRenderer.sprite = SceneParameters.Game.backgroundSprites[0];
            background.sprites = SceneParameters.Game.backgroundSprites;
        }
        AdaptAspectRatio();
        this.background.AdaptAspectRatio();
        this.frameRateDisplay.AdaptAspectRatio();
    }


    private void Start() {
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnPauseButtonPressed();
        }
        if (this.adaptAspectRatioOnUpdate)
        {
            this.AdaptAspectRatio();
        }
    }

    public void AdaptAspectRatio() {
        // With the 2048x1152 target the ratio is 16/9, about 1.778; for a bounded screen ratio of
        // 4/3 the UI size becomes 1.333 and the main camera size 11 * (1 + 0.333 / 2), about
        // 12.83, so narrower screens enlarge the main camera by half the ratio excess.
        float targetRatio = (float) targetWidth / targetHeight;
        float boundedScreenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
        this.uiCamera.orthographicSize = targetRatio / boundedScreenRatio;
        Camera.main.orthographicSize = 11f * (1f + (targetRatio / boundedScreenRatio - 1f) / 2f);
        this.worldCamera.transform.position = new Vector3(0f, 0f, -10f);
        // Each profile view is pinned to a top corner: y is the main camera's half-height and x is
        // plus or minus its half-width, size times ratio.
        Vector3 ownPosition = this.ownProfileView.transform.position;
        ownPosition.x = -Camera.main.orthographicSize * boundedScreenRatio;
        ownPosition.y = Camera.main.orthographicSize;
        this.ownProfileView.transform.position = ownPosition;
        Vector3 foePosition = this.foeProfileView.transform.position;
        foePosition.x = Camera.main.orthographicSize * boundedScreenRatio;
        foePosition.y = Camera.main.orthographicSize;
        this.foeProfileView.transform.position = foePosition;
        ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(new Camera[] { Camera.main, this.uiCamera });
    }

    public void OnPauseButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // Toggling happens only from Playing, so pressing again while paused leaves the state
        // unchanged; the panel is shown when the toggle left the game Paused.
        if (GameSceneGameManager.instance.gameState == GameState.Playing)
        {
            GameSceneGameManager.instance.TogglePause();
            this.pausePanel.gameObject.SetActive(GameSceneGameManager.instance.gameState == GameState.Paused);
        }
        // Recorded on every press, even when nothing toggles; real time since startup is
        // unaffected by time scale.
        this.lastTimePauseButtonPressed = Time.realtimeSinceStartup;
    }

    public void OnResumeButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        if (GameSceneGameManager.instance.gameState == GameState.Paused)
        {
            this.pausePanel.Dismiss();
        }
    }

    public void OnRetryButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        this.RequestSwitchToGameScene();
    }

    public void OnPausePanelDismissed() {
    }

    public void OnAutoButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        GameSceneNoteManager.instance.autoMode = !GameSceneNoteManager.instance.autoMode;
        // The label gets the literal key string for the new state.
        this.autoLabel.text = !GameSceneNoteManager.instance.autoMode ? "GameScene_Button_Auto_Off" : "GameScene_Button_Auto_On";
    }

    public void OnSpeedUpButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // Reduces to pitch % 2 + 1, so a pitch of 1 becomes 2 and 2 becomes 1; the label then
        // appends the number, for example GameScene_Button_Speed2.
        MusicManager.instance.source.pitch = (MusicManager.instance.source.pitch - 1f + 1f) % 2f + 1f;
        this.speedLabel.text = "GameScene_Button_Speed" + MusicManager.instance.source.pitch;
    }

    public void OnSkipWaitingButtonPressed() {

    }

    public void OnExtendWaitingButtonPressed() {

    }

    public void OnBackButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        ConfirmDialog confirmDialog = DialogCreator.instance.CreateConfirmDialog(Localization.Get("MatchPanel_Dialog_ResignConfirm"), new Action(GameScene.instance.AbandonPlay), null);
        confirmDialog.isSad = true;
    }

    public void RequestSwitchToGameScene() {
        if (GameSceneGameManager.instance.gameState == GameState.Playing)
        {
            GameSceneGameManager.instance.TogglePause();
        }
        // Unlike the other Request methods, which assign the listener, this one adds the handler
        // to any already registered.
        this.exitMask.listener += new Action(this.OnExitMaskForGameSceneReady);
        this.exitMask.gameObject.SetActive(true);
    }

    private void OnExitMaskForGameSceneReady() {
        Application.LoadLevel("GameScene");
    }

    public void RequestSwitchToMenuScene() {
        this.exitMask.listener = new Action(this.OnExitMaskForMenuSceneReady);
        this.exitMask.gameObject.SetActive(true);
    }

    private void OnExitMaskForMenuSceneReady() {
        if (PhotonNetwork.connected)
        {
            GameScenePhotonManager.instance.Disconnect();
        }
        // The static references are cleared before UnloadUnusedAssets so the unload can release
        // the sprites and the clip.
        SceneParameters.Game.backgroundSprites = null;
        if (SceneParameters.Game.audioClip != null)
        {
            UnityEngine.Object.Destroy(SceneParameters.Game.audioClip);
            SceneParameters.Game.audioClip = null;
        }
        this.sceneDestroyer.DestroyScene();
        Resources.UnloadUnusedAssets();
        // Invoke looks the method up by name, so renaming EnterMenuScene breaks the one-second
        // delayed load without a compile error.
        this.Invoke("EnterMenuScene", 1f);
    }

    private void EnterMenuScene() {
        Application.LoadLevel("MenuScene");
    }

    public void RequestSwitchToResultScene() {
        this.exitMask.listener = new Action(this.OnExitMaskForResultSceneReady);
        this.exitMask.gameObject.SetActive(true);
    }

    private void OnExitMaskForResultSceneReady() {
        if (PhotonNetwork.connected)
        {
            GameScenePhotonManager.instance.Disconnect();
        }
        // Uses the first background sprite if one was set; it is taken before the array is
        // cleared below.
        SceneParameters.Result.backgroundSprite = (SceneParameters.Game.backgroundSprites != null && SceneParameters.Game.backgroundSprites.Length > 0) ? SceneParameters.Game.backgroundSprites[0] : null;
        SceneParameters.Game.backgroundSprites = null;
        if (SceneParameters.Game.audioClip != null)
        {
            UnityEngine.Object.Destroy(SceneParameters.Game.audioClip);
            SceneParameters.Game.audioClip = null;
        }
        this.sceneDestroyer.DestroyScene();
        Resources.UnloadUnusedAssets();
        // The level loads only from the reader callback, after the large name image for the
        // current song has been read.
        LocalSpriteReader spriteReader = base.GetComponent<LocalSpriteReader>();
        spriteReader.listener = new LocalSpriteReader.Listener(this.OnLargeNameLoadedForResultScene);
        spriteReader.StartReading(GlobalVariables.GetSongMetaData(GlobalVariables.play.songId).LargeNameImageFilename);
    }

    private void OnLargeNameLoadedForResultScene(Sprite sprite) {
        SceneParameters.Result.largeNameSprite = sprite;
        // Also invoked by name, half a second after the sprite is stored.
        this.Invoke("EnterResultScene", 0.5f);
    }

    private void EnterResultScene() {
        Application.LoadLevel("ResultScene");
    }
}
