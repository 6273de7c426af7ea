/*
 * Pulses the alpha of this object's SpriteRenderer between fromA and toA along a cosine wave of
 * frequency cycles per second, keeping the RGB captured at Start.
 */
using UnityEngine;

public class GameObjectWavingACodedAnimator : MonoBehaviour
{
    public float frequency;
    public float fromA;
    public float toA;
    public bool lerpUnclamped = false;
    private SpriteRenderer targetSprite;
    private Color color;
    private float t;

    private void Start()
    {
        this.targetSprite = base.GetComponent<SpriteRenderer>();
        this.color = this.targetSprite.color;
        this.t = 0f;
    }

    private void Update()
    {
        float scaleFactorRatio;
        this.t += Mathf.Min(0.02222f, Time.deltaTime) * this.frequency;
        if (lerpUnclamped)
        {
            // Cosine runs from 1 down to -1 and back. Lerp clamps the negative half to fromA, so
            // the sprite rests at fromA for half of each cycle. LerpUnclamped instead reaches
            // 2·fromA − toA there.
            scaleFactorRatio = Mathf.LerpUnclamped(this.fromA, this.toA, Mathf.Cos((this.t * 3.1415927f) * 2f));
        }
        else
        {
            scaleFactorRatio = Mathf.Lerp(this.fromA, this.toA, Mathf.Cos((this.t * 3.1415927f) * 2f));
        }
        color.a = scaleFactorRatio;
        this.targetSprite.color = this.color;
    }
}
