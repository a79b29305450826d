/*
 * Renders the objects on the ScreenCapture layer to a PNG file and, when asked, hands that file to
 * an Android Java class for the gallery. A Save overload builds a timestamped path, starts
 * SaveCoroutine and returns the path at once. The coroutine has Init build a temporary
 * orthographic camera under Root/Camera with a RenderTexture, waits until CheckInstance finds it,
 * reads the pixels back in Capture and writes the file. SaveToGallary or Clean then finish,
 * reporting through the stored callback. The camera, texture and callback are held in fields, so
 * one capture should finish before the next starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

namespace ZennoVik
{
    /// <summary>
    /// スクリーンキャプチャマネージャ
    /// </summary>
    public class ScreenCaptureManager : MonoBehaviour
    {
        /// <summary>
        /// 外部ストレージへの保存失敗時のリトライ回数
        /// </summary>
        private const int RETRY_COUNT = 30;

        /// <summary>
        /// 撮影結果を返却するDelegate
        /// </summary>
        public delegate void OnFinishCapure(bool result, string path);

        /// <summary>
        /// キャプチャ完了時のコールバック
        /// </summary>
        private OnFinishCapure onFinishCapture;

        /// <summary>
        /// 一時的なカメラ
        /// </summary>
        private Camera temporaryCamera;

        /// <summary>
        /// レンダリングテクスチャ
        /// </summary>
        private RenderTexture renderTexture;

        //
        // MonoBehaviour methods
        //
        public void Awake()
        {
            // The fixed name makes the object reachable at Permanent/ScreenCaptureManager, the
            // path used by instance. DontDestroyOnLoad keeps it alive across scene changes.
            this.name = "ScreenCaptureManager";
            DontDestroyOnLoad(this.gameObject);
        }

        //
        // select instance
        //
        private static ScreenCaptureManager _instance;

        /// <summary>
        /// このクラスのインスタンス
        /// </summary>
        public static ScreenCaptureManager instance
        {
            get
            {
                if (null == _instance)
                {
					
                    // An existing object under Permanent is reused before a new one is made, so a
                    // second manager is not created while one is present.
                    if (null == GameObject.Find("Permanent/ScreenCaptureManager"))
                    {
                        GameObject module = new GameObject("ScreenCaptureManager");
                        _instance = module.AddComponent<ScreenCaptureManager>();
                        module.transform.parent = Permanent.instance.transform;
                    }
                    else
                    {
                        _instance = GameObject.Find("Permanent/ScreenCaptureManager").GetComponent<ScreenCaptureManager>();
                    }
                }
                return _instance;
            }
            
            set
            {
                if (_instance != value)
                {
                    _instance = value;
                }
            }
        }


        //
        // private methods
        //
        private void Init(Vector2 size, Vector2 center)
        {
            // A zero width or height gives no usable aspect ratio or texture size, so setup stops
            // before any camera or texture is made.
            if(size.x == 0 || size.y == 0)
            {
                Debug.LogError("size cannot specify to zero.");
                return;
            }

            // アスペクト比の算出
            float aspect = size.x / size.y;

            // カメラのサイズを取る
            int cameraSizeInPixel = (int)(size.y / GameObject.Find("Root").GetComponent<UIRoot>().manualHeight * Screen.height);

            // レンダリングテクスチャの作成
            renderTexture = new RenderTexture((int)size.x, (int)size.y, 0);

            // 一時カメラ
            GameObject rootObj = GameObject.Find("Root/Camera");
            // The camera is parented under Root/Camera with center as its local offset, so center
            // shifts the captured area. CheckInstance later looks it up by this name.
            GameObject obj = new GameObject("TemporaryCamera");
            obj.transform.parent = rootObj.transform;
            obj.transform.localPosition = center;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            temporaryCamera = obj.AddComponent<Camera>();
            temporaryCamera.backgroundColor = new Color(1f, 1f, 1f, 0f);
            temporaryCamera.aspect = aspect;
            // Only objects on the ScreenCapture layer are drawn, so anything that should appear in
            // the image must be placed on that layer.
            temporaryCamera.cullingMask = 1 << LayerMask.NameToLayer("ScreenCapture");
            temporaryCamera.clearFlags = CameraClearFlags.Skybox;
            // With near -2 and far 2, this orthographic camera draws objects up to 2 units in
            // front of or behind its own position.
            temporaryCamera.nearClipPlane = -2f;
            temporaryCamera.farClipPlane = 2f;
            temporaryCamera.orthographic = true;
            // orthographicSize is half the view height in world units. Example: size.y 640,
            // manualHeight 1280 and Screen.height 1920 give cameraSizeInPixel (640/1280)*1920 =
            // 960. That makes a size of 960/1920 = 0.5, a view one unit tall, which is
            // size.y/manualHeight rounded down to a whole screen pixel.
            temporaryCamera.orthographicSize = (float)cameraSizeInPixel / Screen.height;
            temporaryCamera.targetTexture = renderTexture;
        }

        private byte[] Capture(Vector2 size)
        {
            // 一時カメラのレンダリング
            temporaryCamera.Render();

            // 一時カメラのレンダリング結果を取得
            Texture2D tex = new Texture2D((int)size.x, (int)size.y, TextureFormat.ARGB32, false);
            // ReadPixels copies from whichever RenderTexture is active, so the camera's target
            // must be made active first; Clean resets it to null afterwards.
            RenderTexture.active = temporaryCamera.targetTexture;
            // Reads size.x by size.y pixels from the bottom-left corner, matching the
            // RenderTexture that Init made with the same size.
            tex.ReadPixels(new Rect(0f, 0f, size.x, size.y), 0, 0);
            tex.Apply();

            // PNG圧縮して画像をbyte配列に変換
            byte[] image = tex.EncodeToPNG();

            // テクスチャを破棄  Alpha付きなので注意
            Texture2D.DestroyImmediate(tex);

            return image;
        }

        private void SaveToTemporary(string path, byte[] image)
        {
            File.WriteAllBytes(path, image);
        }

        private IEnumerator SaveToGallary(string path, bool removeTemporaryFile)
        {
            // 外部ストレージにファイルが保存されるまで待つ
            int retryCount = RETRY_COUNT;
            // Polls every 0.25 s. With RETRY_COUNT 30, the 31st failed check takes retryCount to
            // -1, so it gives up after about 7.5 s, reports false and cleans up.
            while (!File.Exists(path))
            {
                if (--retryCount < 0)
                {
                    if (onFinishCapture != null) onFinishCapture(false, path);

                    Clean(path, removeTemporaryFile:true);
                    yield break;
                }
                yield return new WaitForSeconds(0.25f);
            }

            bool result = false;
            while (!result)
            {
                // The file name without extension and the full path go to the static Save method
                // of this Java class; AndroidJavaClass works only in an Android player.
                AndroidJavaClass cls = new AndroidJavaClass("tv.zennovik.lib.ScreenCapture.Manager");
                cls.CallStatic("Save", System.IO.Path.GetFileNameWithoutExtension(path), path);
                cls.Dispose();
                result = true;
            }

            // Success is reported once the Java call returns, before Clean frees the camera and
            // texture.
            if (onFinishCapture != null) onFinishCapture(true, path);

            // クリア
            Clean(path, removeTemporaryFile: removeTemporaryFile);
        }

        //
        // public methods
        //
        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName)
        {
            // The overload chain fills in defaults: gallery save on, temporary file removed, no
            // callback, full screen size and zero center.
            return Save(albumName, fileName, true);
        }

        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName, bool saveToGallery)
        {
            return Save(albumName, fileName, saveToGallery, true);
        }

        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName, bool saveToGallery, bool removeTemporaryFile)
        {
            return Save(albumName, fileName, saveToGallery, removeTemporaryFile, onFinishCapture:null);
        }

        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName, bool saveToGallery, bool removeTemporaryFile, OnFinishCapure onFinishCapture)
        {
            return Save(albumName, fileName, new Vector2(Screen.width, Screen.height), Vector2.zero, saveToGallery, removeTemporaryFile, onFinishCapture);
        }

        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName, Vector2 size, Vector2 center)
        {
            return Save(albumName, fileName, size, center, saveToGallery:true);
        }

        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName, Vector2 size, Vector2 center, bool saveToGallery)
        {
            return Save(albumName, fileName, size, center, saveToGallery, true);
        }
        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName, Vector2 size, Vector2 center, bool saveToGallery, bool removeTemporaryFile)
        {
            return Save(albumName, fileName, size, center, saveToGallery, removeTemporaryFile, onFinishCapture: null);
        }
        /// <summary>
        /// スクリーンキャプチャを撮影し保存する
        /// </summary>
        public string Save(string albumName, string fileName, Vector2 size, Vector2 center, bool saveToGallery, bool removeTemporaryFile, OnFinishCapure onFinishCapture)
        {
            // The path is returned before the image exists, because the file is written later
            // inside the coroutine; callers that need the outcome should pass onFinishCapture.
            string path = CreateImagePath(albumName, fileName);
            StartCoroutine(SaveCoroutine(path, size, center, saveToGallery, removeTemporaryFile, onFinishCapture));
            return path;
        }

        private IEnumerator SaveCoroutine(string path, Vector2 size, Vector2 center, bool saveToGallery, bool removeTemporaryFile, OnFinishCapure onFinishCapture)
        {
            this.onFinishCapture = onFinishCapture;

            Init(size, center);
            // Init makes no camera for a zero width or height, so the save fails at once.
            if (size.x == 0 || size.y == 0)
            {
                if (onFinishCapture != null) onFinishCapture(false, path);
                yield break;
            }

            // Yields one frame at a time until the camera made by Init can be found together with
            // its target texture.
            while (!CheckInstance())
            {
                yield return 0;
            }

            byte[] image = Capture(size);

            // The PNG is written first in every case, and the gallery step works from this file.
            SaveToTemporary(path, image);

            if (saveToGallery)
            {
                StartCoroutine(SaveToGallary(path, removeTemporaryFile));
            }
            else
            {
                if (instance.onFinishCapture != null) this.onFinishCapture(true, path);

                // Without a gallery step, the camera and texture are freed now, and
                // removeTemporaryFile decides whether the PNG stays.
                Clean(path, removeTemporaryFile);
            }
        }

        private bool CheckInstance()
        {
            // The lookup path matches the object Init creates under Root/Camera, and each further
            // check covers one more piece of that setup.
            if (null == GameObject.Find("Root/Camera/TemporaryCamera"))
            {
                return false;
            }
            else if (null == GameObject.Find("Root/Camera/TemporaryCamera").GetComponent<Camera>())
            {
                return false;
            }
            else if (null == GameObject.Find("Root/Camera/TemporaryCamera").GetComponent<Camera>().targetTexture)
            {
                return false;
            }
            return true;
        }

        private string CreateImagePath(string albumName, string fileName)
        {
            // The timestamp has one-second resolution, so two saves with the same name in the same
            // second get the same path and the later one overwrites the file.
            string filename = string.Format("{0}-{1}.png", fileName, DateTime.Now.ToString("yyyyMMddHHmmss"));

            // 外部ストレージのパスを作成
            if(Application.platform == RuntimePlatform.Android)
            {
                // On Android the file goes into DCIM/albumName under persistentDataPath. Elsewhere
                // albumName is not used and the file sits directly in persistentDataPath.
                filename = string.Format("DCIM/{0}/{1}", albumName, filename);
            }

            string path = string.Format("{0}/{1}", Application.persistentDataPath, filename);

            // ANDROID の場合は、ディレクトリを作成
            if(Application.platform == RuntimePlatform.Android && !Directory.Exists(Path.GetDirectoryName(path)) )
            {
                // Only Android adds a subfolder, so only there can the directory be missing.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            return path;
        }

        private void Clean(string path, bool removeTemporaryFile)
        {
            // The texture is detached from the camera and from RenderTexture.active before it is
            // destroyed, so nothing still renders into it or reads from it.
            if(null != temporaryCamera) temporaryCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
            if(null != temporaryCamera) Destroy(temporaryCamera.gameObject);

            if(removeTemporaryFile) File.Delete(path);
        }

    }
}
