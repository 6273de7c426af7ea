/*
 * Lets the player tune three gameplay settings during a scene: the audio delay on MusicManager,
 * and the ring size and touch-area size on GameSceneRing. Each button handler changes the shared
 * singleton value in place and rewrites its label. For the ring and touch sizes it also asks the
 * ring to recompute its dimensions. The values are written to PlayerPrefs only when OK is pressed.
 */
using UnityEngine;

public class GameSceneCalibrationPanel : MonoBehaviour
{
    public UILabel delayLabel;
    public UILabel ringSizeLabel;
    public UILabel touchAreaLabel;

    void Start()
    {
        // Sizes are stored as fractions and shown as percentages, so 0.75 displays as 75. The
        // delay is shown in seconds with two decimals.
        touchAreaLabel.text = string.Format (Localization.Get("触摸区大小（适配触屏手机）： {0}"), GameSceneRing.instance.touchAreaSize * 100f);
        ringSizeLabel.text = string.Format (Localization.Get("圆环大小： {0}"), GameSceneRing.instance.ringSize * 100f);
        delayLabel.text = string.Format (Localization.Get("音频延时（校准耳机可用）： {0:F2}s"), MusicManager.instance.calibrationTime);
    }

    public void OnIncreaseDelayButtonPressed()
    {
        // The delay moves in 0.01 s steps with no clamp, unlike the two size settings.
        MusicManager.instance.calibrationTime += 0.01f;
        delayLabel.text = string.Format (Localization.Get("音频延时（校准耳机可用）： {0:F2}s"), MusicManager.instance.calibrationTime);
    }

    public void OnDecreaseDelayButtonPressed()
    {
        MusicManager.instance.calibrationTime -= 0.01f;
        delayLabel.text = string.Format (Localization.Get("音频延时（校准耳机可用）： {0:F2}s"), MusicManager.instance.calibrationTime);
    }

    public void OnIncreaseRingSizeButtonPressed()
    {
        // Ring size moves in 0.05 steps and is clamped to the range 0.5 to 1. For example, an
        // increase from 1.0 gives 1.05, which is cut back to 1.
        GameSceneRing.instance.ringSize += 0.05f;
        if (GameSceneRing.instance.ringSize > 1f)
        {
            GameSceneRing.instance.ringSize = 1f;
        }
        ringSizeLabel.text = string.Format (Localization.Get("圆环大小： {0}"), GameSceneRing.instance.ringSize * 100f);
        // UpdateDimensions runs after clamping, so the ring is rebuilt from the final, in-range
        // size.
        GameSceneRing.instance.UpdateDimensions();
    }

    public void OnDecreaseRingSizeButtonPressed()
    {
        GameSceneRing.instance.ringSize -= 0.05f;
        if (GameSceneRing.instance.ringSize < 0.5f)
        {
            GameSceneRing.instance.ringSize = 0.5f;
        }
        ringSizeLabel.text = string.Format (Localization.Get("圆环大小： {0}"), GameSceneRing.instance.ringSize * 100f);
        GameSceneRing.instance.UpdateDimensions();
    }

    public void OnIncreaseTouchAreaSizeButtonPressed()
    {
        GameSceneRing.instance.touchAreaSize += 0.05f;
        if (GameSceneRing.instance.touchAreaSize > 1f)
        {
            GameSceneRing.instance.touchAreaSize = 1f;
        }
        touchAreaLabel.text = string.Format (Localization.Get("触摸区大小（适配触屏手机）： {0}"), GameSceneRing.instance.touchAreaSize * 100f);
        GameSceneRing.instance.UpdateDimensions();
        // After the ring recomputes, each ring button redraws its touch area so the new size is
        // visible at once.
        GameSceneRingButton[] GameSceneRingButtons = GameSceneRing.instance.buttons;
        for (int i = 0; i < GameSceneRingButtons.Length; ++ i)
        {
            GameSceneRingButton GameSceneRingButton = GameSceneRingButtons[i];
            GameSceneRingButton.ShowTouchArea();
        }
    }

    public void OnDecreaseTouchAreaSizeButtonPressed()
    {
        GameSceneRing.instance.touchAreaSize -= 0.05f;
        if (GameSceneRing.instance.touchAreaSize < 0.5f)
        {
            GameSceneRing.instance.touchAreaSize = 0.5f;
        }
        touchAreaLabel.text = string.Format (Localization.Get("触摸区大小（适配触屏手机）： {0}"), GameSceneRing.instance.touchAreaSize * 100f);
        GameSceneRing.instance.UpdateDimensions();
        GameSceneRingButton[] GameSceneRingButtons = GameSceneRing.instance.buttons;
        for (int i = 0; i < GameSceneRingButtons.Length; ++ i)
        {
            GameSceneRingButton GameSceneRingButton = GameSceneRingButtons[i];
            GameSceneRingButton.ShowTouchArea();
        }
    }

    public void OnOKButtonPressed()
    {
        // These keys hold the persisted copies of the three settings. PlayerPrefs.Save writes them
        // out now rather than leaving that to Unity's own timing.
        PlayerPrefs.SetFloat("CalibrationTime", MusicManager.instance.calibrationTime);
        PlayerPrefs.SetFloat("Settings/OutputRingSize", GameSceneRing.instance.ringSize);
        PlayerPrefs.SetFloat("Settings/TouchAreaSize", GameSceneRing.instance.touchAreaSize);
        PlayerPrefs.Save();
    }
}
