using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using ValraDex;
using System.Collections;

using Scene = UnityEngine.SceneManagement.Scene;

namespace ValraDex
{
/// <summary>
/// use as an gameobject in scene AlvitroInit, do NOT attach it to specific game objects
/// </summary>
public class AlvitroGlobal : MonoBehaviour
{
	/// <summary>
	/// Set in Awake by the copy that stays; a duplicate that destroys itself leaves it alone.
	/// </summary>
	public static AlvitroGlobal _alvitroGlobal = null;
    public ValraDexUIRoot valraDexUI;

    public VideoPlayer _mIntroPlayer;
    public bool _videoPlayEnd = false;
	/// <summary>
	/// An empty array means the SDK UI shows in every scene; otherwise only in the named scenes.
	/// </summary>
	public string []mainSceneNames = null;

	[HideInInspector]
	public int IconAnchor = 0;

	[HideInInspector]
	public int IconType = 0;

	[HideInInspector]
	public Vector2 IconLocation;

	[HideInInspector]
	public Vector2 IconSize;

	[HideInInspector]
	public float IconInterval;

	public bool saveLog;
	private string logPath;
	// var for each scene
	AsyncOperation async;
    public RawImage _mVideoRawImage;
	public GameObject parentIcon;
	public GameObject markerIcon;
	public Camera camera;

	[HideInInspector]
	public Image endOpImage;
	public Sprite endOpSprite;
	[SerializeField]public float endOpSecondsTime;

    bool verticalFlag = false;
    /// <summary>
    /// Screen width divided by height, used to choose how the landscape intro video fits.
    /// </summary>
    float screenRatio = 1.0f;	
    #region pathChecker
    private string GetStreamingPathForWWW()
    {
        return Application.streamingAssetsPath;
    }

    /// <summary>
    /// Builds a StreamingAssets path, e.g. ("Alvitro/Icon","AlvitroIconApp",".png") gives
    /// "&lt;streamingAssets&gt;/Alvitro/Icon/AlvitroIconApp.png".
    /// </summary>
    private string GetFilePath(string foldPath ,string fileName ,string fileFormat=".mp4")
    {
        string path = GetStreamingPathForWWW();
        string uri;
        if(!String.IsNullOrEmpty(foldPath))
        {	
            uri = path + "/" +foldPath + "/" + fileName+fileFormat;
        }
        else 
        {
            uri = path + "/"+fileName+fileFormat;
        }
        Debug.Log("GetFilePath :"+uri);
        return uri;
        
    }
    #endregion
    public void Awake() 
	{
        // The icon loads run before the duplicate check, so a copy that is about to be destroyed
        // still starts them.
        StartCoroutine(LoadSDKButtonIcon(GetFilePath("Alvitro/Icon","AlvitroIconParent",".png"),parentIcon));
        StartCoroutine(LoadSDKButtonIcon(GetFilePath("Alvitro/Icon","AlvitroIconApp",".png"),markerIcon));
		valraDexUI.ShowSDKUI(false);

		// Relies on this object being tagged "alvitro"; a second tagged object means this one is the
		// extra copy.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("alvitro");
		if (objs.Length > 1)
		{
			Destroy(gameObject);
			return;
		}

		_alvitroGlobal = this;
		SceneManager.activeSceneChanged += ChangedActiveScene;
		DontDestroyOnLoad(gameObject);

		if (saveLog) {
			InitLog ();
		}
	}	


    // Use this for initialization
    void Start()
    {
        InitIntroPlayer();
        _mIntroPlayer.Play();
        PreLoadScene();
    }

    #region InitPlayer

    private void InitIntroPlayer()
    {
        Debug.Log(Screen.orientation);
        int width = Screen.width;
        int height = Screen.height;
        
        // For example 1920x1080 gives 1.78; a wider screen fits horizontally, and 16:9 or narrower
        // fits vertically.
        screenRatio = (float)width/height;

        // The render texture matches the screen size, and the RawImage shows it.
        _mIntroPlayer.targetTexture  = new RenderTexture(width,height,24);

        _mVideoRawImage.texture = _mIntroPlayer.targetTexture;
        _mVideoRawImage.gameObject.SetActive(true);
        string path;
        if (Screen.orientation ==ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight) 
        {
            path  = GetFilePath("Alvitro/OpVideo","AlvitroIntro_Landscape",".mp4");
            if(screenRatio > (16.0f/9.0f))
            {
                _mIntroPlayer.aspectRatio = VideoAspectRatio.FitHorizontally;
            }
            else 
            {
                _mIntroPlayer.aspectRatio = VideoAspectRatio.FitVertically;
                verticalFlag = true;
            }

        }
        else
        {
            path = GetFilePath("Alvitro/OpVideo","AlvitroIntro_Portrait",".mp4");
            _mIntroPlayer.aspectRatio = VideoAspectRatio.FitHorizontally;

        }
        Debug.Log("videoPath: " +path);
        _mIntroPlayer.url = path;
        _mIntroPlayer.loopPointReached += IntroVideoPlayEnd;

        // Video audio is routed to the AudioSource on this same object, which must exist.
        _mIntroPlayer.controlledAudioTrackCount = 1;
        _mIntroPlayer.SetTargetAudioSource(0,GetComponent<AudioSource>());
    }

    private void IntroVideoPlayEnd(VideoPlayer vp)
    {
        // The next scene may only activate once this sets _videoPlayEnd, either straight away or
        // after the end image.
        StartCoroutine(LoadOpEndImage());
        
    }


    #endregion
	private void PreLoadScene()
    {
        StartCoroutine(LoadSceneAsync());
    }

	IEnumerator LoadSceneAsync()
    {
        // Loads build index 0 unless that is already the active scene, in which case it loads 1.
        if(SceneManager.GetActiveScene().buildIndex != 0)
        {
        async = SceneManager.LoadSceneAsync(0);

        }
        else
        {
            async = SceneManager.LoadSceneAsync(1);
        }
        // Unity holds an async load at progress 0.9 until activation is allowed, so the scene
        // waits for the intro to finish.
        async.allowSceneActivation = false;
        while(!async.isDone)
        {
            
            if(async.progress >= 0.9f &&_videoPlayEnd)
            {
                async.allowSceneActivation = true;
				endOpImage.gameObject.SetActive(false);
            }

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
    }

	IEnumerator LoadSDKButtonIcon(string path,GameObject button)
	{
		WWW www = new WWW(path);
		yield return www;

		if(!String.IsNullOrEmpty(www.error))
		{
        	Debug.Log(www.error);
		}
		else if(www.isDone) 
		{
			// The icon is assumed to be 180x180; LoadImageIntoTexture resizes the texture to the
			// image, but the sprite rect stays 180x180.
			Texture2D tex = new Texture2D(180,180);
			www.LoadImageIntoTexture(tex);
			Sprite sprite = Sprite.Create(tex,new Rect(0,0,180,180),Vector2.zero);

			button.GetComponent<Image>().sprite = sprite;
		}
	}

	/// <summary>
	/// Throws if no AlvitroGlobal has run Awake yet.
	/// </summary>
	public static void ShowSDKUI(bool bShow) {
		Debug.Log ("ShowSDKUI " + bShow);
		_alvitroGlobal.valraDexUI.ShowSDKUI (bShow);
	}

	void ChangedActiveScene(Scene current, Scene next){

		// Any scene other than AlvitroInit tries a login; AlvitroHelper.Login ignores the call when
		// already logged in or a login is pending.
		if (!next.name.Equals("AlvitroInit") && !ValraDex.AlvitroHelper.IsLogged) {
			AlvitroHelper.Login ();
		}
		
		string currentName = current.name;
		string nextName = next.name;
		//current scene is main scene, show sdk ui
		if(mainSceneNames.Length == 0){
			valraDexUI.ShowSDKUI(true);
		}
		else{
			if(mainSceneNames.ToList().IndexOf(nextName) < 0){
				valraDexUI.ShowSDKUI(false);
			}
			else{
				valraDexUI.ShowSDKUI(true);
				if (!AlvitroHelper.IsLogged) {
					AlvitroHelper.Login ();
				}
			}
		}
	}

	IEnumerator LoadOpEndImage()
    {
		_mVideoRawImage.gameObject.SetActive(false);
		if (endOpSprite == null) 
		{
			_videoPlayEnd = true;
			yield return null;
		}
		else 
		{
			endOpImage.GetComponent<Image>().sprite = endOpSprite;
			endOpImage.gameObject.SetActive(true);
			// Realtime wait, so the end image stays up for the full time even when timeScale is 0.
			yield return new WaitForSecondsRealtime(endOpSecondsTime);
			_videoPlayEnd = true;
		}
    }

	void InitLog() {
		// The log file is replaced on each launch, and every later log line is appended to it.
		logPath = Application.persistentDataPath + "/outLog.txt";

		//clean last log file;
		if (File.Exists (logPath)) {
			File.Delete (logPath);
		}
		Application.logMessageReceived += HandleLog;
	}

	// log to file in iphone/android in order to catch exception and optimize for qa/help problem locating
	void HandleLog(string logString, string stackTrace, LogType type)
	{			
		// Opens and closes the file for each message; only the message text is written, not the
		// stack trace or the log type.
		using (StreamWriter sw = new StreamWriter(logPath,true,Encoding.UTF8))
			sw.WriteLine("ValraDex: " + logString);
	}
}
}
