/*
 * Forwards Unity calls to a natively linked function, passing an event name, an optional string
 * parameter, and a GameObject name plus a callback method name. Calls that want a reply pass only
 * those two names as strings, never the delegate itself. Calls with no reply pass nulls for both.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Runtime.InteropServices;
namespace ValraDex
{
    public class BugoiOS : MonoBehaviour {

        /// <summary>
        /// "__Internal" binds to a symbol statically linked into the app binary rather than to a
        /// separate library.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void EldatecSDKUnityDispatchEvent(string eventName,string param,string callbackObjName,string callbackMethodName);

        public static void Init(MonoBehaviour obj,Alvitro.Callback callbackMethod)
        {
            if (obj != null && callbackMethod != null)
            {
                GameObject objInstance = obj.gameObject;
                if (objInstance != null) {
                    // Only the delegate's method name is sent, so the method's name matters, not
                    // the delegate instance. A null obj or callback dispatches nothing and raises
                    // no error.
                    EldatecSDKUnityDispatchEvent ("Init", null, objInstance.name, callbackMethod.Method.Name);
                }
            }
        }
        public static void Login(MonoBehaviour obj,Alvitro.Callback callbackMethod)
        {
            if (obj != null && callbackMethod != null)
            {
                GameObject objInstance = obj.gameObject;
                if (objInstance != null) {
                    EldatecSDKUnityDispatchEvent ("Login", null, objInstance.name, callbackMethod.Method.Name);
                }
            }
        }
        public static void Auth(int type,MonoBehaviour obj,Alvitro.Callback callbackMethod)
        {
            if (obj != null && callbackMethod != null)
            {
                GameObject objInstance = obj.gameObject;
                if (objInstance != null) {
                    // The int is sent as decimal text; for example, type 3 becomes "3".
                    EldatecSDKUnityDispatchEvent ("Auth", type+"", objInstance.name, callbackMethod.Method.Name);
                }
            }
        }

        public static void Show()
        {
                // The event name sent is "ShowParentControl", not "Show", and no reply target is
                // given.
                EldatecSDKUnityDispatchEvent ("ShowParentControl", null, null, null);
        }

        public static void ShowMarket()
        {
                EldatecSDKUnityDispatchEvent ("ShowMarket", null, null, null);
        }

        public static void Rate(){
            EldatecSDKUnityDispatchEvent ("Rate", null, null, null);
        }

        public static void ParentalLock(MonoBehaviour obj,Alvitro.Callback callbackMethod){
            if (obj != null && callbackMethod != null)
            {
                GameObject objInstance = obj.gameObject;
                if (objInstance != null) {
                    // This uses the same guard as Init, Login and Auth: nothing is dispatched
                    // unless both obj and the callback are non-null.
                    EldatecSDKUnityDispatchEvent ("ParentalLock", null, objInstance.name, callbackMethod.Method.Name);
                }
            }
        }
    }
}
