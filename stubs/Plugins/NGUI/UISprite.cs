// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas. No drawing: it keeps the
// atlas and sprite name, draws with the atlas's material, and MakePixelPerfect gives it the sprite's size
// in the atlas.
public class UISprite : UIBasicSprite
{
    public UIAtlas atlas { get; set; }

    public string spriteName { get; set; }

    public UnityEngine.Material material
    {
        get { return atlas != null ? atlas.spriteMaterial : null; }
    }

    /// <summary>
    /// Sizes the widget to its sprite (Simple and Filled sprites; Sliced and Tiled ones keep their size).
    /// </summary>
    public void MakePixelPerfect()
    {
        if (atlas == null)
        {
            return;
        }
        UISpriteData sprite = atlas.GetSprite(spriteName);
        if (sprite == null)
        {
            return;
        }
        if (type == Type.Simple || type == Type.Filled)
        {
            SetSize(sprite.width, sprite.height);
        }
    }
}
