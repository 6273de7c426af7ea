/*
 * Alternates a UI2DSprite between color1 and color2, switching each time t crosses a whole number.
 */
using UnityEngine;

public class FlashingAnimator : MonoBehaviour
{
    public float frequency;
    private UI2DSprite targetSprite;
    private float t;
    public Color color1;
    public Color color2;

    private void Start()
    {
        this.targetSprite = base.GetComponent<UI2DSprite>();
        this.t = 0f;
    }

    private void Update()
    {
        this.t += Mathf.Min(0.02222f, Time.deltaTime) * this.frequency;
        // t grows by frequency per second, with frame time capped at 0.02222 s; with frequency 4,
        // color2 shows from 0.25 s to 0.5 s.
        if ((((int) this.t) % 2) == 0)
        {
            this.targetSprite.color = this.color1;
        }
        else
        {
            this.targetSprite.color = this.color2;
        }
    }
}
