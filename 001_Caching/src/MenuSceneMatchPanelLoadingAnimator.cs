/*
 * Runs a timer that advances at most 0.02222 seconds per frame and disables itself once 0.75
 * seconds have accumulated; enabling it again restarts from zero.
 */
using UnityEngine;

public class MenuSceneMatchPanelLoadingAnimator : MonoBehaviour
{
    public MenuSceneMatchPanelChildrenAlphaChanger noCollectionViewAlphaChanger;
    public float timeElapsed;

    private MenuSceneMatchPanel panel;

    private void OnEnable()
    {
        this.timeElapsed = 0f;
    }

    private void Update()
    {
        this.timeElapsed += Mathf.Min(0.02222f, Time.deltaTime);
        if (this.timeElapsed >= 0.75)
        {
            base.enabled = false;
        }
    }
}
