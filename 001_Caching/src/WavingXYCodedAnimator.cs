/*
 * Moves the object's local x and y together between the from and to values at frequency cycles per
 * second, leaving z as found in Start.
 */
using UnityEngine;

public class WavingXYCodedAnimator : MonoBehaviour
{
    public float frequency;
    public float fromX;
    public float toX;
    public float fromY;
    public float toY;
    public bool lerpUnclamped;

    private Transform targetTransform;
    private Vector3 localPosition;
    private float t;

    void Start()
    {
        targetTransform = transform;
        localPosition = targetTransform.localPosition;
        t = 0;
    }
    
    void Update()
    {
        // Each step is capped at 0.02222 s, so a stalled frame advances the wave only slightly.
        t += Mathf.Min(0.02222f, Time.deltaTime) * frequency;
        float x;
        float y;
        if (lerpUnclamped)
        {
            // Both axes share one phase, so the object travels back and forth along a straight
            // segment rather than an ellipse; unclamped, it overshoots past the from point.
            x = Mathf.LerpUnclamped(fromX, toX, Mathf.Cos(t * Mathf.PI * 2));
            y = Mathf.LerpUnclamped(fromY, toY, Mathf.Cos(t * Mathf.PI * 2));
        }
        else
        {
            x = Mathf.Lerp(fromX, toX, Mathf.Cos(t * Mathf.PI * 2));
            y = Mathf.Lerp(fromY, toY, Mathf.Cos(t * Mathf.PI * 2));
        }
        localPosition.x = x;
        localPosition.y = y;
        targetTransform.localPosition = localPosition;
    }
}
