// Stand-in for NGUI's UIPanel: the owner of the widgets below it (each widget registers with its nearest
// panel). No drawing: the panel keeps its depth and clip region, keeps its widget list sorted by depth,
// and on a rebuild (SetDirty, then at the end of the frame; Refresh and RebuildAllDrawCalls at once) gives
// every widget its draw call and sorting. onClipMove is called when the clip region moves.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;

    public bool widgetsAreStatic;

    // The widgets of this panel, sorted by depth after a rebuild.
    readonly List<UIWidget> members = new List<UIWidget>();
    int depthValue;
    Vector4 clipRegion;
    Vector2 clipShift;
    bool dirty;

    public float alpha { get; set; }

    public int depth
    {
        get { return depthValue; }
        set
        {
            if (depthValue != value)
            {
                depthValue = value;
                SetDirty();
            }
        }
    }

    public UIDrawCall.Clipping clipping { get; set; }

    /// <summary>
    /// The clip rectangle in the panel's space: centre (x, y) and size (z, w).
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return clipRegion; }
        set
        {
            bool moved = clipRegion.x != value.x || clipRegion.y != value.y;
            clipRegion = value;
            if (moved)
            {
                ClipMoved();
            }
        }
    }

    public Vector2 clipOffset
    {
        get { return clipShift; }
        set
        {
            if (clipShift != value)
            {
                clipShift = value;
                ClipMoved();
            }
        }
    }

    public Vector2 clipSoftness { get; set; }

    public void AddWidget(UIWidget w)
    {
        if (w == null)
        {
            return;
        }
        if (!members.Contains(w))
        {
            members.Add(w);
        }
        w.registeredPanel = this;
        SetDirty();
    }

    public void RemoveWidget(UIWidget w)
    {
        if (ReferenceEquals(w, null))
        {
            return;
        }
        members.Remove(w);
        if (w.registeredPanel == this)
        {
            w.registeredPanel = null;
        }
        SetDirty();
    }

    /// <summary>
    /// Sorts the widget list by depth (then by creation order), dropping destroyed widgets.
    /// </summary>
    public void SortWidgets()
    {
        members.RemoveAll(w => w == null);
        members.Sort((a, b) =>
        {
            int c = a.depth.CompareTo(b.depth);
            return c != 0 ? c : a.GetInstanceID().CompareTo(b.GetInstanceID());
        });
    }

    /// <summary>
    /// Marks the panel for a rebuild at the end of this frame.
    /// </summary>
    public void SetDirty()
    {
        dirty = true;
    }

    public void RebuildAllDrawCalls()
    {
        Rebuild();
    }

    public void Refresh()
    {
        Rebuild();
    }

    void Rebuild()
    {
        dirty = false;
        SortWidgets();
        foreach (UIWidget w in members.ToArray())
        {
            w.RefreshDrawCall();
        }
    }

    void LateUpdate()
    {
        if (dirty)
        {
            Rebuild();
        }
    }

    void ClipMoved()
    {
        if (onClipMove != null)
        {
            onClipMove(this);
        }
    }
}
