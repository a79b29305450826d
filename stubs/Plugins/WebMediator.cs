// Stand-in for WebMediator (the web view plug-in: a native web view laid over the game screen). There
// is no browser: it prints the margins it is given, each URL it is asked to load and each show and hide,
// fetches an http(s) page while the network is reachable, and reports a finished load to onLoadComplete
// on a later frame. The project only ever gives a top margin: 156 for the recommendation page, 140 for
// the links page and 320 for the menu's movie.
using System;
using UnityEngine;

public class WebMediator : MonoBehaviour
{
    // Called when a page has finished loading. The menu's movie play button sets it to Show, so the view
    // shows once the movie's page is in; the movie's close button clears it.
    public static Action onLoadComplete;

    private static WebMediator instance;
    private static bool loading = false;
    private static WWW page;

    public static string url { get; private set; }

    // Makes the web view object once; it lives across scenes.
    public static void Install()
    {
        if (null != instance)
        {
            return;
        }
        GameObject go = new GameObject("WebMediator");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<WebMediator>();
    }

    // Margins in screen pixels between the screen's edges and the view's.
    public static void SetMargin(int left, int top, int right, int bottom)
    {
        Debug.Log("WebMediator: SetMargin " + left + " " + top + " " + right + " " + bottom);
    }

    // A web page is fetched while the network is reachable (through the player's --host setting, from the
    // content server stand-in); its load finishes when the answer is in.
    public static void LoadUrl(string url)
    {
        WebMediator.url = url;
        loading = true;
        if (null != page)
        {
            page.Dispose();
        }
        page = url.StartsWith("http") && Application.internetReachability != NetworkReachability.NotReachable ? new WWW(url) : null;
        Debug.Log("WebMediator: LoadUrl " + url);
    }

    public static void Show()
    {
        Debug.Log("WebMediator: Show");
    }

    public static void Hide()
    {
        Debug.Log("WebMediator: Hide");
    }

    private void Update()
    {
        if (!loading || (null != page && !page.isDone))
        {
            return;
        }
        if (null != page)
        {
            Debug.Log("WebMediator: loaded " + url + (null == page.error ? "" : " (" + page.error + ")"));
            page.Dispose();
            page = null;
        }
        loading = false;
        if (null != onLoadComplete)
        {
            onLoadComplete();
        }
    }
}
