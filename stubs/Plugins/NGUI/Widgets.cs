// Stand-in for NGUI's widgets: UIRect (anchors), UIWidget (color, alpha, width), UILabel (text,
// fontSize, effectStyle), UISprite, UITexture (mainTexture), UIPanel, UIRoot. They hold
// their state; nothing is drawn (the host's screen dump reads text and alpha from them).
using System;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>An anchor: the pixel offset from its target's side.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint rightAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;

    public Color color { get => mColor; set => mColor = value; }
    public float alpha { get => mColor.a; set { var c = mColor; c.a = value; mColor = c; } }
    public int width { get => mWidth; set => mWidth = value < 2 ? 2 : value; }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Effect mEffectStyle = Effect.None;

    public string text { get => mText; set => mText = value ?? ""; }
    public int fontSize { get => mFontSize; set => mFontSize = value; }
    public Effect effectStyle { get => mEffectStyle; set => mEffectStyle = value; }
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    public Texture mainTexture { get => mTexture; set => mTexture = value; }
}

public class UIPanel : UIRect
{
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
