/*
 * Slides the casual UI in and out by moving one progress value, current, toward target (1 shown, 0
 * hidden). Each moved element maps current to its x position differently. OnEnable sets target to
 * 1 so the UI slides in. Dismiss sets it to 0 and later calls
 * MenuSceneCasualUISet.OnDismissAnimationCompleted once, when progress reaches 0.
 */
using UnityEngine;

public class MenuSceneCasualUISetAnimator : MonoBehaviour
{
    public const float scrollViewHolderHiddenX = 768f;

    public const float scrollViewHolderShownX = -768f;

    public const float drawSongButtonHiddenX = 300f;

    public const float drawSongButtonShownX = 0f;

    public const float joinRandomButtonHiddenX = -375f;

    public const float joinRandomButtonShownX = 0f;

    public Transform scrollViewHolderTransform;

    private Vector3 scrollViewHolderPosition;

    public Transform drawSongButtonTransform;

    private Vector3 drawSongButtonPosition;

    public UIButton joinRandomButton;

    public Transform joinRandomButtonTransform;

    public UI2DSprite joinRandomButtonRenderer;

    public Vector3 joinRandomButtonPosition;

    public MenuSceneAdChestButtonHolder adChestButtonHolder;

    public float target;

    public float current;

    public bool needDismissCallback;

    private void OnEnable()
    {
        scrollViewHolderPosition = scrollViewHolderTransform.localPosition;
        drawSongButtonPosition = drawSongButtonTransform.localPosition;
        joinRandomButtonPosition = joinRandomButtonTransform.localPosition;
        // current is not reset here, so the slide-in starts from wherever the last animation
        // stopped.
        target = 1f;
    }

    private void Update()
    {
        if (current == target)
        {
            return;
        }
        // The speed is 2 per second, with the frame time capped at 0.02222 s. A full 0 to 1 move
        // therefore takes at least half a second, and longer on slow frames.
        current = Mathf.MoveTowards(current, target, 2f * Mathf.Min(0.02222f, Time.deltaTime));
        // The elastic curve peaks at 1.04 near current 0.888, so the list overshoots to about -829
        // before settling near -768 at current 1.
        scrollViewHolderPosition.x = 768f + -1536f * elasticCurve(current);
        scrollViewHolderTransform.localPosition = scrollViewHolderPosition;
        drawSongButtonPosition.x = 300f + -300f * current;
        drawSongButtonTransform.localPosition = drawSongButtonPosition;
        // Multiplying by 1.5 and capping at 1 brings this button fully in by current 2/3.
        joinRandomButtonPosition.x = -375f + 375f * Mathf.Min(1f, current * 1.5f);
        joinRandomButtonTransform.localPosition = joinRandomButtonPosition;
        if (target == 0f && current <= 0f && needDismissCallback)
        {
            GetComponent<MenuSceneCasualUISet>().OnDismissAnimationCompleted();
            needDismissCallback = false;
        }
        // Update returns early once current equals target, so this ready callback fires only on
        // the frame the slide-in finishes.
        if (target == 1f && current == 1f)
        {
            MenuSceneUI.instance.OnCasualUISetReady();
            adChestButtonHolder.forceHide = false;
        }
    }

    public void Dismiss()
    {
        adChestButtonHolder.forceHide = true;
        needDismissCallback = true;
        target = 0f;
    }

    private static float elasticCurve(float x)
    {
        return (1f - Mathf.Cos(x * 1.1256659f * 3.1415927f)) / 2f * 1.04f;
    }
}
