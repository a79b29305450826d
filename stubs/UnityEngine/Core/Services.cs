// Stand-in for the engine's static services: Time (a simulated clock), Application, Screen, Input (keys and
// mouse button 0 from the host), Debug (to standard output), SystemInfo, Caching and the enums they use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledTime += step;
            deltaTime = step * scale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer,
        WindowsEditor
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    // The languages the scripts name. The localization settings asset stores Japanese by number (22).
    public enum SystemLanguage
    {
        English,
        Japanese = 22,
        Unknown
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Set by the host: the player runs as the Android player; only a test sets another platform.
        public static RuntimePlatform platform { get; set; }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor; } }
        public static bool isPlaying { get { return true; } }
        // Set by the host, as are the streaming assets'.
        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        // The project's Assets folder, which the scripts' editor-time paths are built on.
        public static string dataPath { get; set; } = "Assets";
        // The device's language unless the host's --language says another.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
        // Unreachable unless the host's --host gives a server.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        // No browser: the URL is printed (through the log, as the stand-ins of the plug-ins print theirs).
        public static void OpenURL(string url)
        {
            Debug.Log("[OpenURL] " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("[Quit]");
            Engine.quitRequested = true;
        }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(message, stackTrace, type);
            }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message + "\n" + exception.StackTrace);
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.WriteLine(prefix + text);
            Application.Log(text, "", type);
        }
    }

    public enum ScreenOrientation
    {
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public static class Screen
    {
        // Set by the host.
        public static int width { get; set; }
        public static int height { get; set; }
        static ScreenOrientation current = ScreenOrientation.LandscapeLeft;

        // The device is held landscape left. AutoRotation keeps it so: the scripts allow both landscapes.
        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                if (value != ScreenOrientation.AutoRotation)
                {
                    current = value;
                }
            }
        }

        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Player stand-in"; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
        public static int systemMemorySize { get { return 2048; } }
    }

    public static class Caching
    {
        public static bool CleanCache()
        {
            string dir = Path.Combine(Application.persistentDataPath, "AssetBundleCache");
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            return true;
        }
    }

    // The key the scripts name. They take (KeyCode)0 for every key, so no key is 0; a key is its ASCII code.
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static bool mouseHeld;
        static bool queuedHeld;
        static Vector3 queuedPosition;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // Host side: the finger (mouse button 0) at a screen point from the next frame on.
        public static void SetMouse(Vector2 position, bool held)
        {
            queuedPosition = position;
            queuedHeld = held;
        }

        // Host side: a key pressed in the next frame and released in the one after.
        public static void PressKey(KeyCode key)
        {
            queuedKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            mouseHeld = queuedHeld;
            mousePosition = queuedPosition;
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            keysDown.UnionWith(queuedKeys);
            keysUp.ExceptWith(keysDown);
            queuedKeys.Clear();
        }
    }
}
