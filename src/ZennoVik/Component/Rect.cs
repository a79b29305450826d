/*
 * Base for drawable components that have a depth and an alpha. The effective depth adds the
 * enclosing container's depth and the depths of Rect ancestors below that container. The effective
 * alpha multiplies by the parent's alpha. The tween helpers forward to the shared Tween utility,
 * with linear ease and no loop as defaults.
 */
using UnityEngine;
using ZennoVik.Tween;
using ZennoVik.Utility;

namespace ZennoVik.Component {

public class Rect : ZennoVik.Component.Base {
    [SerializeField]
    private int _depth = 0;

    
    [SerializeField]
    private float _alpha = 1f;

    public int depth {
        get {
            return _depth;
        }
        set {
            if (value != _depth) {
                _depth = value;
            }
        }
    }

    /// <summary>
    /// Setting alpha also rescales every Rect below it as its own alpha times the new value; e.g.
    /// a child at 0.5 under a parent set to 0.4 shows at 0.2. Only the immediate value is
    /// multiplied, not the full chain of ancestors.
    /// </summary>
    public float alpha {
        get {
            return _alpha;
        }
        set {
            // The stored value is this object's own alpha, and its NGUI panel or widget receives
            // it unscaled.
            _alpha = value;

            if (this is ZennoVik.Component.Panel) { ((ZennoVik.Component.Panel)this).panel.alpha     = value; }
            if (this is ZennoVik.Component.Sprite) { ((ZennoVik.Component.Sprite)this).sprite.alpha = value; }
            if (this is ZennoVik.Component.Texture) { ((ZennoVik.Component.Texture)this).texture.alpha = value; }
            if (this is ZennoVik.Component.Label) { ((ZennoVik.Component.Label)this).label.alpha     = value; }

            // GetComponentsInChildren includes this object, hence the skip, and by default leaves
            // out inactive children. Children keep their stored alpha, so repeated sets do not
            // compound: a child at 0.5 shows 0.4 when its parent is set to 0.8, and 0.2 when the
            // parent is later set to 0.4.
            ZennoVik.Component.Rect[] rects = gameObject.GetComponentsInChildren<ZennoVik.Component.Rect>();
            foreach (ZennoVik.Component.Rect rect in rects) {
                if (rect == this) { continue; }
                if (rect is ZennoVik.Component.Panel)   { ((ZennoVik.Component.Panel)rect).panel.alpha      = rect.alpha * value; }
                if (rect is ZennoVik.Component.Sprite)  { ((ZennoVik.Component.Sprite)rect).sprite.alpha    = rect.alpha * value; }
                if (rect is ZennoVik.Component.Texture) { ((ZennoVik.Component.Texture)rect).texture.alpha  = rect.alpha * value; }
                if (rect is ZennoVik.Component.Label)   { ((ZennoVik.Component.Label)rect).label.alpha      = rect.alpha * value; }
            }
        }
    }

    /// <summary>
    /// Depth of the nearest Container found among the parents, or 0 when there is none.
    /// </summary>
    public int containerDepth {
        get {
            Container container = gameObject.GetContainerInParents();
            if (null != container) {
                return container.depth;
            }
            return 0;
        }
    }

    /// <summary>
    /// Sums the depths of Rect ancestors up to, but not including, the first Container or non-Rect
    /// parent. For example, take a Sprite of depth 3 under a Panel of depth 1 under a Container: a
    /// child of that Sprite gets 3 + 1 = 4.
    /// </summary>
    public virtual int parentDepth {
        get {
            if (null != parent && parent is Rect && false == parent is Container) {
                return ((Rect)parent).depth + ((Rect)parent).parentDepth;
            }
            else {
                return 0;
            }
        }
    }

    /// <summary>
    /// Uses only the direct parent's stored alpha, and 1 when the parent is missing or is not a
    /// Rect.
    /// </summary>
    public float parentAlpha {
        get {
            if (null != parent && parent is Rect) {
                return ((Rect)parent).alpha;
            }
            else {
                return 1f;
            }
        }
    }

    #region Unity Events
    #endregion

    #region Methods

    /// <summary>
    /// Calculate Depth for UIPanel
    /// </summary>
    /// <remarks>
    /// Don't worry. If you are target in container, result value will be offset containe's depth.
    /// </remarks>
    /// <returns>Depth</returns>
    public int CalculateDepth () {
        return CalculateDepth(depth);
    }
    /// <summary>
    /// Containers return d unchanged, so they act as the base offset. Continuing the example, a
    /// Label of depth 2 in a Container of depth 10 gets 2 + 10 + 4 = 16.
    /// </summary>
    public int CalculateDepth (int d) {
        if (!(this is Container)) {
            d += containerDepth;
            d += parentDepth;
        }
        return d;
    }

    public float CalculateAlpha () {
        return CalculateAlpha(alpha);
    }

    /// <summary>
    /// Multiplies by one level of parent alpha only, so 0.5 under a parent at 0.6 gives 0.3.
    /// </summary>
    public float CalculateAlpha (float d) {
        d *= parentAlpha;
        return d;
    }
    #endregion
    #region Tween Utility
    public void AlphaTo(float alpha, float duration)
    {
        AlphaTo(alpha, duration, EaseType.linear);
    }
    public void AlphaTo(float alpha, float duration, EaseType easeType)
    {
        AlphaTo(alpha, duration, easeType, LoopType.none);
    }
    public void AlphaTo(float alpha, float duration, EaseType easeType, LoopType loopType)
    {
        ZennoVik.Utility.Tween.AlphaTo(this, alpha, duration, easeType, loopType);
    }

    public void FadeIn(float duration)
    {
        FadeIn(duration, EaseType.linear);
    }
    public void FadeIn(float duration, EaseType easeType)
    {
        FadeIn(duration, easeType, LoopType.none);
    }
    /// <summary>
    /// Fades to full alpha 1 unless a target is given; FadeOut likewise defaults to 0.
    /// </summary>
    public void FadeIn(float duration, EaseType easeType, LoopType loopType)
    {
        ZennoVik.Utility.Tween.FadeIn(this, 1f, duration, easeType, loopType);
    }
    public void FadeIn(float to, float duration)
    {
        FadeIn(to, duration, EaseType.linear);
    }
    public void FadeIn(float to, float duration, EaseType easeType)
    {
        FadeIn(to, duration, easeType, LoopType.none);
    }
    public void FadeIn(float to, float duration, EaseType easeType, LoopType loopType)
    {
        ZennoVik.Utility.Tween.FadeIn(this, to, duration, easeType, loopType);
    }

    public void FadeOut(float duration)
    {
        FadeOut(duration, EaseType.linear);
    }
    public void FadeOut(float duration, EaseType easeType)
    {
        FadeOut(duration, easeType, LoopType.none);
    }
    public void FadeOut(float duration, EaseType easeType, LoopType loopType)
    {
        ZennoVik.Utility.Tween.FadeOut(this, 0f, duration, easeType, loopType);
    }
    public void FadeOut(float to, float duration)
    {
        FadeOut(to, duration, EaseType.linear);
    }
    public void FadeOut(float to, float duration, EaseType easeType)
    {
        FadeOut(to, duration, easeType, LoopType.none);
    }
    public void FadeOut(float to, float duration, EaseType easeType, LoopType loopType)
    {
        ZennoVik.Utility.Tween.FadeOut(this, to, duration, easeType, loopType);
    }
    #endregion
}
}
