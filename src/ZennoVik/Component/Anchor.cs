/*
 * Pins a component to one of nine screen sides through a UIAnchor. Prepare queues a delegate that
 * maps the side, sets the anchor to run once and turns off the position reset; Perform then zeroes
 * the centred axis after the base setup.
 */
using UnityEngine;
using System.Collections;

namespace ZennoVik.Component
{
  public class Anchor : Base, IInstantiatableInContainer
  {
    public enum Side
    {
      TopLeft,    TopCenter,    TopRight,
      MiddleLeft, MiddleCenter, MiddleRight,
      BottomLeft, BottomCenter, BottomRight
    }
    
    public Side       side;
    public Container  container = null;

    /// <summary>
    /// Created on first access and cached; assignments through the setter are ignored.
    /// </summary>
    public UIAnchor anchor
    {
      get
      {
        if (null == _anchor)
        {
          _anchor = gameObject.AddComponentOnce<UIAnchor>();
        }
        
        return _anchor;
      }
      
      private set {}
    }
    
    private UIAnchor  _anchor;
    
    public override void Prepare()
    {
      this.prepareDelegate += () =>
      {
        this.resetPositionOnPrepare = false;
        
        // Assign the side parameters
        anchor.side = ConvertPanelPositionToUIAnchorSide(this.side);
        anchor.runOnlyOnce = true;
        
        return true;
      };

      base.Prepare();
    }
    
    public override IEnumerator Perform()
    {
      yield return StartCoroutine(base.Perform());

      // Centre columns get x of 0 and middle rows y of 0, keeping the other local coordinate and
      // setting z to 0; for MiddleCenter both assignments run in turn.
      if (this.side == Side.BottomCenter || this.side == Side.MiddleCenter || this.side == Side.TopCenter)
      {
        position = new Vector3(0, transform.localPosition.y, 0);
      }

      if (this.side == Side.MiddleLeft || this.side == Side.MiddleCenter || this.side == Side.MiddleRight)
      {
        position = new Vector3(transform.localPosition.x, 0, 0);
      }

      performed = true;
    }

    /// <summary>
    /// Corners keep their names, TopCenter becomes Top, MiddleLeft Left, MiddleCenter Center,
    /// MiddleRight Right and BottomCenter Bottom; Center is the fallback.
    /// </summary>
    private static UIAnchor.Side ConvertPanelPositionToUIAnchorSide(Side position)
    {
      UIAnchor.Side uiAnchorSide = UIAnchor.Side.Center;

      switch (position)
      {
      case Side.TopLeft:
        uiAnchorSide = UIAnchor.Side.TopLeft;
        break;

      case Side.TopCenter:
        uiAnchorSide = UIAnchor.Side.Top;
        break;

      case Side.TopRight:
        uiAnchorSide = UIAnchor.Side.TopRight;
        break;

      case Side.MiddleLeft:
        uiAnchorSide = UIAnchor.Side.Left;
        break;

      case Side.MiddleCenter:
        uiAnchorSide = UIAnchor.Side.Center;
        break;

      case Side.MiddleRight:
        uiAnchorSide = UIAnchor.Side.Right;
        break;

      case Side.BottomLeft:
        uiAnchorSide = UIAnchor.Side.BottomLeft;
        break;

      case Side.BottomCenter:
        uiAnchorSide = UIAnchor.Side.Bottom;
        break;

      case Side.BottomRight:
        uiAnchorSide = UIAnchor.Side.BottomRight;
        break;
      }

      return uiAnchorSide;
    }
  }
}
