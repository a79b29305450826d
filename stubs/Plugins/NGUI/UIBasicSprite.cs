// Stand-in for NGUI's UIBasicSprite: the common base of UISprite and UITexture, holding how the image fills
// the widget (Type). Serialized scripts store Type by number, so its order is NGUI's.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    [SerializeField]
    protected Type mType = Type.Simple;

    public virtual Type type
    {
        get { return mType; }
        set { mType = value; }
    }
}
