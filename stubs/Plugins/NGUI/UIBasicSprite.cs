// Stand-in for NGUI's UIBasicSprite: the common base of UISprite and UITexture, holding how the image fills
// the widget (Type; a sprite whose type was never set is Simple).
public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
    }

    public Type type { get; set; }
}
