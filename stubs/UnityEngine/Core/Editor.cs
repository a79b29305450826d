// Stand-in for the engine's editor namespace: the scripts only import it (the settings' editor-time asset
// creation is empty in a player), so it holds one empty type for the import to find.
namespace UnityEditor
{
    public static class EditorApplication
    {
    }
}
