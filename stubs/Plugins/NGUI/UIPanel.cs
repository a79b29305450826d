// Stand-in for NGUI's UIPanel: the owner of the widgets below it (each widget registers with its nearest
// panel). No drawing: the panel keeps its alpha, depth and clipping settings, keeps its widget list sorted
// by depth, and on a rebuild (SetDirty, then at the end of the frame; Refresh and RebuildAllDrawCalls at
// once) gives every widget its draw call and sorting. onClipMove is called when the clip region moves.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public delegate void OnClippingMoved(UIPanel panel);

    [System.NonSerialized]
    public OnClippingMoved onClipMove;

    /// <summary>
    /// The widgets of this panel, sorted by depth after a rebuild.
    /// </summary>
    [System.NonSerialized]
    public List<UIWidget> widgets = new List<UIWidget>();

    public bool widgetsAreStatic = false;

    [SerializeField]
    float mAlpha = 1f;

    [SerializeField]
    int mDepth = 0;

    [SerializeField]
    UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;

    [SerializeField]
    Vector4 mClipRange = Vector4.zero;

    [SerializeField]
    Vector2 mClipOffset = Vector2.zero;

    [SerializeField]
    Vector2 mClipSoftness = new Vector2(4f, 4f);

    bool mRebuild;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                SetDirty();
            }
        }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    /// <summary>
    /// The clip rectangle in the panel's space: centre (x, y) and size (z, w).
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set
        {
            bool moved = mClipRange.x != value.x || mClipRange.y != value.y;
            mClipRange = value;
            if (moved)
            {
                ClipMoved();
            }
        }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset != value)
            {
                mClipOffset = value;
                ClipMoved();
            }
        }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    public void AddWidget(UIWidget w)
    {
        if (w == null)
        {
            return;
        }
        if (!widgets.Contains(w))
        {
            widgets.Add(w);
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
        widgets.Remove(w);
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
        widgets.RemoveAll(w => w == null);
        widgets.Sort((a, b) =>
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
        mRebuild = true;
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
        mRebuild = false;
        SortWidgets();
        foreach (UIWidget w in widgets.ToArray())
        {
            w.RefreshDrawCall();
        }
    }

    void LateUpdate()
    {
        if (mRebuild)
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
