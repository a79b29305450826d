// Stand-in for NGUI's UIAnchor: keeps its object at a side or corner of the screen. The screen is NGUI's
// virtual screen of the UIRoot above (manualHeight high, Screen.width * pixelSizeAdjustment wide, centred
// on the root); the object's x and y go to that point in its parent's space and its z is kept. It places
// the object in its Update; with runOnlyOnce it then switches itself off.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Side side;

    public bool runOnlyOnce;

    void Update()
    {
        Place();
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }

    void Place()
    {
        UIRoot root = null;
        for (Transform t = transform.parent; t != null && root == null; t = t.parent)
        {
            root = t.GetComponent<UIRoot>();
        }

        // Half the virtual screen: in root units under a UIRoot, in pixels without one.
        float halfWidth;
        float halfHeight;
        if (root != null)
        {
            halfWidth = Screen.width * root.pixelSizeAdjustment / 2f;
            halfHeight = root.manualHeight / 2f;
        }
        else
        {
            halfWidth = Screen.width / 2f;
            halfHeight = Screen.height / 2f;
        }

        float x = 0f;
        float y = 0f;
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft)
        {
            x = -halfWidth;
        }
        else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight)
        {
            x = halfWidth;
        }
        if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight)
        {
            y = halfHeight;
        }
        else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight)
        {
            y = -halfHeight;
        }

        Vector3 local = new Vector3(x, y, 0f);
        if (root != null && transform.parent != null)
        {
            local = transform.parent.InverseTransformPoint(root.transform.TransformPoint(local));
        }
        transform.localPosition = new Vector3(local.x, local.y, transform.localPosition.z);
    }
}
