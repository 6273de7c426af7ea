/*
 * Slides the ad chest button in from the left and fades it in while the ad manager reports an ad
 * ready and forceHide is off, and reverses this otherwise.
 */
using UnityEngine;

public class MenuSceneAdChestButtonHolder : MonoBehaviour
{
    public const float buttonHiddenX = -550f;
    public const float buttonShownX = 0.0f;
    public MenuSceneAdChestManager adChestManager;
    public UIButton button;
    public Transform buttonTransform;
    public UI2DSprite buttonRenderer;
    private Vector3 buttonPosition;
    /// <summary>
    /// 0 means hidden and 1 means shown. current moves toward target at 2 units per second, so a
    /// full slide takes 0.5 s.
    /// </summary>
    public float target;
    public float current;
    public bool forceHide;
    public bool needDismissCallback;

    private void OnEnable()
    {
        // Caches the position so that y and z stay as they were at enable time, and only x is
        // animated.
        buttonPosition = buttonTransform.localPosition;
        // Starts hidden on every enable.
        forceHide = true;
    }

    private void Update()
    {
        target = !adChestManager.adReady || forceHide ? 0.0f : 1f;
        if(current == target)
        {
            return;
        }
        current = Mathf.MoveTowards(current, target, 2f * Time.deltaTime);
        // current 0 gives x = -550 and current 1 gives x = 0. At 0.5, x = -275.
        buttonPosition.x = buttonHiddenX + 550f * current;
        buttonTransform.localPosition = buttonPosition;
        // Alpha rises from 0 at current 0.75 to 1 at current 1. At 0.875 it is 0.5.
        buttonRenderer.alpha = (current - 0.75f) * 4f;
        // The button only takes clicks once it is fully shown.
        button.enabled = current == 1f;
    }

    private static float elasticCurve(float x)
    {
        return (-Mathf.Cos(x * 1.1256659f * 3.14159274f) + 1.0f) / 2f * 1.04f;
    }
}
