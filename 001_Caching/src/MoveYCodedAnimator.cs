/*
 * Moves this transform's local Y between fromY and toY on the CodedAnimator timeline, keeping X
 * and Z as captured when playback starts. Reset snaps Y to fromY and disables the component. An
 * optional onComplete callback runs when a forward run reaches its end.
 */
using System;
using UnityEngine;

public class MoveYCodedAnimator : CodedAnimator
{
    public float fromY;
    public Action onComplete;
    public float toY;
    private Transform targetTransform;
    private Vector3 localPosition;

    protected override void StartPlaying()
    {
        this.targetTransform = base.transform;
        this.localPosition = this.targetTransform.localPosition;
        base.StartPlaying();
    }

    public override void Reset()
    {
        this.targetTransform = base.transform;
        this.localPosition = this.targetTransform.localPosition;
        this.localPosition.y = this.fromY;
        this.targetTransform.localPosition = this.localPosition;
        base.Reset();
    }

    private void Update()
    {
        if (base.playing)
        {
            float t;
            if (base.reverse)
            {
                base.elapsedTime -= Time.deltaTime;
                t = base.elapsedTime / base.duration;
                if (t <= 0f)
                {
                    t = 0f;
                    base.playing = false;
                }
            }
            else
            {
                base.elapsedTime += Time.deltaTime;
                t = base.elapsedTime / base.duration;
                if (t >= 1f)
                {
                    t = 1f;
                    base.playing = false;
                    if (this.onComplete != null)
                    {
                        // The callback is cleared after it runs, so it fires once per assignment,
                        // and a callback set from inside the handler is cleared as well; reverse
                        // runs never call it.
                        this.onComplete();
                        this.onComplete = null;
                    }
                }
            }
            // Fourth-root easing rushes the start: at t = 0.0625, sqrt(sqrt(t)) is 0.5, which puts
            // Y halfway from fromY to toY.
            float scaleFactorRatio = Mathf.Lerp(this.fromY, this.toY, Mathf.Sqrt(Mathf.Sqrt(t)));
            this.localPosition.y = scaleFactorRatio;
            this.targetTransform.localPosition = this.localPosition;
        }
    }
}
