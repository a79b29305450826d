using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;

namespace Game.Tests
{
    // A run of the player inside an isolated test body: its options, its commands and what the game logged.
    public static class Play
    {
        public static readonly List<string> Log = new List<string>();

        public static string Data { get; private set; }

        public static void Start(Action beforeStart = null, params string[] options)
        {
            Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Application.logMessageReceived += (message, stack, type) => Log.Add(message);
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

        public static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }
    }
}
