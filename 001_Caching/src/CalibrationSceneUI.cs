/*
 * Controls the calibration scene: it locks orientation, sizes both cameras to the screen ratio,
 * routes Escape/back presses and leaves the scene. A back press goes to an open dialog first.
 * Otherwise it dismisses the first active subpanel back to the menu panel, or, if no subpanel is
 * active, shows the exit mask. Once the mask reports ready, the scene is destroyed and the menu
 * scene loads one second later.
 */
using UnityEngine;

public class CalibrationSceneUI : MonoBehaviour
{
    public static CalibrationSceneUI instance;
    
    private int targetWidth = 960, targetHeight = 640;
    
    public Camera worldCamera;
    public Camera uiCamera;
    public SpriteRenderer backgroundRenderer;
    public ExitingMask exitMask;
    public SceneDestroyer sceneDestroyer;
    
    public GameObject menuPanelObject;
    public CalibrationScenePanelAnimator[] subpanelAnimators;

    void Awake()
    {
        // Static access point; the most recently awakened instance wins.
        instance = this;
		Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        AdaptAspectRatio();
    }

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleBackButton();
        }
        // In the macOS editor this repeats every frame so resizing the game view is tracked.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            AdaptAspectRatio();
        }
    }

    void AdaptAspectRatio()
    {
        float referenceWidth, screenRatio;
        // The reference ratio is 960/640 = 1.5. On a 16:9 screen (ratio ≈1.778), the UI camera
        // size becomes ≈0.844. The main camera moves half as far from 11: 11 × (1 + (0.844 − 1) /
        // 2) ≈ 10.14.
        referenceWidth = targetWidth * 1.0f / targetHeight;

        screenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
        uiCamera.orthographicSize = referenceWidth / screenRatio;

        Camera.main.orthographicSize = 11 * (1f + ((referenceWidth / screenRatio) - 1) / 2);

        ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(new Camera[]{Camera.main, uiCamera});
    }

    public void OnExitButtonPressed()
    {
        RequestSwitchToMenuScene();
    }

    public void RequestSwitchToMenuScene()
    {
        exitMask.listener += OnExitMaskForMenuSceneReady;
        exitMask.gameObject.SetActive(true);
    }

    void OnExitMaskForMenuSceneReady()
    {
        sceneDestroyer.DestroyScene();
        // Invoked by name after one second, giving the scene teardown time before the load. The
        // string must match EnterMenuScene.
        Invoke("EnterMenuScene", 1.0f);
    }

    void EnterMenuScene()
    {
        Application.LoadLevel("MenuScene");
    }

    void HandleBackButton()
    {
        // An open dialog consumes the back press before any panel sees it.
        if (DialogCreator.instance.HandleBackButton())
        {
            return;
        }

        OnBackButtonPressed();
    }

    public void OnBackButtonPressed()
    {
        SoundEffectPlayer.instance.PlayNegativeButtonSfx();

        foreach (CalibrationScenePanelAnimator animator in subpanelAnimators)
        {
            if (animator.isActiveAndEnabled)
            {
                // A subpanel that is already sliding out (target 0) swallows the press. Only the
                // first active subpanel is considered.
                if (animator.target != 1f)
                {
                    return;
                }

                animator.Dismiss(ActivateMenuPanel);

                return;
            }
        }

        // Reached only when no subpanel is active, so back from the menu panel leaves the scene.
        RequestSwitchToMenuScene();
    }

    void ActivateMenuPanel()
    {
        menuPanelObject.SetActive(true);
    }
}
