/*
 * Each frame, eases current toward target, fading child widgets and squashing height with it, and
 * fires the Dismiss callback once after closing.
 */
using UnityEngine;

public class DialogContentAnimator : MonoBehaviour
{
    UIWidget[] widgets;
    public float target, current;
    System.Action dismissListener;
    
    public void Start()
    {
        widgets = GetComponentsInChildren<UIWidget>();
    }

    public void Update()
    {
        if (current != target)
        {
            // At 4 units per second, a full 0-to-1 change takes 0.25 seconds.
            var deltaTime = Time.deltaTime * 4;
            current = Mathf.MoveTowards(current, target, deltaTime);
            UpdateViews();

            // MoveTowards lands exactly on target, so the zero check can succeed.
            if (current == 0 && target == 0 && dismissListener != null)
            {
                dismissListener();
                dismissListener = null;
            }
        }
    }

    void UpdateViews()
    {
        // Alpha is current squared, e.g. current 0.5 gives alpha 0.25.
        for (var i = 0; i < widgets.Length; i++)
            if (widgets[i] != null)
                widgets[i].alpha = current * current;
        transform.localScale = new Vector3(1, current, 1);
    }

    public void Dismiss(System.Action listener)
    {
        dismissListener = listener;
        target = 0;
    }
}
