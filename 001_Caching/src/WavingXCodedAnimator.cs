/*
 * Moves the object's local x back and forth between fromX and toX at frequency cycles per second,
 * leaving y and z as found in Start.
 */
using UnityEngine;

public class WavingXCodedAnimator : MonoBehaviour
{
    public float frequency;
    public float fromX;
    public float toX;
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
        if (lerpUnclamped)
        {
            // Unclamped, the negative half of the cosine carries x past fromX to 2*fromX - toX;
            // clamped, x rests at fromX for that half.
            x = Mathf.LerpUnclamped(fromX, toX, Mathf.Cos(t * Mathf.PI * 2));
        }
        else
        {
            x = Mathf.Lerp(fromX, toX, Mathf.Cos(t * Mathf.PI * 2));
        }
        localPosition.x = x;
        targetTransform.localPosition = localPosition;
    }
}
