// Stand-in for NGUI: the widget classes the game's files use (UIRect, UIWidget, UIBasicSprite,
// UI2DSprite, UILabel, UITexture, UIPanel). They keep state only and render nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    private Color mColor = new Color(1f, 1f, 1f, 1f);
    private int mWidth = 100;
    private int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    // Drawn at all: enabled, active in the hierarchy and not fully transparent.
    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && mColor.a > 0f; }
    }
}

public class UIBasicSprite : UIWidget
{
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
    }
}

public class UI2DSprite : UIBasicSprite
{
    private Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }

    // Applied at once (no frame to wait for here).
    public Sprite nextSprite
    {
        set { mSprite = value; }
    }
}

public class UILabel : UIWidget
{
    private string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value; }
    }
}

public class UITexture : UIWidget
{
    private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : UIRect
{
    private float mAlpha = 1f;
    private Vector4 mClipRegion;
    private Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    // x, y: centre; z, w: width and height.
    public Vector4 baseClipRegion
    {
        get { return mClipRegion; }
        set { mClipRegion = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public float height
    {
        get { return mClipRegion.w; }
    }
}
