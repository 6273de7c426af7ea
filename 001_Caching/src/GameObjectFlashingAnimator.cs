/*
 * Blinks targetObject on and off, keeping it active while the integer part of t is even. t grows
 * by frequency per second, with frame time capped at 0.02222 s.
 */
using UnityEngine;

public class GameObjectFlashingAnimator : MonoBehaviour
{
    public float frequency;
    private float t;
    public GameObject targetObject;

    private void Start()
    {
        this.t = 0f;
    }

    private void Update()
    {
        // With no target assigned, t does not advance.
        if (this.targetObject != null)
        {
            this.t += Mathf.Min(0.02222f, Time.deltaTime) * this.frequency;
            if ((((int) this.t) % 2) == 0)
            {
                this.targetObject.SetActive(true);
            }
            else
            {
                this.targetObject.SetActive(false);
            }
        }
    }
}
