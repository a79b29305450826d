// Stand-in for NGUI's UIRoot: the top of NGUI's virtual screen. The screen is manualHeight virtual units
// high whatever the real screen height is; the root scales its object by 2 / manualHeight, so that this
// height fills an orthographic camera of size 1 under it, as NGUI's fixed-size root does.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Height of the virtual screen in NGUI units (an inspector field; the scene sets it).
    /// </summary>
    public int manualHeight = 720;

    /// <summary>
    /// Virtual units per screen pixel: manualHeight / Screen.height.
    /// </summary>
    public float pixelSizeAdjustment
    {
        get
        {
            if (Screen.height <= 0)
            {
                return 1f;
            }
            return (float)manualHeight / Screen.height;
        }
    }

    void Awake()
    {
        ApplyScale();
    }

    // The scale is put back whenever something else has changed it, as the root does every frame.
    void Update()
    {
        ApplyScale();
    }

    void ApplyScale()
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
