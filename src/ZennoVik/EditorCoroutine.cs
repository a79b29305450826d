using System.Collections;

namespace ZennoVik
{
    /// <summary>
    /// Runs a coroutine in Edit Mode, where no frame loop resumes it: the routine is stepped here
    /// until it ends, so the caller waits for it.
    /// </summary>
    public static class EditorCoroutine
    {
        public static void Start(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }
    }
}
