/*
 * Turns a component into a clipped scroll view. Start wraps the object in a new "Outer" parent
 * that takes over its original transform and carries a UIPanel soft-clip rectangle of clipSize, so
 * the inner object's position becomes the scroll offset inside that window. Finger down, move and
 * up callbacks drag that offset, limit it to half the gap between colliderSize and clipSize, and
 * animate it back when released outside that range; ScrollTo and DoMove move it through named
 * sequences. After each move ScaleUpCenter can enlarge the child nearest the centre, and
 * ApplyClippingForAnime passes the panel's world clip rectangle to Anime meshes through material
 * properties. The move and finger handlers read colliderSize.Value, which Start fills in when it
 * was not given.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;
using ZennoVik.Utility;

namespace ZennoVik.Behaviour
{
  public class ScrollableContent : Base
  {
    /// <summary>
    /// Horizontal and Vertical lock the other axis while dragging or moving; Unrestricted locks
    /// neither.
    /// </summary>
    public enum ScrollAxis
    {
      Horizontal = 1,
      Vertical   = 2,
      Unrestricted = 3
    }
    
    /// <summary>
    /// Bit flags: a vertical bit and a horizontal bit are OR-ed into the nine combined positions,
    /// and ScrollTo tests each bit on its own.
    /// </summary>
    public enum ScrollPosition
    {
      Top     = (1 << 0),
      Middle  = (1 << 1),
      Bottom  = (1 << 2),
      Left    = (1 << 3),
      Center  = (1 << 4),
      Right   = (1 << 5),
      
      TopLeft       = (Top | Left),
      TopCenter     = (Top | Center),
      TopRight      = (Top | Right),
      MiddleLeft    = (Middle | Left),
      MiddleCenter  = (Middle | Center),
      MiddleRight   = (Middle | Right),
      BottomLeft    = (Bottom | Left),
      BottomCenter  = (Bottom | Center),
      BottomRight   = (Bottom | Right)
    }

    public ScrollAxis scrollAxis;
    /// <summary>
    /// Size of the visible window; it becomes the panel's clip region and, compared with
    /// colliderSize, sets the scroll limit.
    /// </summary>
    public Vector2 clipSize;
    private UIPanel panel = null;
    private Vector3 cachedWorldPosition = Vector3.zero;
    
    /// <summary>
    /// Size of the scrollable content; when null at Start it is filled from the collider's current
    /// size, otherwise it is applied to the collider.
    /// </summary>
    public Vector2? colliderSize = null;

    /// <summary>
    /// Panel depth override; when null, Start copies the depth from a Rect, UIWidget or UIPanel on
    /// this object, checked in that order.
    /// </summary>
    public int? depth = null;
    
    /// <summary>
    /// When true, children are rescaled after each move so the one nearest the window centre is
    /// enlarged.
    /// </summary>
    public bool isScaleUpCenter;
    
    /// <summary>
    /// World-space point of the last finger sample; set on finger down and after each drag step so
    /// the next step can compute the delta.
    /// </summary>
    private Vector3        previousFingerPosition;
    private ZennoVik.Component.Base.DidFingerMoveDelegate callback;
    
    private Camera cachedCamera = null;
    
    /// <summary>
    /// When false, a move that would push the offset past the scroll limit on an axis keeps that
    /// axis unchanged instead.
    /// </summary>
    public bool allowProtrudeMove = true;
    
    /// <summary>
    /// Coroutine run once by Unity; Update, the finger callbacks and ApplyClippingForAnime depend
    /// on the panel and colliderSize it sets up.
    /// </summary>
    public IEnumerator Start()
    {
      // Create the outer GameObject and rebuild the hierarchy.
      GameObject parent = component.gameObject.transform.parent.gameObject;
      // The new parent is a sibling named after this object with "(Clone)" removed and "Outer"
      // appended, placed at the parent's origin with unit scale and no rotation.
      GameObject outer  = new GameObject(component.gameObject.name.Replace("(Clone)", string.Empty) + "Outer");
      outer.transform.parent        = parent.transform;
      outer.transform.localPosition = Vector3.zero;
      outer.transform.localScale    = Vector3.one;
      outer.transform.localRotation = Quaternion.identity;
      
      // Save the transform value into the outer GameObject.
      ZennoVik.Component.Rect outerRect = outer.AddComponentOnce<ZennoVik.Component.Rect>();
      // The outer object takes over the original placement so the content keeps its on-screen
      // position once it is reset below.
      outerRect.position = component.position;
      outerRect.scale    = component.scale;
      outerRect.rotation = component.rotation;
      
      // Update the transform value and hierarchy for thie GameObject.
      component.gameObject.transform.parent = outer.transform;
      // From here on component.position is the scroll offset relative to the outer object; z is
      // kept as it was.
      component.position = new Vector3(0f, 0f, component.position.z);
      component.scale    = Vector3.one;
      component.rotation = Vector3.zero;
      
      if (this.colliderSize != null)
      {
        // Inside this branch HasValue is true, so the given size is cast to Vector3 with z of 0.
        component.boxColliderSize = this.colliderSize.HasValue ? (Vector3) this.colliderSize.Value : default(Vector3);
      }
      else
      {
        this.colliderSize = component.boxColliderSize;
      }
      
      // Check the GameObject already has the Collider component or wait.
      if (component.dimensionMode == DimensionMode.Unity2D) // As the 2D
      {
        // Adds a collider and waits a frame, repeating until one is found, so the finger callbacks
        // below are registered only after a collider exists.
        while (null == component.gameObject.GetComponent<Collider2D>())
        {
          component.AddBoxCollider2D(true);
          yield return 0;
        }
      }
      else
      {
        while (null == component.gameObject.GetComponent<Collider>())
        {
          component.AddBoxCollider(true);
          yield return 0;
        }
      }
      
      // Register callback
      component.didFingerMoveDelegate += DidFingerMoveCallback;
      component.didFingerDownDelegate += DidFingerDownCallback;
      component.didFingerUpDelegate   += DidFingerUpCallback;
      
      // Add UIPanel to the outer game object and set parameters.
      panel = outer.AddComponent<UIPanel>();
      
      // The clip region is centred on the outer object's origin, which holds the content's
      // original position; e.g. clipSize (400, 300) gives a 400 by 300 window around that point.
      panel.baseClipRegion = new Vector4(
        0.0f, 0.0f, clipSize.x, clipSize.y
      );
      
      // Soft clipping with zero softness cuts children at a hard edge.
      panel.clipping        = UIDrawCall.Clipping.SoftClip;
      panel.clipSoftness    = Vector2.zero;
      
      if (depth != null)
      {
        panel.depth = depth.Value;
      }
      else
      {
        // With no explicit depth and none of these components, the panel keeps its default depth.
        if (gameObject.HasComponent<ZennoVik.Component.Rect>())
        {
          panel.depth = gameObject.GetComponent<ZennoVik.Component.Rect>().depth;
        }
        else if (gameObject.HasComponent<UIWidget>())
        {
          panel.depth = gameObject.GetComponent<UIWidget>().depth;
        }
        else if (gameObject.HasComponent<UIPanel>())
        {
          panel.depth = gameObject.GetComponent<UIPanel>().depth;
        }
      }

      panel.clipOffset = Vector2.zero;
      
      // Listen the onClipMove event to move the anime.
      panel.onClipMove = (_panel) =>
      {
        this.ApplyClippingForAnime();
      };
      
      panel.SetDirty();
      
      // Seeds the change check in Update so it fires only on later movement.
      cachedWorldPosition = transform.position;
      
      cachedCamera = GameObject.Find("Root/Camera").GetComponent<Camera>();
      
      yield return 0;
      
      this.ApplyClippingForAnime();
      
      yield break;
    }
    
    /// <summary>
    /// Moving the whole scroller in the world also changes the world clip region, so it is
    /// recomputed whenever the transform moves, once Start has set the panel up.
    /// </summary>
    public void Update()
    {
      if (null != panel && cachedWorldPosition != transform.position)
      {
        this.ApplyClippingForAnime();
        
        cachedWorldPosition = transform.position;
      }
    }
    
    /// <summary>
    /// Animates the content to an edge: Top sets the y offset to -(colliderSize.y - clipSize.y)/2
    /// and Bottom to the positive value; Left sets x to +(colliderSize.x - clipSize.x)/2 and Right
    /// to the negative. Middle and Center have no branch and leave that axis at 0. For example
    /// colliderSize (1000, 800), clipSize (400, 400) and TopLeft give (300, -200).
    /// </summary>
    public void ScrollTo(ScrollPosition scrollPosition)
    {
      Vector2 position = Vector2.zero;
      Vector2 currentColliderSize = this.colliderSize.Value;

      if (((int) scrollPosition & (int) ScrollPosition.Top) > 0)
      {
        position.y = -1f * (currentColliderSize.y - clipSize.y) / 2f;
      }

      if (((int) scrollPosition & (int) ScrollPosition.Bottom) > 0)
      {
        position.y = 1f * (currentColliderSize.y - clipSize.y) / 2f;
      }

      if (((int) scrollPosition & (int) ScrollPosition.Left) > 0)
      {
        position.x = 1f * (currentColliderSize.x - clipSize.x) / 2f;
      }

      if (((int) scrollPosition & (int) ScrollPosition.Right) > 0)
      {
        position.x = -1f * (currentColliderSize.x - clipSize.x) / 2f;
      }

      // The move takes 0.25 seconds and the 0.3 second wait lets it finish before children are
      // rescaled for the target.
      component.sequence.InitOrLoad("scrollToMove").
        Add(() =>
        {
          component.MoveTo(position, 0.25f);
        }).
        Wait(0.3f).
        Add(() =>
        {
          ScaleUpCenter(position);
        }).
        Run();
    }
    
    /// <summary>
    /// Builds a property block holding the world clip rectangle and sets it on the MeshRenderer of
    /// each Anime child's partsRoot, skipping those without one. It runs after Start, from
    /// onClipMove and whenever Update sees the scroller move.
    /// </summary>
    public void ApplyClippingForAnime()
    {
      MaterialPropertyBlock properties = new MaterialPropertyBlock();

      properties.SetFloat ("_HasClipping", 1f);
      properties.SetVector("_ClipRegion",  CalculateClipRegion());

      foreach (Anime anime in component.GetComponentsInChildren<Anime>())
      {
        if (null != anime.partsRoot.GetComponent<MeshRenderer>())
        {
          anime.partsRoot.GetComponent<MeshRenderer>().SetPropertyBlock(properties);
        }
      }
    }
    
    /// <summary>
    /// Returns the panel clip rectangle in world space as (left, top, right, bottom); e.g.
    /// baseClipRegion (0, 0, 400, 300) gives local corners (-200, 150) and (200, -150), which
    /// TransformPoint carries through the outer object's position, rotation and scale.
    /// </summary>
    private Vector4 CalculateClipRegion()
    {
      // The panel's clip region holds its centre (x, y) and size (z, w).
      Vector2 localTopLeftPosition = new Vector2(
        panel.baseClipRegion.x - panel.baseClipRegion.z / 2f, panel.baseClipRegion.y + panel.baseClipRegion.w / 2f
      );
      
      Vector2 localBottomRightPosition = new Vector2(
        panel.baseClipRegion.x + panel.baseClipRegion.z / 2f, panel.baseClipRegion.y - panel.baseClipRegion.w / 2f
      );
      
      Vector2 worldTopLeftPosition = panel.transform.TransformPoint(
        localTopLeftPosition
      );
      
      Vector2 worldBottomRightPosition = panel.transform.TransformPoint(
        localBottomRightPosition
      );

      return new Vector4(
        worldTopLeftPosition.x,
        worldTopLeftPosition.y,
        worldBottomRightPosition.x,
        worldBottomRightPosition.y
      );
    }
    
    /// <summary>
    /// Each child's scale is max(0.75, 1.5 - |offset + child position| / 400) on the scroll axis: a
    /// child under the window centre gets 1.5, one 200 units away 1.0, and one 300 or more away
    /// 0.75. Only the largest child keeps its scale, the first one winning ties, and the others are
    /// set to 0.75. With Unrestricted no scale is computed, but the comparison still runs.
    /// </summary>
    private void ScaleUpCenter(Vector3 position)
    {
      // Set the scaling of children
      if (isScaleUpCenter)
      {
        ZennoVik.Component.Base preservedChild = null;

        for (int i = 0; i < component.transform.childCount; i++)
        {
          ZennoVik.Component.Base child = component.transform.GetChild(i).gameObject.GetComponent<ZennoVik.Component.Base>();

          // Panel children carry a depth boost of int(scale * 10); the old boost is removed here
          // and the new one added at the end of the loop, e.g. 1.5 gives 15 and 0.75 gives 7.
          if (child is Panel)
          {
            ((Panel) child).panel.depth -= (int) (child.scale.x * 10);
          }
          
          switch (scrollAxis)
          {
          case ScrollAxis.Horizontal:

            child.scale = new Vector3(
              Mathf.Max(0.75f, 1.5f - Mathf.Abs(position.x + child.position.x) / 400f),
              Mathf.Max(0.75f, 1.5f - Mathf.Abs(position.x + child.position.x) / 400f),
              1f
            );

            break;

          case ScrollAxis.Vertical:

            child.scale = new Vector3(
              Mathf.Max(0.75f, 1.5f - Mathf.Abs(position.y + child.position.y) / 400f),
              Mathf.Max(0.75f, 1.5f - Mathf.Abs(position.y + child.position.y) / 400f),
              1f
            );

            break;
          }

          if (preservedChild == null)
          {
            preservedChild = child;
          }
          else
          {
            if (child.scale.x > preservedChild.scale.x)
            {
              // The replaced child's depth boost follows its scale down to 0.75.
              if (preservedChild is Panel)
              {
                ((Panel) preservedChild).panel.depth -= (int) (preservedChild.scale.x * 10) - (int) (0.75f * 10);
              }
              preservedChild.scale = new Vector3(0.75f, 0.75f, 1f);
              preservedChild       = child;
            }
            else
            {
              // Smaller children drop to 0.75 before their boost is re-added, so they end with a
              // boost of 7.
              child.scale = new Vector3(0.75f, 0.75f, 1f);
            }
          }
          
          if (child is Panel)
          {
            ((Panel) child).panel.depth += (int) (child.scale.x * 10);
          }
        }
      }
    }
    
    public void DoMove(Vector3 moveAmount)
    {
      DoMove(moveAmount, 0.5f);
    }

    /// <summary>
    /// Moves by moveAmount from the current offset over duration seconds, then rescales children
    /// for the target.
    /// </summary>
    public void DoMove(Vector3 moveAmount, float duration)
    {
      Vector2 currentColliderSize = this.colliderSize.Value;
      Vector3 currentPosition     = this.component.position;
      Vector3 position = currentPosition + moveAmount;
      
      // Keeps the axis not being scrolled at its current value; Unrestricted keeps both moved
      // components.
      switch (scrollAxis)
      {
      case ScrollAxis.Horizontal:

        position.y = component.position.y;
        break;

      case ScrollAxis.Vertical:

        position.x = component.position.x;
        break;
        
      }
      
      if (! allowProtrudeMove)
      {
        // The limit on each axis is half the gap between content and window; with colliderSize.x
        // 1000 and clipSize.x 400, any target beyond ±300 leaves x where it is.
        if ((currentColliderSize.x - clipSize.x) / 2f < Mathf.Abs(position.x))
        {
          position.x = component.position.x;
        }

        if ((currentColliderSize.y - clipSize.y) / 2f < Mathf.Abs(position.y))
        {
          position.y = component.position.y;
        }
      }
      
      // While a sequence named DoMove exists, new requests are dropped rather than queued.
      if (component.sequence.Exists("DoMove"))
      {
        return;
      }

      // The extra 0.05 seconds of wait lets MoveTo finish before ScaleUpCenter runs.
      component.sequence.InitOrLoad("DoMove").
        Add(() =>
        {
          component.MoveTo(position, duration);
        }).
        Wait(duration + 0.05f).
        Add(() =>
        {
          ScaleUpCenter(position);
        }).
        Run();
    }
    
    /// <summary>
    /// Drags without animation: the current and previous finger points are both converted into the
    /// content's local space, their difference is added to the offset, and then the axis lock and
    /// the protrude limit apply as in DoMove.
    /// </summary>
    private void DidFingerMoveCallback(FingerMotionEvent ev)
    {
      Vector2 currentColliderSize = this.colliderSize.Value;
      Vector3 worldPoint    = GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position);
      Vector3 currentPosition  = component.position;
      Vector3 currentPoint  = component.WorldPointToLocalPoint(worldPoint);
      Vector3 previousPoint = component.WorldPointToLocalPoint(previousFingerPosition);
      Vector3 position      = currentPosition + (currentPoint - previousPoint);

      if (scrollAxis == ScrollAxis.Horizontal)
      {
        position.y = component.position.y;
      }
      else if (scrollAxis == ScrollAxis.Vertical)
      {
        position.x = component.position.x;
      }
      
      if (! allowProtrudeMove)
      {
        if ((currentColliderSize.x - clipSize.x) / 2f < Mathf.Abs(position.x))
        {
          position.x = component.position.x;
        }

        if ((currentColliderSize.y - clipSize.y) / 2f < Mathf.Abs(position.y))
        {
          position.y = component.position.y;
        }
      }
      
      component.position = position;
      // Stored in world space, matching what DidFingerDownCallback stores.
      previousFingerPosition    = worldPoint;

      ScaleUpCenter(position);
    }
    
    /// <summary>
    /// While the finger is down, the collider's cross-axis extent is set to a fixed value, height
    /// for Horizontal and width for Vertical; DidFingerUpCallback restores colliderSize.
    /// </summary>
    private void DidFingerDownCallback(FingerDownEvent ev)
    {
      switch (scrollAxis)
      {
      case ScrollAxis.Horizontal:

        this.component.boxColliderSize = new Vector3(this.component.boxColliderSize.x, 3072f);
        break;
        
      case ScrollAxis.Vertical:

        this.component.boxColliderSize = new Vector3(4544f, this.component.boxColliderSize.y);
        break;
        
      }

      previousFingerPosition = GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position);
    }
    
    /// <summary>
    /// Restores the collider, then, when the offset lies beyond the limit on a scrolled axis,
    /// animates it back to the limit with the same sign; e.g. limit 300 and x of -420 returns to
    /// -300 over 0.25 seconds.
    /// </summary>
    private void DidFingerUpCallback(FingerUpEvent ev)
    {
      bool           rollback = false;

      component.boxColliderSize = this.colliderSize ?? new Vector3();
      
      Vector2 currentColliderSize = this.colliderSize.Value;
      
      if ((ScrollAxis.Horizontal == scrollAxis || ScrollAxis.Unrestricted == scrollAxis) &&
        (((currentColliderSize.x - clipSize.x) / 2f < Mathf.Abs(component.position.x)))
      )
      {
        rollback = true;
      }
      
      if ((ScrollAxis.Vertical == scrollAxis || ScrollAxis.Unrestricted == scrollAxis) &&
        (((currentColliderSize.y - clipSize.y) / 2f < Mathf.Abs(component.position.y)))
      )
      {
        rollback = true;
      }
      
      if (rollback)
      {
        Vector3 position = component.position;
        
        switch (scrollAxis)
        {
        case ScrollAxis.Horizontal:

          position.x = (currentColliderSize.x - clipSize.x) / 2f * ((component.position.x < 0) ? -1f : 1f);
          
          break;

        case ScrollAxis.Vertical:

          position.y = (currentColliderSize.y - clipSize.y) / 2f * ((component.position.y < 0) ? -1f : 1f);
          
          break;
        }

        // Rollback
        component.sequence.InitOrLoad("rollbackMove").
          Add(() =>
          {
            component.MoveTo(position, 0.25f);
          }).
          Wait(0.26f).
          Add(() =>
          {
            ScaleUpCenter(position);
          }).
          Run();
      }

    }
    
    #region Static method AddComponentTo()

    /// <summary>
    /// Adds the behaviour and fills its settings; the shorter overloads default colliderSize and
    /// depth to null, isScaleUpCenter to false and allowProtrudeMove to true. The values are set
    /// before Unity calls Start.
    /// </summary>
    public static ScrollableContent AddComponentTo(
      ZennoVik.Component.Base component,
      ScrollAxis  scrollAxis,
      Vector2     clipSize
    )
    {
      return ScrollableContent.AddComponentTo(
        component,
        scrollAxis,
        clipSize,
        null
      );
    }
    
    public static ScrollableContent AddComponentTo(
      ZennoVik.Component.Base component,
      ScrollAxis  scrollAxis,
      Vector2     clipSize,
      Vector2?    colliderSize
    )
    {
      return ScrollableContent.AddComponentTo(
        component,
        scrollAxis,
        clipSize,
        colliderSize,
        null
      );
    }
    
    public static ScrollableContent AddComponentTo(
      ZennoVik.Component.Base component,
      ScrollAxis  scrollAxis,
      Vector2     clipSize,
      Vector2?    colliderSize,
      int?        depth
    )
    {
      return ScrollableContent.AddComponentTo(
        component,
        scrollAxis,
        clipSize,
        colliderSize,
        depth,
        false
      );
    }
    
    public static ScrollableContent AddComponentTo(
      ZennoVik.Component.Base component,
      ScrollAxis  scrollAxis,
      Vector2     clipSize,
      Vector2?    colliderSize,
      int?        depth,
      bool        isScaleUpCenter
    )
    {
      return ScrollableContent.AddComponentTo(
        component,
        scrollAxis,
        clipSize,
        colliderSize,
        depth,
        isScaleUpCenter,
        true
      );
    }
    
    public static ScrollableContent AddComponentTo(
      ZennoVik.Component.Base component,
      ScrollAxis  scrollAxis,
      Vector2     clipSize,
      Vector2?    colliderSize,
      int?        depth,
      bool        isScaleUpCenter,
      bool        allowProtrudeMove
    )
    {
      ScrollableContent scrollableContent = component.gameObject.AddComponent<ScrollableContent>();

      scrollableContent.component = component;
      scrollableContent.scrollAxis       = scrollAxis;
      scrollableContent.colliderSize     = colliderSize;
      scrollableContent.clipSize         = clipSize;
      scrollableContent.depth            = depth;
      scrollableContent.isScaleUpCenter  = isScaleUpCenter;
      scrollableContent.allowProtrudeMove = allowProtrudeMove;

      return scrollableContent;
    }
    
    #endregion
    
    public void ActivateCollider()
    {
      ChangeColliderStatus(true);
    }

    public void DeactivateCollider()
    {
      ChangeColliderStatus(false);
    }
    
    /// <summary>
    /// Enables or disables the collider that matches dimensionMode; does nothing if that collider
    /// is missing.
    /// </summary>
    private void ChangeColliderStatus(bool status)
    {
      if (DimensionMode.Unity2D == component.dimensionMode) // As the 2D
      {
        if (null != component.gameObject.GetComponent<Collider2D>())
        {
          component.gameObject.GetComponent<Collider2D>().enabled = status;
        }
      }
      else
      {
        if (null != component.gameObject.GetComponent<Collider>())
        {
          component.gameObject.GetComponent<Collider>().enabled = status;
        }
      }
    }
    
  }
}
