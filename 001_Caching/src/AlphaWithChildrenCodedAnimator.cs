/*
 * Fades the alpha of every UIWidget on this object and its children from fromA to toA over the
 * inherited duration, or back when reversed. StartPlaying and Reset fetch the widget list again,
 * so widgets added since are included. Update then steps elapsedTime and writes the eased alpha to
 * each non-null widget.
 */
using UnityEngine;

public class AlphaWithChildrenCodedAnimator : CodedAnimator
{
    public float fromA;
    public float toA;
    public UIWidget[] widgets;

    protected override void StartPlaying()
    {
        this.widgets = base.GetComponentsInChildren<UIWidget>();
        base.StartPlaying();
    }

    public override void Reset()
    {
        this.widgets = base.GetComponentsInChildren<UIWidget>();
        for (int j = 0; j < this.widgets.Length; j++)
        {
            if (this.widgets[j] != null)
            {
                this.widgets[j].alpha = this.fromA;
            }
        }
        base.Reset();
    }

    private void Update()
    {
        if (base.playing)
        {
            float t;
            if (base.reverse)
            {
                // Each frame adds at most 0.03 s, so a long frame slows the fade instead of
                // skipping part of it.
                base.elapsedTime -= Mathf.Min(Time.deltaTime, 0.03f);
                t = base.elapsedTime / base.duration;
                if (t <= 0f)
                {
                    t = 0f;
                    base.playing = false;
                }
            }
            else
            {
                base.elapsedTime += Mathf.Min(Time.deltaTime, 0.03f);
                t = base.elapsedTime / base.duration;
                if (t >= 1f)
                {
                    t = 1f;
                    base.playing = false;
                }
            }
            // Square-root easing front-loads the change: at t = 0.25 the blend is 0.5, so with
            // fromA 0 and toA 1 alpha is 0.5.
            float scaleFactorRatio = Mathf.Lerp(this.fromA, this.toA, Mathf.Sqrt(t));
            for (int j = 0; j < this.widgets.Length; j++)
            {
                if (this.widgets[j] != null)
                {
                    this.widgets[j].alpha = scaleFactorRatio;
                }
            }
        }
    }
}
