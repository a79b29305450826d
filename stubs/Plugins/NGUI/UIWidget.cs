// Stand-in for NGUI's UIWidget (with this project's own addition, the nested Sorting class and the sorting
// property): the base of everything NGUI shows. No drawing: a widget keeps its size, depth and colour,
// finds its panel (the nearest UIPanel on its object or above it), owns a draw call with a Renderer once it
// has a panel, applies its sorting layer and order to that Renderer, and can size its object's
// BoxCollider/BoxCollider2D to itself (autoResizeBoxCollider).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>
    /// The project's addition: the sorting layer and order a widget's draw call renders with.
    /// </summary>
    public class Sorting
    {
        public string sortingLayerName;
        public int sortingOrder;

        public Sorting(UIWidget widget, string sortingLayerName, int sortingOrder)
        {
            this.sortingLayerName = sortingLayerName;
            this.sortingOrder = sortingOrder;
        }
    }

    int depthValue;
    int widthValue;
    int heightValue;
    bool fitsCollider;
    internal UIPanel registeredPanel;
    UIDrawCall ownDrawCall;
    Sorting sortingValue;
    BoxCollider seenBox;
    BoxCollider2D seenBox2D;

    public Color color { get; set; }

    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, Mathf.Clamp01(value)); }
    }

    public int depth
    {
        get { return depthValue; }
        set
        {
            if (depthValue != value)
            {
                depthValue = value;
                if (registeredPanel != null)
                {
                    registeredPanel.SetDirty();
                }
            }
        }
    }

    public int width
    {
        get { return widthValue; }
        set { SetSize(value, heightValue); }
    }

    public int height
    {
        get { return heightValue; }
        set { SetSize(widthValue, value); }
    }

    /// <summary>
    /// When on, the object's BoxCollider/BoxCollider2D follows the widget's size: it is fitted now,
    /// whenever the size changes, and once when a collider is added later still at its default size.
    /// </summary>
    public bool autoResizeBoxCollider
    {
        get { return fitsCollider; }
        set
        {
            if (fitsCollider != value)
            {
                fitsCollider = value;
                if (value)
                {
                    ResizeCollider();
                }
            }
        }
    }

    /// <summary>
    /// The nearest UIPanel on this object or above it, looked up again on every read so that a move to
    /// another parent is followed; the widget is listed in that panel's widgets.
    /// </summary>
    public UIPanel panel
    {
        get
        {
            UIPanel found = null;
            for (Transform t = transform; t != null; t = t.parent)
            {
                found = t.GetComponent<UIPanel>();
                if (found != null)
                {
                    break;
                }
            }
            if (found != registeredPanel)
            {
                if (registeredPanel != null)
                {
                    registeredPanel.RemoveWidget(this);
                }
                if (found != null)
                {
                    found.AddWidget(this);
                }
                registeredPanel = found;
            }
            return registeredPanel;
        }
    }

    /// <summary>
    /// This widget's draw call, made on first use once the widget has a panel; null without a panel.
    /// </summary>
    public UIDrawCall drawCall
    {
        get
        {
            if (panel == null)
            {
                return null;
            }
            if (ownDrawCall == null)
            {
                ownDrawCall = UIDrawCall.Create(this);
                ApplySorting();
            }
            return ownDrawCall;
        }
    }

    public Sorting sorting
    {
        get { return sortingValue; }
        set
        {
            sortingValue = value;
            ApplySorting();
        }
    }

    // Called by the panel when it rebuilds: the draw call exists and carries the sorting.
    internal void RefreshDrawCall()
    {
        if (drawCall != null)
        {
            ApplySorting();
        }
    }

    void ApplySorting()
    {
        if (sortingValue == null)
        {
            return;
        }
        UIDrawCall dc = drawCall;
        if (dc == null)
        {
            return;
        }
        Renderer r = dc.GetComponent<Renderer>();
        r.sortingLayerName = sortingValue.sortingLayerName;
        r.sortingOrder = sortingValue.sortingOrder;
    }

    protected void SetSize(int w, int h)
    {
        if (w == widthValue && h == heightValue)
        {
            return;
        }
        widthValue = w;
        heightValue = h;
        if (fitsCollider)
        {
            ResizeCollider();
        }
    }

    void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            NGUITools.UpdateWidgetCollider(box, false);
        }
        BoxCollider2D box2D = GetComponent<BoxCollider2D>();
        if (box2D != null)
        {
            NGUITools.UpdateWidgetCollider(box2D, false);
        }
        seenBox = box;
        seenBox2D = box2D;
    }

    // A collider added after the widget was sized is fitted once, unless its size was already set
    // (a size other than the engine's default of one unit).
    void Update()
    {
        if (!fitsCollider)
        {
            return;
        }
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null && box != seenBox)
        {
            seenBox = box;
            if (box.size == Vector3.one)
            {
                NGUITools.UpdateWidgetCollider(box, false);
            }
        }
        BoxCollider2D box2D = GetComponent<BoxCollider2D>();
        if (box2D != null && box2D != seenBox2D)
        {
            seenBox2D = box2D;
            if (box2D.size == Vector2.one)
            {
                NGUITools.UpdateWidgetCollider(box2D, false);
            }
        }
    }

    void OnDestroy()
    {
        if (registeredPanel != null)
        {
            registeredPanel.RemoveWidget(this);
            registeredPanel = null;
        }
        if (ownDrawCall != null)
        {
            Destroy(ownDrawCall.gameObject);
            ownDrawCall = null;
        }
    }
}
