using UnityEngine;

namespace ZennoVik
{
    /// <summary>
    /// Runs coroutines for static code, which has no MonoBehaviour of its own. It hangs under the
    /// Permanent object, so its coroutines carry on across scene loads.
    /// </summary>
    public class Coroutiner : MonoBehaviour
    {
        private static Coroutiner _instance;

        public static Coroutiner instance
        {
            get
            {
                if (null == _instance)
                {
                    GameObject go = GameObject.Find("Permanent/Coroutiner");
                    if (null == go)
                    {
                        go = new GameObject("Coroutiner");
                        go.transform.parent = Permanent.instance.transform;
                    }
                    _instance = go.AddComponentOnce<Coroutiner>();
                }
                return _instance;
            }
        }
    }
}
