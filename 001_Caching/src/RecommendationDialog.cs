/*
 * Shared show and dismiss flow for recommendation dialogs. Subclasses call Show after filling
 * their labels: the background expands, then the content is activated. Dismissing plays the
 * content exit animation and then collapses the background. It then passes GetRecommendation to
 * the recorded listener and destroys the object.
 */
using UnityEngine;

public abstract class RecommendationDialog : MonoBehaviour
{
    public delegate void RecommendationListener(Recommendation recommendation);

    public DialogContentAnimator contentAnimator;
    public DialogBackground background;
    public RecommendationListener positiveListener;
    public RecommendationListener negativeListener;

    /// <summary>
    /// Set by the first press that supplies a non-null listener; later presses keep it, so that
    /// choice decides which listener fires.
    /// </summary>
    private RecommendationListener dismissListener;

    public abstract Recommendation GetRecommendation();

    protected void Show()
    {
        background.Expand(OnBackgroundReady);
    }

    public void OnBackgroundReady()
    {
        contentAnimator.gameObject.SetActive(true);
    }

    public void OnPositiveButtonPressed()
    {
        if(dismissListener == null)
        {
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
            dismissListener = positiveListener;
            Dismiss();
        }
        else
        {
            Dismiss();
        }
    }

    public void OnNegativeButtonPressed()
    {
        if(dismissListener == null)
        {
            SoundEffectPlayer.instance.PlayNegativeButtonSfx();
            dismissListener = negativeListener;
            Dismiss();
        }
        else
        {
            Dismiss();
        }
    }

    public void Dismiss()
    {
        contentAnimator.Dismiss(OnContentDismissed);
    }

    void OnContentDismissed()
    {
        background.Collapse(OnBackgroundCollapsed);
    }

    void OnBackgroundCollapsed()
    {
        if(dismissListener != null)
            dismissListener(GetRecommendation());
        Destroy(gameObject);

        // Cleared after the call; Destroy is deferred to the end of the frame, so this line still
        // runs.
        dismissListener = null;
    }

    public void DoNothing()
    {
    }
}
