// Stand-in for NGUI: buttons, inputs, sliders, scroll views, tables and the UI camera the game's
// files use. State only: no input handling, tweening or layout.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public Color defaultColor = new Color(1f, 1f, 1f, 1f);
    public Color hover = new Color(1f, 1f, 1f, 1f);
    public Color pressed = new Color(1f, 1f, 1f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
}

public class UIButton : UIButtonColor
{
    private bool mIsEnabled = true;

    // Switching it also switches the object's Collider, if it has one (which stops touches).
    public bool isEnabled
    {
        get { return mIsEnabled; }
        set
        {
            mIsEnabled = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
        }
    }

    public Sprite normalSprite2D { get; set; }
    public Sprite hoverSprite2D { get; set; }
    public Sprite pressedSprite2D { get; set; }
}

public class UIInput : MonoBehaviour
{
    private string mValue = "";

    public string value
    {
        get { return mValue; }
        set { mValue = value; }
    }
}

public class UIProgressBar : MonoBehaviour
{
    private float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = System.Math.Clamp(value, 0f, 1f); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollView : MonoBehaviour
{
}

public class UITable : MonoBehaviour
{
    public bool repositionNow;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICamera : MonoBehaviour
{
}
