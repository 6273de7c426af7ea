/*
 * Pushes one alpha value to every UIWidget under this object, doing so only on frames where the
 * value has changed.
 */
using UnityEngine;

public class MenuSceneMatchPanelChildrenAlphaChanger : MonoBehaviour
{
    public UIWidget[] widgets;
    public float alpha;

    private float lastAlpha;

    private void Start()
    {
        this.widgets = base.GetComponentsInChildren<UIWidget>();
    }

    private void Update()
    {
        if (this.alpha != this.lastAlpha)
        {
            this.lastAlpha = this.alpha;
            for (int i = 0; i < this.widgets.Length; i++)
            {
                // This skips entries that are null or have been destroyed since Start.
                if (this.widgets[i] != null)
                {
                    this.widgets[i].alpha = this.alpha;
                }
            }
        }
    }
}
