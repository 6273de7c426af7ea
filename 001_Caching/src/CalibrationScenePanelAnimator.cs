/*
 * Slides a panel, and optionally a ring, between hidden and shown x positions by moving a 0–1
 * progress value toward a target each frame. Enabling the object restarts the slide-in. Dismiss
 * sets the target to 0, and when progress reaches 0 the stored callback runs once and the object
 * deactivates itself.
 */
using UnityEngine;
using System;

public class CalibrationScenePanelAnimator : MonoBehaviour
{
	public const float panelHiddenX = 1536;
	public const float panelShownX = 1024;
    
    public const float ringHiddenX = 0;
    public const float ringShownX = -6;
    
    public float target;
    public float current;
    
    public bool moveRing;
    public Transform myTransform;
    public Transform ringTransform;
    
    /// <summary>
    /// Cached positions keep the y and z values read in Start; only x is rewritten.
    /// </summary>
    private Vector3 panelPos;
    private Vector3 ringPos;
    
    public Action dismissAction;
    
    void Start()
    {
		myTransform = transform;
        panelPos = myTransform.localPosition;
        ringPos = ringTransform.localPosition;
    }

    void OnEnable()
    {
        // Each activation restarts the slide-in from fully hidden.
        current = 0;
        target = 1;
    }
    
    void Update()
    {
        if (current != target)
        {
            // At 4 units per second a full slide takes 0.25 s. At progress 0.5 the panel x is 1536
            // + (1024 − 1536) × 0.5 = 1280.
            current = Mathf.MoveTowards(current, target, 4 * Time.deltaTime);
            
            panelPos.x = panelHiddenX + (panelShownX - panelHiddenX) * elasticCurve(current);
            myTransform.localPosition = panelPos;
            
            if (moveRing)
            {
                ringPos.x = ringHiddenX + (ringShownX - ringHiddenX) * elasticCurve(current);
                ringTransform.localPosition = ringPos;
            }
            
            if (current <= 0 && target == 0)
            {
                if (dismissAction != null)
                {
                    dismissAction();
                }
                
                // Cleared so a later Dismiss() without a callback does not run this one again.
                dismissAction = null;
                
                gameObject.SetActive(false);
            }
        }
    }
    
    public void Dismiss()
    {
        Dismiss(null);
    }

    public void Dismiss(Action dismissAction)
    {
        target = 0;
        this.dismissAction = dismissAction;
    }
	
	/// <summary>
	/// Maps progress linearly, returning it unchanged.
	/// </summary>
	private static float elasticCurve(float x)
	{
		return x;
	}
}
