/*
 * Plays a half-second cancel animation for the match panel on the same GameObject. Each frame it
 * advances a capped timer. It slides the card holders and searching view off to the sides, lifts
 * and fades the searching bar and speed view, and moves and fades the collection toggle. Each
 * track maps the shared timer into its own 0–1 progress window. At 0.5 seconds it notifies the
 * panel and disables itself, and enabling it again restarts from zero.
 */
using UnityEngine;

public class MenuSceneMatchPanelCancelAnimator : MonoBehaviour
{
    /// <summary>
    /// Seconds of animation played since enabling; every track's progress is derived from it.
    /// </summary>
    public float timeElapsed;

    private MenuSceneMatchPanel panel;

    private void OnEnable()
    {
        this.timeElapsed = 0f;
        // The panel must be on this GameObject, because Update dereferences it without a check.
        this.panel       = base.GetComponent<MenuSceneMatchPanel>();
    }

    private void Update()
    {
        // Capping the step at 0.03 stops one long frame from skipping most of the animation, so
        // the 0.5s run takes at least 17 frames.
        this.timeElapsed += Mathf.Min(0.03f, Time.deltaTime);

        Transform leftCardHolderTransform = this.panel.leftCardHolderTransform;
        float leftCardStart    = 0.1f;
        float leftCardEnd      = leftCardStart + 0.5f;
        // The window runs from 0.1 to 0.6s; at timeElapsed 0.35, progress is 0.25 / 0.5 = 0.5.
        float leftCardProgress = Mathf.Clamp01((this.timeElapsed - leftCardStart) / (leftCardEnd - leftCardStart));
        Vector3 localPosition = leftCardHolderTransform.localPosition;
        if (leftCardProgress < 1f)
        {
            // Lerping from the current x rather than a fixed start closes a growing fraction of
            // the remaining gap each frame, easing out toward -1280.
            localPosition.x = Mathf.Lerp(localPosition.x, -1280f, leftCardProgress);
        }
        leftCardHolderTransform.localPosition = localPosition;

        Transform rightCardHolderTransform = this.panel.rightCardHolderTransform;
        float rightCardStart    = 0.1f;
        float rightCardEnd      = rightCardStart + 0.5f;
        float rightCardProgress = Mathf.Clamp01((this.timeElapsed - rightCardStart) / (rightCardEnd - rightCardStart));
        Vector3 localPosition1 = rightCardHolderTransform.localPosition;
        if (rightCardProgress < 1f)
        {
            localPosition1.x = Mathf.Lerp(localPosition1.x, 1280f, rightCardProgress);
        }
        rightCardHolderTransform.localPosition = localPosition1;

        Transform rightCardSearchingViewTransform = this.panel.rightCardSearchingViewTransform;
        float searchingViewStart    = 0.1f;
        float searchingViewEnd      = searchingViewStart + 0.5f;
        float searchingViewProgress = Mathf.Clamp01((this.timeElapsed - searchingViewStart) / (searchingViewEnd - searchingViewStart));
        Vector3 localPosition2 = rightCardSearchingViewTransform.localPosition;
        if (searchingViewProgress < 1f)
        {
            localPosition2.x = Mathf.Lerp(localPosition2.x, 1280f, searchingViewProgress);
        }
        rightCardSearchingViewTransform.localPosition = localPosition2;

        Transform searchingBarTransform = this.panel.searchingBarTransform;
        float searchingBarStart    = 0f;
        float searchingBarEnd      = searchingBarStart + 0.25f;
        float searchingBarProgress = Mathf.Clamp01((this.timeElapsed - searchingBarStart) / (searchingBarEnd - searchingBarStart));
        Vector3 localPosition3 = searchingBarTransform.localPosition;
        localPosition3.y = Mathf.Lerp(localPosition3.y, 292f, searchingBarProgress);
        searchingBarTransform.localPosition = localPosition3;
        // This transform must carry an alpha changer, which copies this alpha onto its child
        // widgets in its own Update.
        MenuSceneMatchPanelChildrenAlphaChanger searchingBarAlphaChanger = searchingBarTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>();
        searchingBarAlphaChanger.alpha = Mathf.Lerp(searchingBarAlphaChanger.alpha, 0f, searchingBarProgress);

        Transform speedViewTransform = this.panel.speedViewTransform;
        float speedViewStart    = 0.1f;
        float speedViewEnd      = speedViewStart + 0.25f;
        float speedViewProgress = Mathf.Clamp01((this.timeElapsed - speedViewStart) / (speedViewEnd - speedViewStart));
        Vector3 localPosition4 = speedViewTransform.localPosition;
        localPosition4.y = Mathf.Lerp(localPosition4.y, 170f, speedViewProgress);
        speedViewTransform.localPosition = localPosition4;
        MenuSceneMatchPanelChildrenAlphaChanger speedViewAlphaChanger = speedViewTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>();
        speedViewAlphaChanger.alpha = Mathf.Lerp(speedViewAlphaChanger.alpha, 0f, speedViewProgress);

        Transform collectionToggleViewTransform = this.panel.collectionToggleViewTransform;
        float collectionToggleStart    = 0.15f;
        float collectionToggleEnd      = collectionToggleStart + 0.25f;
        float collectionToggleProgress = Mathf.Clamp01((this.timeElapsed - collectionToggleStart) / (collectionToggleEnd - collectionToggleStart));
        // This track lerps between fixed ends with square-root easing: at 0.25s, progress 0.4
        // gives y ≈ -342 + 300 × 0.632 ≈ -152.
        float collectionToggleY = Mathf.Lerp(-342f, -42f, Mathf.Sqrt(collectionToggleProgress));
        Vector3 localPosition5 = collectionToggleViewTransform.localPosition;
        localPosition5.y = collectionToggleY;
        collectionToggleViewTransform.localPosition = localPosition5;
        // The fade follows squared progress, so at progress 0.4 alpha is 0.84.
        collectionToggleViewTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>().alpha = 1f - collectionToggleProgress * collectionToggleProgress;

        // At 0.5s the card tracks are at progress 0.8.
        if (this.timeElapsed >= 0.5f)
        {
            this.panel.OnCancelAnimationCompleted();
            base.enabled = false;
        }
    }
}
