// The start: plays the engine host's part. It sets the engine up as the Android player (paths, screen,
// language, server hosts), registers the scenes, starts build index 0 and runs the player's commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Host
    {
        // The repository the player was built from (its data folders live there).
        public static string RepoRoot()
        {
            return typeof(Host).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
        }

        // Reads the options (see README) and prepares the engine; returns the command file, if one was given.
        public static string Setup(string[] args)
        {
            string repo = RepoRoot();
            Application.platform = RuntimePlatform.Android;
            Application.streamingAssetsPath = Path.Combine(repo, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "player-data");
            Resources.root = Path.Combine(repo, "Resources");
            // The size the game lays out for (2272 x 1536, the height its UIRoot uses).
            Screen.width = 2272;
            Screen.height = 1536;
            string commandFile = null;
            string server = null;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : "";
                switch (args[i])
                {
                    case "--language":
                        Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), value, true);
                        i++;
                        break;
                    case "--screen":
                        string[] size = value.Split('x');
                        Screen.width = int.Parse(size[0]);
                        Screen.height = int.Parse(size[1]);
                        i++;
                        break;
                    case "--data":
                        Application.persistentDataPath = Path.GetFullPath(value);
                        i++;
                        break;
                    case "--host":
                        // [HOST=]127.0.0.1:PORT: a host named before "=" is pointed there too.
                        server = value.Substring(value.IndexOf('=') + 1);
                        if (value.IndexOf('=') > 0)
                        {
                            WWW.hostRedirects[value.Substring(0, value.IndexOf('='))] = server;
                        }
                        i++;
                        break;
                    case "--resources":
                        Resources.root = Path.GetFullPath(value);
                        i++;
                        break;
                    default:
                        commandFile = args[i];
                        break;
                }
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            Engine.scriptAssemblies.Add(typeof(ValraDex.AlvitroGlobal).Assembly);
            Engine.scriptAssemblies.Add(typeof(com.zenvalor.alvitro.sdk.open.AlvitroUnityAdapter).Assembly);
            if (server != null)
            {
                PointServerHosts(server);
            }
            Scenes.Register();
            Prefabs.Register();
            return commandFile;
        }

        // Sends the requests for the code's server hosts to the local server at address ("127.0.0.1:PORT"), and
        // makes the network reachable: content.example with its api., www., wv. and stage. hosts, the app
        // menu's and the menu's service hosts, the Slack hooks, and the asset-bundle hosts of BuildSetting.
        static void PointServerHosts(string address)
        {
            foreach (string domain in new[] { "content.example", "appmenu.example", "service.example", "hooks.slack.com" })
            {
                WWW.hostRedirects[domain] = address;
            }
            ZennoVik.Setting.BuildSetting build = ZennoVik.Setting.BuildSetting.instance;
            foreach (string url in new[] { build.URLProductionCDN, build.URLProductionRaw, build.URLDevelopmentCDN, build.URLDevelopmentRaw })
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    WWW.hostRedirects[uri.Host] = address;
                }
            }
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        // Starts build index 0, as the engine does at launch, and runs its first frame.
        public static void Start()
        {
            SceneManager.StartPlayer(0);
            Engine.Step();
        }

        // A screen point given as "X Y" or as a GameObject path (its screen point); index moves past it.
        static Vector2 Point(string[] words, ref int index)
        {
            float x;
            if (words.Length > index + 1 && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
            {
                index += 2;
                return new Vector2(x, float.Parse(words[index - 1], CultureInfo.InvariantCulture));
            }
            index++;
            GameObject go = GameObject.Find(words[index - 1]);
            if (go == null)
            {
                throw new ArgumentException("no active object at " + words[index - 1]);
            }
            GameObject cameraObject = GameObject.Find("Root/Camera");
            Camera camera = cameraObject == null ? null : cameraObject.GetComponent<Camera>();
            return camera == null ? Vector2.zero : (Vector2)camera.WorldToScreenPoint(go.transform.position);
        }

        static void Finger(Vector2 p, bool held, int frames)
        {
            Input.SetMouse(p, held);
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
            }
        }

        // Runs one command of the player (see README); returns false when the run should end.
        public static bool Execute(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int index = 1;
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            Console.WriteLine("> " + line);
            switch (words[0])
            {
                case "wait":
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Engine.Step();
                    Engine.Step();
                    break;
                case "tap":
                    GameObject target = words.Length == 2 ? GameObject.Find(words[1]) : null;
                    UnityEngine.UI.Button button = target == null ? null : target.GetComponent<UnityEngine.UI.Button>();
                    if (button != null)
                    {
                        button.Click();
                        Engine.Step();
                        break;
                    }
                    Vector2 at = Point(words, ref index);
                    Finger(at, true, 2);
                    Finger(at, false, 2);
                    break;
                case "down":
                case "move":
                    Finger(Point(words, ref index), true, 2);
                    break;
                case "up":
                    Finger(Point(words, ref index), false, 2);
                    break;
                case "drag":
                    Vector2 from = Point(words, ref index);
                    Vector2 to = Point(words, ref index);
                    Finger(from, true, 2);
                    for (int i = 1; i <= 10; i++)
                    {
                        Finger(from + (to - from) * (i / 10f), true, 1);
                    }
                    Finger(to, false, 2);
                    break;
                case "dump":
                    Console.Write(Dump());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return !Engine.quitRequested;
        }

        // The active hierarchy: names, components, sprite/texture names and positions.
        public static string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Engine.RootObjects())
            {
                Dump(root.transform, 0, sb);
            }
            return sb.ToString();
        }

        static void Dump(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            Vector3 p = t.localPosition;
            sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name)
              .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.#},{1:0.#},{2:0.#})", p.x, p.y, p.z));
            foreach (Component c in t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                sb.Append(" [").Append(c.GetType().Name).Append(Describe(c)).Append(']');
            }
            sb.AppendLine();
            foreach (Transform child in t)
            {
                Dump(child, depth + 1, sb);
            }
        }

        static string Describe(Component c)
        {
            if (c is UISprite)
            {
                return " " + ((UISprite)c).spriteName;
            }
            if (c is UITexture && ((UITexture)c).mainTexture != null)
            {
                return " " + ((UITexture)c).mainTexture.name;
            }
            if (c is UILabel)
            {
                return " \"" + ((UILabel)c).text + "\"";
            }
            if (c is UnityEngine.UI.Image && ((UnityEngine.UI.Image)c).sprite != null)
            {
                return " " + ((UnityEngine.UI.Image)c).sprite.name;
            }
            if (c is UnityEngine.UI.RawImage && ((UnityEngine.UI.RawImage)c).texture != null)
            {
                return " " + ((UnityEngine.UI.RawImage)c).texture.name;
            }
            if (c is UnityEngine.UI.Text)
            {
                return " \"" + ((UnityEngine.UI.Text)c).text + "\"";
            }
            return "";
        }
    }
}
