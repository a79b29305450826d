// Stand-in for the engine's editor namespace: the scripts only import it (the settings' editor-time asset
// creation is empty in a player), so it holds nothing but the editor's play state.
namespace UnityEditor
{
    public static class EditorApplication
    {
        public static bool isPlaying { get { return UnityEngine.Application.isPlaying; } }
    }
}
