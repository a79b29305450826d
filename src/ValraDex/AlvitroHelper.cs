/*
 * Static front for login, auth and parental-lock requests. Awake registers the component with
 * Alvitro.Init so messages the SDK sends on its own reach OnReceiveAlvitroMessage. Each request
 * sets an in-progress flag on the instance, which blocks repeats until the reply clears it or a
 * 5-second Invoke resets it. Every auth result goes through the IsPremiumAccount setter, which
 * runs a one-shot callback and then raises AuthEvent. Auth results come from a reply, an IAP event
 * or the editor's debug value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValraDex;

namespace ValraDex
{
	/// <summary>
	/// Static facade over Alvitro. The last AlvitroHelper to run Awake becomes the instance that receives
	/// native replies.
	/// </summary>
	public class AlvitroHelper : MonoBehaviour 
	{

		public delegate void OnAuthEventHandler(bool isPremium);
		private static AlvitroHelper _instance;

		/// <summary>
		/// Static and set only to true in this class, so once logged in, later Login calls do
		/// nothing.
		/// </summary>
		private static bool _isLoggedIn;
		private bool _isLoginInProgress;

		static bool _isPremiumAccount;
		/// <summary>
		/// Value that Auth reports in the Windows editor, where no native SDK answers.
		/// </summary>
		public static bool _DebugAuthReturn=true;
		private bool _isAuthInProgress;

		/// <summary>
		/// Single slot: RegisterAuthCallBack replaces any earlier callback.
		/// </summary>
		static System.Action<bool> _AuthCallBack;
		private bool _isInParentalLock;
		private System.Action<bool> _parentalLockCallback;

		public static bool IsLogged
		{
			get
			{
				return _isLoggedIn;
			}
		}

		public void Awake() 
		{
			_instance = this;
			Alvitro.Init (this, OnReceiveAlvitroMessage);
		}

		private void OnReceiveAlvitroMessage(string message) 
		{
			Debug.Log ("receive alvitro message: " + message);
			// The message is parsed once to read only code, and parsed again with the matching
			// shape once the code is known.
			AlvitroEventCode eventCode = AlvitroEventCode.CreateFromJson (message);
			int code = eventCode.code;
			if (code == AlvitroEventCode.EVENT_CHECK_IAP) {
				var iapEvent = AlvitroEvent<AlvitroAuthResult>.CreateFromJson(message);
				if(iapEvent.data!=null)
				{
					IsPremiumAccount = iapEvent.data.IsPremium ();
				}
			}
		}
		public static void Login() 
		{
			// Platforms other than Android, iPhone and the Windows editor fall through, and
			// nothing happens.
			if (!_isLoggedIn && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) 
			{
				if (_instance != null && !_instance._isLoginInProgress) 
				{
					Alvitro.Login (_instance, _instance.OnGetLoginMessage);
					_instance._isLoginInProgress = true;
					// Invoke finds ResetLoginState by its string name, so renaming that method
					// breaks the 5-second retry.
					_instance.Invoke ("ResetLoginState", 5f);
				}
			} 
			else if(Application.platform == RuntimePlatform.WindowsEditor)
			{
				_isLoggedIn = true;
			}
		}

		private void OnGetLoginMessage(string message)
		{
			Debug.Log ("receive alvitro info (login): " + message);

			AlvitroObject<AlvitroUser> loginResult = AlvitroObject<AlvitroUser>.CreateFromJson (message);
			// A failed login clears the in-progress flag below but leaves _isLoggedIn false, so
			// Login can be tried again.
			if (loginResult.Success ())
			{
				_isLoggedIn = true;					
			}

			if (_isLoginInProgress) 
			{
				_isLoginInProgress = false;
				CancelInvoke ("ResetLoginState");
			}
		}

		private void ResetLoginState() 
		{
			_isLoginInProgress = false;
		}

		public static event OnAuthEventHandler AuthEvent;
		public static bool IsPremiumAccount
		{
			get
			{
				return _isPremiumAccount;
			}
			set
			{
				_isPremiumAccount = value;
				if (null != _AuthCallBack)
				{
					// The callback runs before AuthEvent and is cleared afterwards. Any set,
					// including an IAP event or DebugAuthChange, therefore consumes it.
					_AuthCallBack(_isPremiumAccount);
				}
				if(null != AuthEvent)
				{
					AuthEvent(_isPremiumAccount);
				}
				RemoveAuthCallBack();
			}
		}
		public static void DebugAuthReturnSet(bool returnValue)
		{
		_DebugAuthReturn =  returnValue;
		}
		public static void DebugAuthChange(bool authValue)
		{
		IsPremiumAccount =  authValue;
		}
		public static void RegisterAuthCallBack(System.Action<bool> callback)
		{
			_AuthCallBack = callback;
		}

		public static void RemoveAuthCallBack()
		{
			_AuthCallBack = null;
		}

		public static void Auth()
		{
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) 
			{
				if (_instance != null && !_instance._isAuthInProgress) 
				{
					// Type 0 is the only type used here.
					Alvitro.Auth (0, _instance, _instance.OnGetAuthMessage);
					_instance._isAuthInProgress = true;
					_instance.Invoke ("ResetAuthState", 5f);
				}
			} 
			else if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				// The editor answers at once, with no pending flag or timeout.
				IsPremiumAccount = _DebugAuthReturn;
			}
		}

		private void OnGetAuthMessage(string message)
		{
			Debug.Log ("receive alvitro info (auth): " + message);
			AlvitroAuthResult authResult = AlvitroAuthResult.CreateFromJson (message);
			// Every auth reply overwrites the flag. A reply with no result field leaves result at
			// -1 and so reads as not premium.
			IsPremiumAccount = authResult.IsPremium ();

			if (_isAuthInProgress) 
			{
				_isAuthInProgress = false;
				CancelInvoke ("ResetAuthState");
			}
		}

		private void ResetAuthState() 
		{
			_isAuthInProgress = false;
		}

		public static void ParentalLock(System.Action<bool> callback) 
		{
			if (_instance != null && !_instance._isInParentalLock) 
			{
				// Calls made while a lock is pending are dropped without their callback ever being
				// called.
				_instance._parentalLockCallback = callback;
				Alvitro.ParentalLock (_instance, _instance.OnGetParentalLockMessage);
				_instance._isInParentalLock = true;
				// After a timeout the stored callback remains, so a late reply still calls it
				// unless a new ParentalLock call has replaced it.
				_instance.Invoke ("ResetParentalLockState", 5f);
			}
		}

		private void OnGetParentalLockMessage(string message) 
		{
			Debug.Log ("receive alvitro info (parental lock): " + message);
			AlvitroParentalLockResult result = AlvitroParentalLockResult.CreateFromJson (message);
			if (_parentalLockCallback != null)
			{
				_parentalLockCallback (result.Success ());
				// Cleared so each callback runs at most once.
				_parentalLockCallback = null;
			}

			if (_isInParentalLock) 
			{
				_isInParentalLock = false;
				CancelInvoke ("ResetParentalLockState");
			}
		}

		private void ResetParentalLockState() 
		{
			_isInParentalLock = false;
		}
	}
}
