// Stand-in for NGUI's UILabel: a widget showing text. No drawing and no font measuring: it keeps its text
// and text settings. Effect and Overflow are stored by number in serialized scripts, so their order is
// NGUI's.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField]
    string mText = "";

    [SerializeField]
    Font mTrueTypeFont;

    [SerializeField]
    int mFontSize = 16;

    [SerializeField]
    Overflow mOverflow = Overflow.ShrinkContent;

    [SerializeField]
    Effect mEffectStyle = Effect.None;

    [SerializeField]
    Color mEffectColor = Color.black;

    [SerializeField]
    Vector2 mEffectDistance = Vector2.one;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set { mTrueTypeFont = value; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set { mEffectStyle = value; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    public Vector2 effectDistance
    {
        get { return mEffectDistance; }
        set { mEffectDistance = value; }
    }
}
