// Stand-in for NGUI's NGUITools: only UpdateWidgetCollider, which fits a BoxCollider/BoxCollider2D to
// widgets. On an object that is a widget, the collider takes that widget's rectangle; otherwise it takes
// the rectangle around every widget below the object, in the object's own space. Widgets are centred on
// their object (NGUI's centre pivot). A 3D collider keeps its depth (size.z).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
    {
        if (box == null)
        {
            return;
        }
        Vector2 min;
        Vector2 max;
        if (!WidgetBounds(box.transform, considerInactive, out min, out max))
        {
            return;
        }
        Vector2 center = (min + max) / 2f;
        box.center = new Vector3(center.x, center.y, box.center.z);
        box.size = new Vector3(max.x - min.x, max.y - min.y, box.size.z);
    }

    public static void UpdateWidgetCollider(BoxCollider2D box, bool considerInactive)
    {
        if (box == null)
        {
            return;
        }
        Vector2 min;
        Vector2 max;
        if (!WidgetBounds(box.transform, considerInactive, out min, out max))
        {
            return;
        }
        box.offset = (min + max) / 2f;
        box.size = max - min;
    }

    // The rectangle of the widget on this object, or of all widgets below it, in this object's space.
    static bool WidgetBounds(Transform root, bool considerInactive, out Vector2 min, out Vector2 max)
    {
        min = new Vector2(float.MaxValue, float.MaxValue);
        max = new Vector2(float.MinValue, float.MinValue);
        UIWidget own = root.GetComponent<UIWidget>();
        if (own != null)
        {
            min = new Vector2(-own.width / 2f, -own.height / 2f);
            max = new Vector2(own.width / 2f, own.height / 2f);
            return true;
        }
        List<UIWidget> widgets = new List<UIWidget>();
        Collect(root, considerInactive, widgets);
        foreach (UIWidget w in widgets)
        {
            float hw = w.width / 2f;
            float hh = w.height / 2f;
            Vector3[] corners =
            {
                new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f),
                new Vector3(hw, -hh, 0f), new Vector3(hw, hh, 0f),
            };
            foreach (Vector3 corner in corners)
            {
                Vector3 p = root.InverseTransformPoint(w.transform.TransformPoint(corner));
                min = new Vector2(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y));
                max = new Vector2(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y));
            }
        }
        return widgets.Count > 0;
    }

    static void Collect(Transform t, bool considerInactive, List<UIWidget> widgets)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!considerInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            widgets.AddRange(child.GetComponents<UIWidget>());
            Collect(child, considerInactive, widgets);
        }
    }
}
