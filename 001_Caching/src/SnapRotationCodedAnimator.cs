/*
 * Spins the object about its local z axis at speed degrees per second, showing the angle only in
 * whole steps of snapDegree.
 */
using UnityEngine;

public class SnapRotationCodedAnimator : MonoBehaviour
{
    public float speed;
    public int snapDegree;

    private Transform targetTransform;
    private Vector3 localRotation;
    private float r;

    void Start()
    {
        targetTransform = transform;
        localRotation = targetTransform.localEulerAngles;
        r = 0;
    }
    
    void Update()
    {
        // Each frame adds at most 0.03 s of time, so a long frame cannot jump far.
        r += Mathf.Min(0.03f, Time.deltaTime) * speed;
        // Truncates to a step: snapDegree 30 and r 74 give 60.
        localRotation.z = ((int)(r / snapDegree)) * snapDegree;
        targetTransform.localEulerAngles = localRotation;
    }
}
