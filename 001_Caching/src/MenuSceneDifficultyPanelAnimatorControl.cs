/*
 * Sequences the panel's three coded animators. On each enable all three are reset, then the left
 * panel and background start immediately and the title panel after one second.
 * PlayDismissAnimation reverses the background at once and the other two after 0.1 s.
 */
using UnityEngine;

public class MenuSceneDifficultyPanelAnimatorControl : MonoBehaviour
{
  public CodedAnimator leftPanelAnimator;
  public CodedAnimator titlePanelAnimator;
  public CodedAnimator backgroundAnimator;

  private void OnEnable()
  {
    // Resetting before starting makes each re-enable replay the intro from the beginning.
    leftPanelAnimator.Reset();
    titlePanelAnimator.Reset();
    backgroundAnimator.Reset();

    Invoke("StartLeftPanelAnimator", 0);
    Invoke("StartTitlePanelAnimator", 1.0f);
    Invoke("StartBackgroundAnimator", 0);
  }

  public void PlayDismissAnimation()
  {
    Invoke("ReverseLeftPanelAnimator", 0.1f);
    Invoke("ReverseTitlePanelAnimator", 0.1f);
    Invoke("ReverseBackgroundAnimator", 0);
  }

  private void StartLeftPanelAnimator()
  {
    leftPanelAnimator.enabled = true;
  }

  private void ReverseLeftPanelAnimator()
  {
    leftPanelAnimator.StartReversing();
  }

  private void StartTitlePanelAnimator()
  {
    titlePanelAnimator.enabled = true;
  }

  private void ReverseTitlePanelAnimator()
  {
    titlePanelAnimator.StartReversing();
  }

  private void StartBackgroundAnimator()
  {
    backgroundAnimator.enabled = true;
  }
  
  private void ReverseBackgroundAnimator()
  {
    backgroundAnimator.StartReversing();
  }
}
