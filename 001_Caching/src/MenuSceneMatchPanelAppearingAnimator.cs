/*
 * Slides the match panel's parts into place over about one second each time this component is
 * enabled, then hands off to the panel and turns itself off. OnEnable restarts the clock and, when
 * a global player exists, puts that player on the left card and flags the card to refresh. Each
 * frame, Update derives a separate 0 to 1 progress for each element from its own start offset and
 * duration. The two cards ease in sideways from 0 to 0.5 s. The searching bar, speed view and
 * collection toggle rise and fade in, starting at 0.25, 0.35 and 0.45 s.
 */
using UnityEngine;

public class MenuSceneMatchPanelAppearingAnimator : MonoBehaviour
{
    public MenuSceneMatchPanel panel;
    public float timeElapsed;

    private void OnEnable() {
        timeElapsed = 0;
        // The panel must sit on the same GameObject, and it is looked up again on every enable.
        panel = GetComponent<MenuSceneMatchPanel>();
        if (GlobalVariables.player != null) {
            panel.leftCard.player = GlobalVariables.player;
            panel.leftCard.needUpdate = true;
        }
    }

    private void Update()
    {
        // timeElapsed is the one clock every track reads, so zeroing it in OnEnable replays the
        // whole sequence.
        timeElapsed += Time.deltaTime;

        float lcStart = 0f, lcEnd = lcStart + 0.5f;
        // Quadratic ease-in over 0 to 0.5 s: at 0.25 s progress is 0.5, so x is
        // -1280 + 530 * 0.25 = -1147.5.
        float progress = Mathf.Clamp01((timeElapsed - lcStart) / (lcEnd - lcStart));
        float lcH = Mathf.Lerp(-1280, -750f, progress * progress);
        Vector3 bl = panel.leftCardHolderTransform.localPosition;
        bl.x = lcH;
        panel.leftCardHolderTransform.localPosition = bl;

        // This mirrors the left card with the same timing, moving from 1280 toward 750.
        float saHStart = 0f, saHEnd = saHStart + 0.5f;
        progress = Mathf.Clamp01((timeElapsed - saHStart) / (saHEnd - saHStart));
        float saH = Mathf.Lerp(1280, 750f, progress * progress);
        Vector3 sa = panel.rightCardSearchingViewTransform.localPosition;
        sa.x = saH;
        panel.rightCardSearchingViewTransform.localPosition = sa;

        // Starts 0.25 s in; Sqrt eases out the slide while progress * progress fades the alpha in
        // late, giving 0.25 alpha at the halfway point.
        float srVStart = 0.25f, srVEnd = srVStart + 0.25f;
        progress = Mathf.Clamp01((timeElapsed - srVStart) / (srVEnd - srVStart));
        float srV = Mathf.Lerp(-308, -8, Mathf.Sqrt(progress));
        Vector3 sr = panel.searchingBarTransform.localPosition;
        sr.y = srV;
        panel.searchingBarTransform.localPosition = sr;
        panel.searchingBarTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>().alpha = progress * progress;

        // Runs from 0.35 to 0.6 s: at 0.4125 s progress is 0.25, its square root is 0.5, so y is
        // -278 and alpha is 0.0625.
        float svVStart = 0.35f, svVEnd = svVStart + 0.25f;
        progress = Mathf.Clamp01((timeElapsed - svVStart) / (svVEnd - svVStart));
        float svV = Mathf.Lerp(-428, -128, Mathf.Sqrt(progress));
        Vector3 sv = panel.speedViewTransform.localPosition;
        sv.y = svV;
        panel.speedViewTransform.localPosition = sv;
        panel.speedViewTransform.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>().alpha = progress * progress;

        Transform collectionToggle = panel.collectionToggleViewTransform;
        // This last track ends at 0.7 s.
        float bVStart = 0.45f, bVEnd = bVStart + 0.25f;
        progress = Mathf.Clamp01((timeElapsed - bVStart) / (bVEnd - bVStart));
        float bAV = Mathf.Lerp(-500, -342, Mathf.Sqrt(progress));
        Vector3 bV = collectionToggle.localPosition;
        bV.y = bAV;
        collectionToggle.localPosition = bV;
        collectionToggle.GetComponent<MenuSceneMatchPanelChildrenAlphaChanger>().alpha = progress * progress;

        // Every element is at rest well before 1 s, and disabling stops Update, so the completion
        // call happens once per enable.
        if (timeElapsed >= 1){

            panel.OnAppearAnimationCompleted();

            this.enabled = false;
        }
    }
}
