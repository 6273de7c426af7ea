/*
 * Dismisses the pause panel through its animator. When the dismiss animation ends, GameSceneUI is
 * told at once. After 0.1 seconds the panel deactivates, sets Show back to true and activates the
 * countdown effect.
 */
using UnityEngine;

public class GameScenePausePanel : MonoBehaviour
{
    public Animator animator;
    public GameSceneCountdownEffect countdownEffect;

    public void Start()
    {
    }

    public void Dismiss()
    {
        animator.SetBool("Show", false);
    }

    // Animation events

    void OnDismissAnimationCompleted()
    {
        Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
        GameSceneUI.instance.OnPausePanelDismissed();
    }

    void OnDismissAnimationCompletedDelayed()
    {
        gameObject.SetActive(false);
        animator.SetBool("Show", true);
        countdownEffect.gameObject.SetActive(true);
    }
}
