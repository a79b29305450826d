// Stand-in for the engine's scene management: a build list of named scenes that the host registers (each
// built by code, as its scene file would), LoadScene, LoadSceneAsync (held at 0.9 until allowSceneActivation)
// and activeSceneChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// A load always takes three frames here, so progress climbs by thirds up to 0.9. In Unity
        /// the time and steps depend on the scene.
        /// </summary>
        internal int framesLeft = 3;
        internal float progressValue;
        internal bool done;

        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;

        public string name { get { return index >= 0 && index < SceneManager.buildList.Count ? SceneManager.buildList[index].name : ""; } }
        public int buildIndex { get { return index; } }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        static readonly List<(int index, AsyncOperation op)> loads = new List<(int, AsyncOperation)>();
        static int activeIndex = -1;
        static bool initialized;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // Host side: adds a scene to the build list; build creates its objects.
        public static void AddToBuild(string name, Action build)
        {
            buildList.Add((name, build));
        }

        internal static Scene SceneAt(int index) { return new Scene { index = index }; }

        public static Scene GetActiveScene() { return SceneAt(activeIndex); }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }

        public static void LoadScene(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            op.framesLeft = 0;
            loads.Add((sceneBuildIndex, op));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            loads.Add((sceneBuildIndex, op));
            return op;
        }

        static int IndexOf(string sceneName)
        {
            int index = buildList.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            }
            return index;
        }

        // Host side: loads the first scene as the player does at launch, then runs the
        // [RuntimeInitializeOnLoadMethod] methods.
        public static void StartPlayer(int sceneBuildIndex)
        {
            Activate(sceneBuildIndex, false);
            if (!initialized)
            {
                initialized = true;
                Engine.RuntimeInitialize();
            }
        }

        // Advances pending loads once a frame; a load completes at the end of a frame.
        internal static void Progress()
        {
            if (loads.Count == 0)
            {
                return;
            }
            var (index, op) = loads[0];
            if (index < 0)
            {
                loads.RemoveAt(0);
                return;
            }
            if (op.framesLeft > 0)
            {
                op.framesLeft--;
                op.progressValue = 0.9f * (1f - op.framesLeft / 3f);
                return;
            }
            op.progressValue = 0.9f;
            if (!op.allowSceneActivation)
            {
                return;
            }
            loads.RemoveAt(0);
            Activate(index, true);
            op.progressValue = 1f;
            op.done = true;
        }

        static void Activate(int index, bool notify)
        {
            Scene previous = GetActiveScene();
            Engine.UnloadSceneObjects();
            activeIndex = index;
            Engine.LoadingSceneIndex = index;
            Engine.buildingScene = true;
            try
            {
                buildList[index].build();
            }
            finally
            {
                Engine.buildingScene = false;
            }
            Engine.AwakeScene(index);
            if (notify && activeSceneChanged != null)
            {
                activeSceneChanged(previous, GetActiveScene());
            }
        }
    }
}
