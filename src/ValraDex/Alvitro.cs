/*
 * Dispatches each SDK call by platform. Android calls go to AlvitroAndroid and iPhone calls go to
 * BugoiOS. Any other platform only logs a message, so callbacks never fire there. Callers pass a
 * MonoBehaviour and a Callback that together say where the string reply should be delivered.
 */
using UnityEngine;

namespace ValraDex
{
	public class Alvitro
	{
		/// <summary>
		/// Every reply arrives as a single string, which the model classes in this namespace parse
		/// as JSON.
		/// </summary>
		public delegate void Callback(string s);

		/// <summary>
		/// Must run before the other calls on Android, because the adapter object is created there
		/// and calls made before it exists are dropped.
		/// </summary>
		public static void Init(MonoBehaviour obj, Callback callbackMethod) {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Init (obj, callbackMethod);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Init (obj, callbackMethod);
			} else {
				Debug.Log ("Unsupported platform!");
			}
		}
			
		public static void Login(MonoBehaviour obj, Callback callbackMethod) {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Login (obj, callbackMethod);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Login (obj, callbackMethod);
			} else {
				Debug.Log ("Unsupported platform!");
			}
		}

		/// <summary>
		/// type is forwarded unchanged; AlvitroHelper passes 0.
		/// </summary>
		public static void Auth(int type, MonoBehaviour obj, Callback callbackMethod) {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Auth (type, obj, callbackMethod);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Auth (type, obj, callbackMethod);
			} else {
				Debug.Log ("Unsupported platform!");
			}
		}

		public static void Show() {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Show ();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Show ();
			} else {
				Debug.Log ("Unsupported platform!");
			}
		}

		public static void ShowMarket() {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.ShowMarket ();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.ShowMarket ();
			} else {
				Debug.Log ("Unsupported platform!");
			}
		}

		public static void Rate() {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Rate ();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Rate ();
			} else {
				Debug.Log ("Unsupported platform!");
			}
		}

		/// <summary>
		/// The reply tells AlvitroHelper whether the lock was passed; see
		/// AlvitroParentalLockResult.
		/// </summary>
		public static void ParentalLock(MonoBehaviour obj, Callback callbackMethod) {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.ParentalLock (obj, callbackMethod);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.ParentalLock (obj, callbackMethod);
			} else {
				Debug.Log ("Unsupported platform!");
			}
		}
	}
}
