/*
 * Wraps an NGUI UIPanel. Preparation hides the panel and sets its draw depth, performing shows it
 * at the stored alpha, and subclasses can clip their content to a rectangle.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Tween;

namespace ZennoVik.Component {

public class Panel : Rect, IInstantiatableInPanel {

    private UIPanel _panel;

    #region UI Properties

    [SerializeField]
    private bool _hasSortingOrder = false;
    public bool hasSortingOrder {
        get {
            return _hasSortingOrder;
        }
        set {
            if (_hasSortingOrder != value) {
                _hasSortingOrder = value;
            }
        }
    }

    /// <summary>
    /// Cache for performance.
    /// </summary>
    public UIPanel panel {
        get {
            if (null == _panel) {
                _panel = gameObject.AddComponentOnce<UIPanel>();
            }
            return _panel;
        }
        private set {
            ;
        }
    }

    #endregion

    #region Unity event

    #endregion

    #region Methods

    public override void Prepare()
    {
        prepareDelegate += () =>{
            panel.alpha             = 0f;
            // A container's own depth is used as the panel depth; other panels add the container
            // and parent offsets through CalculateDepth.
            if (this is Container) {
                panel.depth             = depth;
            }
            else {
                panel.depth             = CalculateDepth(depth);
            }
            return true;
        };
        base.Prepare();
    }
    public override IEnumerator Perform()
    {
        yield return StartCoroutine(base.Perform());

        gameObject.RemoveComponent<Rigidbody>();
        // Sets panel.alpha directly rather than through the alpha property, so child Rects are not
        // rescaled here.
        panel.alpha             = this.alpha;
        updateSorting           = true;
    }

    protected void Clipping(Vector2 position, Vector2 size)
    {
        // A soft clip with zero softness gives a hard edge. The region's x and y give its offset,
        // and z and w give its size.
        panel.clipping          = UIDrawCall.Clipping.SoftClip;
        panel.clipSoftness      = Vector2.zero;
        panel.baseClipRegion    = new Vector4(position.x, position.y, size.x, size.y);
    }
    #endregion
}
}
