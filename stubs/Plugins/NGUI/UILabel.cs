// Stand-in for NGUI's UILabel: a widget showing text. No drawing and no font measuring: it keeps its text
// and the text settings the project gives it.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
    }

    public enum Overflow
    {
        ResizeFreely,
    }

    public string text { get; set; }

    public Font trueTypeFont { get; set; }

    public int fontSize { get; set; }

    public Overflow overflowMethod { get; set; }

    public Effect effectStyle { get; set; }

    public Color effectColor { get; set; }

    public Vector2 effectDistance { get; set; }
}
