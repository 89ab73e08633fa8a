// Stands in for NGUI's widgets and panels: a small working replacement written for this project's
// scripts (not NGUI's code). Widgets keep what is set (colour and alpha, size, depth, text, sprite
// names); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: something with an alpha, placed by anchors.</summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>When anchors are brought up to date; kept only (anchors are not computed here).</summary>
    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public abstract float alpha { get; set; }
}

/// <summary>A rectangle of the UI with a colour (its alpha is the colour's), a size in UI pixels
/// around its centre, and a depth.</summary>
public class UIWidget : UIRect
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    [SerializeField] int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
    public int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    public void SetDimensions(int w, int h) { width = w; height = h; }

    /// <summary>The widget's rectangle in its own local space (centred on its position).</summary>
    public Bounds CalculateBounds() { return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0f)); }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] FontStyle mFontStyle = FontStyle.Normal;
    [SerializeField] Font mTrueTypeFont;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(0, value); } }
    public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
}

/// <summary>A sprite of an atlas, by name.</summary>
public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

/// <summary>A widget showing a Unity sprite.</summary>
public class UI2DSprite : UIWidget
{
    [SerializeField] Sprite mSprite;

    public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}

/// <summary>An atlas of sprites (art, not rebuilt): only referenced by sprites.</summary>
public class UIAtlas : MonoBehaviour { }

public class UIDrawCall
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

/// <summary>A panel holding widgets: its own alpha, and an optional clip region
/// (x, y, width, height) that sets the size of its view.</summary>
public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector4 baseClipRegion = Vector4.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    /// <summary>The size of the area the panel shows: its clip region, or the screen when it does not clip.</summary>
    public Vector2 GetViewSize()
    {
        if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        return new Vector2(Screen.width, Screen.height);
    }
}
