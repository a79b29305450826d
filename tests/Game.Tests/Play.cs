using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Player;
using Server;
using UnityEngine;

namespace Game.Tests
{
    // A run of the player inside an isolated test body: its options, its commands and what the game logged.
    public static class Play
    {
        public static readonly List<string> Log = new List<string>();

        // The errors and exceptions the game logged.
        public static readonly List<string> Errors = new List<string>();

        public static string Data { get; private set; }

        public static void Start(Action beforeStart = null, params string[] options)
        {
            Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Application.logMessageReceived += (message, stack, type) =>
            {
                Log.Add(message);
                if (type == LogType.Error || type == LogType.Exception)
                {
                    Errors.Add(message);
                }
            };
            Host.Setup(new[] { "--data", Data }.Concat(options).ToArray());
            beforeStart?.Invoke();
            Host.Start();
        }

        public static void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Host.Execute(command);
            }
        }

        public static int Count(string text)
        {
            return Log.Count(line => line.Contains(text));
        }

        // A purchase as the SDK reports it: its IAP check pushed to the callback the game registered (the SDK's
        // stand-in itself never answers premium).
        public static void PushPremium()
        {
            com.unity3d.player.UnityPlayer.UnitySendMessage("AlvitroGlobal", "OnReceiveAlvitroMessage", "{\"code\":100,\"data\":{\"result\":0}}");
        }

        // The URLs the game opened, oldest first (the engine prints each one it is asked to open).
        public static string[] OpenedURLs()
        {
            return Log.Where(line => line.StartsWith("[OpenURL] ")).Select(line => line.Substring("[OpenURL] ".Length)).ToArray();
        }

        // Whether the web view stand-in was last told to show rather than hide (it prints each Show and Hide).
        public static bool WebViewShown()
        {
            return Log.LastOrDefault(line => line == "WebMediator: Show" || line == "WebMediator: Hide") == "WebMediator: Show";
        }

        public static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }

        // The content server stand-in on a free port, serving a fresh folder.
        public static ContentServer Serve()
        {
            return new ContentServer(0, Path.Combine(Path.GetTempPath(), "game-tests", "server-" + Guid.NewGuid().ToString("N")));
        }

        // The server's data folder: the one its request log is in.
        public static string Folder(ContentServer server)
        {
            return Path.GetDirectoryName(server.logFile);
        }

        public static void Put(ContentServer server, string path, string text)
        {
            string file = Path.Combine(Folder(server), path.TrimStart('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        // The requests the server has seen, oldest first, with the given path.
        public static List<JsonElement> Requests(ContentServer server, string path)
        {
            if (!File.Exists(server.logFile))
            {
                return new List<JsonElement>();
            }
            return File.ReadAllLines(server.logFile).Select(line => JsonDocument.Parse(line).RootElement)
                .Where(r => r.GetProperty("path").GetString() == path).ToList();
        }

        // A tap on an object whose path is not unique.
        public static void Tap(GameObject target)
        {
            Vector3 at = Find("Root/Camera").GetComponent<Camera>().WorldToScreenPoint(target.transform.position);
            Do(FormattableString.Invariant($"tap {at.x} {at.y}"));
        }

        // Gets through the parental gate as its user does: three taps on the star of the colour it names.
        public static void PassChildLock()
        {
            Do("wait 1");
            for (int i = 0; i < 3; i++)
            {
                GameObject gate = Find("Root/Camera/ContainerChildLock");
                if (gate == null)
                {
                    break;
                }
                ZennoVik.UI.ChildLock.Container.StarColor colour = gate.GetComponent<ZennoVik.UI.ChildLock.Container>().starColor;
                ZennoVik.UI.ChildLock.ButtonStar star = gate.GetComponentsInChildren<ZennoVik.UI.ChildLock.ButtonStar>().First(b => b.starColor == colour);
                Tap(star.gameObject);
                Do("wait 0.6");
            }
            Do("wait 1");
        }

        public static string Field(JsonElement request, string part, string name)
        {
            JsonElement value;
            return request.GetProperty(part).TryGetProperty(name, out value) ? value.GetString() : null;
        }
    }
}
