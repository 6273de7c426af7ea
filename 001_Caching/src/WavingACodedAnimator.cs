/*
 * Makes a UIWidget's alpha oscillate between fromA and toA at frequency cycles per second, keeping
 * the colour channels read in Start.
 */
using UnityEngine;

public class WavingACodedAnimator : MonoBehaviour
{
    public float frequency;
    public float fromA;
    public float toA;
    public bool lerpUnclamped;

    private UIWidget targetSprite;
    private Color color;
    private float t;

    void Start()
    {
        targetSprite = GetComponent<UIWidget>();
        color = targetSprite.color;
        t = 0;
    }
    
    void Update()
    {
        t += Mathf.Min(0.02222f, Time.deltaTime) * frequency;
        float a;
        if (lerpUnclamped)
        {
            // The cosine starts at 1, so the wave begins at toA; Lerp clamps its negative half,
            // holding fromA, while LerpUnclamped swings on to 2*fromA - toA.
            a = Mathf.LerpUnclamped(fromA, toA, Mathf.Cos(t * Mathf.PI * 2));
        }
        else
        {
            a = Mathf.Lerp(fromA, toA, Mathf.Cos(t * Mathf.PI * 2));
        }
        color.a = a;
        targetSprite.color = color;
    }
}
