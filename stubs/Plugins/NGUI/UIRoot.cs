// Stand-in for NGUI's UIRoot: the top of NGUI's virtual screen. The screen is manualHeight virtual units
// high whatever the real screen height is; once manualHeight is set, the root scales its object by
// 2 / manualHeight every frame, so that this height fills an orthographic camera of size 1 under it, as
// NGUI's fixed-size root does.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Height of the virtual screen in NGUI units; the project's UIRootScale sets it at its start.
    /// </summary>
    public int manualHeight;

    /// <summary>
    /// Virtual units per screen pixel: manualHeight / Screen.height.
    /// </summary>
    public float pixelSizeAdjustment
    {
        get { return (float)manualHeight / Screen.height; }
    }

    // The scale is put back whenever something else has changed it.
    void Update()
    {
        if (manualHeight <= 0)
        {
            return;
        }
        float s = 2f / manualHeight;
        Vector3 scale = new Vector3(s, s, s);
        if (transform.localScale != scale)
        {
            transform.localScale = scale;
        }
    }
}
