// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas. No drawing: it keeps the
// atlas and sprite name, draws with the atlas's material, and MakePixelPerfect gives it the sprite's size
// in the atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField]
    UIAtlas mAtlas;

    [SerializeField]
    string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
    }

    /// <summary>
    /// Sizes the widget to its sprite (Simple and Filled sprites; Sliced and Tiled ones keep their size).
    /// </summary>
    public void MakePixelPerfect()
    {
        if (mAtlas == null)
        {
            return;
        }
        UISpriteData sprite = mAtlas.GetSprite(mSpriteName);
        if (sprite == null)
        {
            return;
        }
        if (mType == Type.Simple || mType == Type.Filled)
        {
            SetSize(sprite.width, sprite.height);
        }
    }
}
