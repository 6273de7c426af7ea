/*
 * Fades a UI2DSprite's alpha between fromA and toA on the CodedAnimator timeline while keeping its
 * RGB. The sprite and its color are cached when playback starts and on Reset, which also snaps
 * alpha to fromA. Update then changes only the alpha of the cached color.
 */
using UnityEngine;

public class FadingCodedAnimator : CodedAnimator
{
    public float fromA;
    public float toA;
    private UI2DSprite sprite;
    private Color color;

    protected override void StartPlaying()
    {
        this.sprite = base.GetComponent<UI2DSprite>();
        this.color = this.sprite.color;
        base.StartPlaying();
    }

    public override void Reset()
    {
        this.sprite = base.GetComponent<UI2DSprite>();
        this.color = this.sprite.color;
        this.color.a = this.fromA;
        this.sprite.color = this.color;
        base.Reset();
    }

    private void Update()
    {
        if (base.playing)
        {
            float t;
            if (base.reverse)
            {
                // Frame time is not capped here, so one long frame can finish the fade at once.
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
            // Color is a struct, so the cached copy is edited and then assigned back; RGB changes
            // made to the sprite during play are overwritten.
            this.color.a = Mathf.Lerp(this.fromA, this.toA, Mathf.Sqrt(t));
            this.sprite.color = this.color;
        }
    }
}
