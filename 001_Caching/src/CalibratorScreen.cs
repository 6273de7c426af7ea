/*
 * Fits the camera to the screen and shows localized text. It subscribes to a Calibrator to show
 * the countdown and the press count, and it stores the calibration outcome. Once the dismiss
 * animation completes, it forwards that result to onSuccess or onFail, runs dismissAction, clears
 * all three callbacks and destroys its GameObject.
 */
using UnityEngine;

public class CalibratorScreen : MonoBehaviour
{
    public Camera camera;
    public Calibrator calibrator;
    public Transform topAnchorTransform;
    public Transform bottomAnchorTransform;
    public TextMesh instructionLabel;
    public TextMesh demoLabel;
    public TextMesh statusLabel;

    bool success;
    float delay;

    public SpriteRenderer mascotRenderer;
    public Sprite mascot2;

    public Calibrator.CalibratorCompletedListener onSuccess;
    public System.Action onFail;
    public System.Action dismissAction;

    void OnEnable()
    {
        const int referenceHeight = 2048;
        const float safeArea = 200f;
        float screenAspect = Screen.width * 1.0f / Screen.height;
        // Orthographic size follows the aspect ratio: at 1920x1080, 2048 / 1.78 gives 1152, and
        // dividing by 200 gives 5.76 world units.
        camera.orthographicSize = (referenceHeight / screenAspect) / safeArea;

        instructionLabel.text = Localization.Get("Calibration_Instructions");
        // Anchors sit 0.02 units beyond the top and bottom edges of the view.
        topAnchorTransform.localPosition = new Vector3(0f, camera.orthographicSize + 0.02f, 0f);
        bottomAnchorTransform.localPosition = new Vector3(0f, -(camera.orthographicSize + 0.02f), 0f);
        demoLabel.text = Localization.Get("Calibration_Demo");
    }

    private void OnReady()
    {
        calibrator.onFail += new System.Action(OnCalibrationFailed);
        calibrator.StartCalibration(new Calibrator.CalibratorCompletedListener(OnCalibrationCompleted));
        calibrator.onDuringRealCountdown += new Calibrator.CountdownListener(OnDuringRealCountdown);
        calibrator.onDuringReal += new System.Action(OnDuringReal);
    }

    private void OnCalibrationCompleted(float delay)
    {
        // The outcome is only stored here and reaches onSuccess when
        // OnDismissAnimationCompletedDelayed runs; the delay already arrives negated from the
        // Calibrator.
        GetComponent<Animator>().SetBool("isTransparent", false);
        statusLabel.gameObject.SetActive(false);
        success = true;
        this.delay = delay;
    }

    private void OnCalibrationFailed()
    {
        GetComponent<Animator>().SetBool("isTransparent", false);
        statusLabel.gameObject.SetActive(false);
        success = false;
        delay = 0f;
    }

    public void OnDuringRealCountdown(float countdown)
    {
        // The countdown is rounded up, so 2.8 seconds left shows as 3.
        statusLabel.text = string.Format(Localization.Get("Calibration_Countdown"), Mathf.CeilToInt(countdown));
        mascotRenderer.sprite = mascot2;
    }

    public void OnDuringReal()
    {
        statusLabel.text = string.Format(Localization.Get("Calibration_Pressing"), calibrator.pressTime.Count);
    }

    private void OnDismissAnimationCompletedDelayed()
    {
        if (success)
        {
            if (onSuccess != null) onSuccess(delay);
        }
        else
        {
            if (onFail != null) onFail();
        }

        if (dismissAction != null) dismissAction();
        // Callbacks are cleared after use so a stored result is delivered at most once before the
        // object is destroyed.
        onSuccess = null;
        onFail = null;
        dismissAction = null;
        Destroy(base.gameObject);
    }
}
