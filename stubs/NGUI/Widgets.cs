// Stand-in for the NGUI interface kit's widgets (UIRect, UIWidget, UIBasicSprite, UISprite,
// UILabel, UITexture), its panels and anchors (UIPanel, UIRoot, UIAnchor), atlases, and the
// Animated* helpers, with the project's own additions (gradients on sprites, a second effect
// colour and ShadowOutline on labels, grey scale). Nothing is drawn: widgets keep what is set,
// and Describe() gives what the player would see.
using System.Globalization;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    protected bool mGrayScale;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    /// <summary>
    /// Width and height take any value here; NGUI raises a value below the widget's minimum size to
    /// that minimum.
    /// </summary>
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>
    /// MakePixelPerfect does nothing in this stub; in NGUI it snaps the widget's position and, for
    /// sprites and textures, sets its size to the image's.
    /// </summary>
    public virtual void MakePixelPerfect() { }

    public void GrayScale(bool gray) { mGrayScale = gray; }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected float mFillAmount = 1f;
    public Flip flip = Flip.Nothing;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    protected string FillText()
    {
        return mFillAmount != 1f ? " fill=" + mFillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "";
    }
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName = "";
    public UIAtlas atlas;
    public bool applyGradient;
    public Color gradientLeft = Color.white;
    public Color gradientRight = Color.white;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

    public override string Describe()
    {
        return "sprite " + (mSpriteName.Length > 0 ? mSpriteName : "-") + FillText() + (mGrayScale ? " gray" : "");
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material;
    [SerializeField] Shader mShader;

    /// <summary>NGUI draws a texture with its default shader until another is set.</summary>
    public Shader shader
    {
        get { if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored"); return mShader; }
        set { mShader = value; }
    }

    public override string Describe()
    {
        return "texture " + (mainTexture != null ? mainTexture.name : "-") + FillText();
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8, ShadowOutline }

    [SerializeField] string mText = "";
    public int fontSize = 16;
    public Font trueTypeFont;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Color effectColor_Sub = Color.black;
    public Vector2 effectDistance = Vector2.one;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public override string Describe()
    {
        return "label \"" + mText.Replace("\n", "\\n") + "\"";
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public int depth;
    public Vector4 baseClipRegion;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }

public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;

    void LateUpdate()
    {
        foreach (UIRect r in GetComponents<UIRect>()) r.alpha = alpha;
    }
}

