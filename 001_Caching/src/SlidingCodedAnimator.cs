/*
 * Slides this transform's local X between fromX and toX on the CodedAnimator timeline, keeping Y
 * and Z as captured when playback starts. Reset snaps X to fromX and disables the component, so
 * enabling it again replays the slide from there. StartReversing runs the same eased path back.
 */
using UnityEngine;

public class SlidingCodedAnimator : CodedAnimator
{
    private Vector3 localPosition;
    public float fromX;
    public float toX;
    private Transform targetTransform;

    protected override void StartPlaying()
    {
        this.targetTransform = base.transform;
        this.localPosition = this.targetTransform.localPosition;
        base.StartPlaying();
    }

    public override void Reset()
    {
        this.targetTransform = base.transform;
        // Only X is replaced; Y and Z keep their current values.
        this.localPosition = this.targetTransform.localPosition;
        this.localPosition.x = this.fromX;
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
                // Frame time is not capped, so one long frame can end the slide at once.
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
                }
            }
            // Square-root easing: with fromX 0 and toX 100, X is 50 at t = 0.25 and 90 at t =
            // 0.81.
            float scaleFactorRatio = Mathf.Lerp(this.fromX, this.toX, Mathf.Sqrt(t));
            this.localPosition.x = scaleFactorRatio;
            this.targetTransform.localPosition = this.localPosition;
        }
    }
}
