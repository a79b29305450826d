// Stand-in for NGUI's UIDrawCall: the object that draws a panel's widgets. Nothing is drawn here; a draw
// call is an inactive root-level object holding a MeshRenderer, made for one widget once that widget has
// a panel, so that the renderer's sorting layer and order can be set and read back. It is destroyed with
// its widget. The Clipping enum is the panel's clipping mode (the project only sets soft clipping).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        SoftClip,
    }

    internal static UIDrawCall Create(UIWidget widget)
    {
        // Kept out of the widget's hierarchy (the scripts walk their children) and inactive (it takes
        // no part in finds, hit tests or the frame).
        GameObject go = new GameObject("draw call of " + widget.name);
        go.SetActive(false);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<UIDrawCall>();
    }
}
