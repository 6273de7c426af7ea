/*
 * Fades and slides a sprite in or out by moving progress between 0 and 1 each frame, and calls a
 * one-shot listener when either end is reached.
 */
using UnityEngine;
using System;

public class DialogMascot : MonoBehaviour
{
    public Transform spriteTransform;
    public UI2DSprite renderer;

    public bool show = false;
    public float progress = 0;
    
    public float speed = 16;

    private Action completeListener;

    // Use this for initialization
    void Start()
    {
    }

	public void Show()
	{
		Show(null);
	}

    public void Show(Action completeListener)
    {
        show = true;
        this.completeListener = completeListener;
    }
    
    public void Hide()
    {
		Hide(null);
    }

    public void Hide(Action completeListener)
    {
        show = false;
        this.completeListener = completeListener;
    }

    void Update()
    {
        if (show)
        {
            if (progress >= 1)
            {
                return;
            }

            // The frame step is capped at 30 ms, so at speed 16 progress moves at most 0.48 per
            // frame and a full show takes at least three frames.
            progress += speed * Mathf.Min(Time.deltaTime, 30.0f/1000);

            if (progress >= 1)
            {
                progress = 1;

                if (completeListener != null)
                {
                	completeListener();
                    // Cleared after use so it fires once; a later Show or Hide replaces it.
                    completeListener = null;
                }
            }
        }
        else
        {
            if (progress > 0)
            {
                progress -= speed * Mathf.Min(Time.deltaTime, 30.0f/1000);

                if (progress <= 0)
                {
                    progress = 0;

                    if (completeListener != null)
                    {
                        completeListener();
                        completeListener = null;
                    }
                }
            }
            else
            {
                return;
            }
        }

		// The square root eases the motion: at progress 0.25 the alpha is 0.5 and y is -10,
		// halfway from -20 to 0.
		renderer.alpha = Mathf.Lerp(0, 1, Mathf.Sqrt(progress));
        float y = Mathf.Lerp(-20, 0, Mathf.Sqrt(progress));
        Vector3 position = spriteTransform.localPosition;
        position.y = y;
        spriteTransform.localPosition = position;
    }
}
