/*
 * Spins this transform about local Z at speed degrees per second, with frame time capped at 0.03
 * s. X and Y keep their values from Start, while Z restarts from 0.
 */
using UnityEngine;

public class RotationCodedAnimator : MonoBehaviour
{
    private Vector3 localRotation;
    private Transform targetTransform;
    public float speed;
    private float r;

    private void Start()
    {
        this.targetTransform = base.transform;
        this.localRotation = this.targetTransform.localEulerAngles;
        this.r = 0f;
    }

    private void Update()
    {
        this.r += Mathf.Min(0.03f, Time.deltaTime) * this.speed;
        this.localRotation.z = this.r;
        this.targetTransform.localEulerAngles = this.localRotation;
    }
}
