/*
 * Timeline base for subclasses whose Update drives elapsedTime. Enabling the component restarts it
 * forward from zero, and Reset disables it so that enabling it again replays it.
 */
using UnityEngine;

public class CodedAnimator : MonoBehaviour
{
    public float duration;
    public float elapsedTime;
    public bool playing;
    public bool reverse;

    protected virtual void StartPlaying()
    {
        this.reverse = false;
        this.elapsedTime = 0f;
        this.playing = true;
    }

    public virtual void StartReversing()
    {
        // elapsedTime is kept, so reversing starts from the current point.
        this.reverse = true;
        this.playing = true;
    }

    public virtual void Reset()
    {
        base.enabled = false;
    }

    private void OnEnable()
    {
        this.StartPlaying();
    }
}
