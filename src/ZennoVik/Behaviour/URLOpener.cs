/*
 * Opens a URL on tap: the collider is disabled, the normal URL is opened, and after one second
 * either the failover URL is opened or a network error alert shown, unless the app paused in the
 * meantime, which counts as success. The collider is re-enabled at the end.
 */
using System.Collections;
using UnityEngine;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.UI;

namespace ZennoVik.Behaviour
{
  public class URLOpener : Base
  {
    private bool _succeedOpenURL = false;
    private bool _handleEventSystem = true;
    private bool _useChildLock = true;
    private string _urlNormal = string.Empty;
    private string _urlFailover = string.Empty;

    #region Static method AddComponentTo()
    
    public static URLOpener AddComponentTo(
        Component.Base component,
        string urlNormal,
        string urlFailover,
        bool handleEventSystem = true,
        bool useChildLock = true
      )
    {
      // Add the component to the specify GameObject
      URLOpener urlOpener = component.gameObject.AddComponent<URLOpener>();

      urlOpener.component         = component;
      urlOpener._urlNormal        = urlNormal;
      urlOpener._urlFailover      = urlFailover;
      urlOpener._handleEventSystem = handleEventSystem;
      urlOpener._useChildLock      = useChildLock;

      return urlOpener;
    }
    
    #endregion

    /// <summary>
    /// With useChildLock, the open is passed to Utility.UI.ChildLock as a callback.
    /// </summary>
    public void DidFingerDown(FingerDownEvent e)
    {
      if (_useChildLock)
      {
        Utility.UI.ChildLock(() =>
        {
          this.OpenURL();
        });
      }
      else
      {
        OpenURL();
      }
    }

    public void OpenURL()
    {
      // Reset before opening so only a pause during this attempt counts.
      _succeedOpenURL = false;

      if (_handleEventSystem)
      {
        if (component.gameObject.HasComponent<Collider>())     component.gameObject.GetComponent<Collider>().enabled   = false;
        if (component.gameObject.HasComponent<Collider2D>())   component.gameObject.GetComponent<Collider2D>().enabled = false;
      }

      StartCoroutine(_OpenURLCoroutine());
    }

    private IEnumerator _OpenURLCoroutine()
    {
      // The failover is tried only after a non-empty normal URL has been opened.
      if ((string.Empty != _urlNormal) && ! _succeedOpenURL)
      {
        Application.OpenURL(_urlNormal);

        yield return new WaitForSeconds(1);

        // With a connection and no pause, the failover URL is opened; without a connection an
        // alert is shown instead.
        if (HTTP.isConnected)
        {
          if ((string.Empty != _urlFailover) && !_succeedOpenURL)
          {
            Application.OpenURL(_urlFailover);
          }
        }
        else if (!_succeedOpenURL)
        {
          Utility.UI.AlertNetworkError();
        }
      }

      if (_handleEventSystem)
      {
        if (component.gameObject.HasComponent<Collider>())     component.gameObject.GetComponent<Collider>().enabled   = true;
        if (component.gameObject.HasComponent<Collider2D>())   component.gameObject.GetComponent<Collider2D>().enabled = true;
      }
      
      yield break;
    }

    /// <summary>
    /// Unity calls this when the app pauses; a pause while the coroutine waits marks the open as
    /// successful.
    /// </summary>
    public void OnApplicationPause(bool pauseState)
    {
      if (pauseState && !_succeedOpenURL)
      {
        _succeedOpenURL = true;
      }
    }
  }
}
