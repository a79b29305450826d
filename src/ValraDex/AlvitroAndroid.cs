/*
 * Forwards each call to a static method of a Java adapter class through AndroidJavaObject. The
 * reply target is passed as two strings: the GameObject's name and the callback method's name.
 * Calls made before Init creates the adapter, or with a null component or callback, are dropped
 * without any error.
 */
using System;
using UnityEngine;

namespace ValraDex
{
	/// <summary>
	/// Android side of the Alvitro bridge. Every call goes to static methods on one Java adapter
	/// object, created once on first Init.
	/// </summary>
	public class AlvitroAndroid
	{
		/// <summary>
		/// Null until the first Init. Every Call overload checks it and does nothing while it is
		/// null.
		/// </summary>
		static AndroidJavaObject _javaObject;

		public static void Init(MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (_javaObject == null) {
				_javaObject = new AndroidJavaObject ("com.zenvalor.alvitro.sdk.open.AlvitroUnityAdapter");
			}
			// The adapter is created only once, but each Init call registers the callback again.
			Call ("registerCallback", obj, callbackMethod);
		}

		public static void Login(MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			Debug.Log ("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Zenvalor Login Android");
			Call ("login", obj, callbackMethod);
		}

		public static void Auth(int type, MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			Call ("auth", type, obj, callbackMethod);
		}

		public static void Show() {
			Call ("show");
		}

		public static void ShowMarket() {
			Call ("showMarket");
		}

		public static void Rate() {
			Call ("rate");
		}

		public static void ParentalLock(MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			Call ("parentalLock", obj, callbackMethod);
		}

		/// <summary>
		/// Overload for calls that take no reply target.
		/// </summary>
		static void Call(String methodName) {
			if (_javaObject != null) {
				_javaObject.CallStatic (methodName);
			}
		}

		static void Call(String methodName, MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (_javaObject != null && obj != null && callbackMethod != null) {
				GameObject callbackObj = obj.gameObject;
				if (callbackObj != null) {
					// Only the two names cross to Java. The delegate object itself is not passed,
					// so its method name must exist on a component of that GameObject.
					_javaObject.CallStatic (methodName, callbackObj.name, callbackMethod.Method.Name);
				}
			}
		}

		static void Call(String methodName, int intValue, MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (_javaObject != null && obj != null && callbackMethod != null) {
				GameObject callbackObj = obj.gameObject;
				if (callbackObj != null) {
					// Same as the overload above, with the int argument sent first.
					_javaObject.CallStatic (methodName, intValue, callbackObj.name, callbackMethod.Method.Name);
				}
			}
		}
	}
}
