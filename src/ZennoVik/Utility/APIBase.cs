/*
 * Groups small static helpers: API calls, angle units, URL opening, hex color parsing, Unix time
 * and enum helpers. Each API method builds its endpoint with CreateURL, wraps the caller's
 * callbacks in HTTP success and failure delegates that log errors, and issues one request. JSON
 * responses are parsed with MiniJSON. Device registration stores the returned id and the sent hash
 * in PlayerPrefs under the keys userDeviceId and userDeviceHash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace ZennoVik.Utility
{
	public class APIBase
	{
		protected static string CreateURL(string path)
		{
			return string.Format("{0}://{1}{2}", ConstantBase.API_PROTOCOL, ConstantBase.API_BASE_DOMAIN, path.Replace("{locale}", I18N.currentLocale.ToString()));
		}

		public static void RegisterUserDevice()
		{
			string url = CreateURL("/{locale}/common/set/user/device/register");
			// The success callback captures this hash, so the stored value matches the one sent in
			// the query.
			string hash = DeviceUtil.CreateDeviceHash();

			HTTP.OnSuccessDelegate onSuccess = delegate(string responseText, Dictionary<string, string> responseHeaders) {
				IDictionary json = Json.Deserialize(responseText) as IDictionary;
				IDictionary userDevice = json["user_device"] as IDictionary;

				// MiniJSON returns integral numbers boxed as long, so the value must be unboxed as
				// long before narrowing; unboxing straight to int would throw
				// InvalidCastException.
				PlayerPrefs.SetInt("userDeviceId", (int)(long)userDevice["id"]);
				PlayerPrefs.SetString("userDeviceHash", hash);
			};

			HTTP.OnFailureDelegate onFailure = delegate(HTTP.ErrorCode errorCode, string errorMessage) {
				UnityEngine.Debug.LogError("An error occured! [" + errorCode + ": " + errorMessage + "]");
			};

			HTTP.GET(url, new Dictionary<string, string>{{"hash", hash}}, onSuccess, null, onFailure);
		}

		public delegate void OnSuccessLoadAdvertise(IDictionary json);
		public delegate void OnFailureLoadAdvertise();

		public static void GetAdvertise(OnSuccessLoadAdvertise onSuccessLoadAdvertise, OnFailureLoadAdvertise onFailureLoadAdvertise)
		{
			// Passing -1 selects the negative branch of the overload, which sends an empty type
			// value.
			GetAdvertise(onSuccessLoadAdvertise, onFailureLoadAdvertise, -1);
		}

		public static void GetAdvertise(OnSuccessLoadAdvertise onSuccessLoadAdvertise, OnFailureLoadAdvertise onFailureLoadAdvertise, int type)
		{
			string url = CreateURL("/{locale}/common/get/application/link");

			HTTP.OnSuccessDelegate onSuccess = delegate(string responseText, Dictionary<string, string> responseHeaders) {
				IDictionary json = Json.Deserialize(responseText) as IDictionary;
				// The as cast yields null when the parsed value is not a dictionary, and that null
				// is passed on to the caller.
				onSuccessLoadAdvertise(json);
			};

			HTTP.OnFailureDelegate onFailure = delegate(HTTP.ErrorCode errorCode, string errorMessage) {
				UnityEngine.Debug.LogError("An error occured! [" + errorCode + ": " + errorMessage + "]");
				onFailureLoadAdvertise();
			};

			// The type key is always sent: for example, 3 sends "3", while -1 sends an empty
			// string.
			HTTP.GET(url, new Dictionary<string, string>{{"type", (0 <= type ? type.ToString() : string.Empty)}}, onSuccess, null, onFailure);
		}

		public delegate void OnSuccessLoadAnnouncement(IDictionary json);
		public delegate void OnFailureLoadAnnouncement();

		public static void GetAnnouncement(OnSuccessLoadAnnouncement onSuccessLoadAnnouncement, OnFailureLoadAnnouncement onFailureLoadAnnouncement)
		{
			// Uses the same -1 convention as GetAdvertise.
			GetAnnouncement(onSuccessLoadAnnouncement, onFailureLoadAnnouncement, -1);
		}

		public static void GetAnnouncement(OnSuccessLoadAnnouncement onSuccessLoadAnnouncement, OnFailureLoadAnnouncement onFailureLoadAnnouncement, int type)
		{
			string url = CreateURL("/{locale}/common/get/announcement");

			HTTP.OnSuccessDelegate onSuccess = delegate(string responseText, Dictionary<string, string> responseHeaders) {
				IDictionary json = Json.Deserialize(responseText) as IDictionary;
				onSuccessLoadAnnouncement(json);
			};

			HTTP.OnFailureDelegate onFailure = delegate(HTTP.ErrorCode errorCode, string errorMessage) {
				UnityEngine.Debug.LogError("An error occured! [" + errorCode + ": " + errorMessage + "]");
				onFailureLoadAnnouncement();
			};

			HTTP.GET(url, new Dictionary<string, string>{{"type", (0 <= type ? type.ToString() : string.Empty)}}, onSuccess, null, onFailure);
		}

		/// <summary>
		/// The success callback ignores the response body, and failures are only logged, so callers
		/// get no result either way.
		/// </summary>
		public static void RegisterUserToken(string token)
		{
			string url = CreateURL("/{locale}/common/set/user/token/register");

			HTTP.OnSuccessDelegate onSuccess = delegate(string responseText, Dictionary<string, string> responseHeaders) {
			};

			HTTP.OnFailureDelegate onFailure = delegate(HTTP.ErrorCode errorCode, string errorMessage) {
				UnityEngine.Debug.LogError("An error occured! [" + errorCode + ": " + errorMessage + "]");
			};

			HTTP.POST(url, new Dictionary<string, string>{{"token", token}}, onSuccess, null, onFailure);
		}

		public static void RemoveUserToken(string token)
		{
			string url = CreateURL("/{locale}/common/set/user/token/remove");

			HTTP.OnSuccessDelegate onSuccess = delegate(string responseText, Dictionary<string, string> responseHeaders) {
			};

			HTTP.OnFailureDelegate onFailure = delegate(HTTP.ErrorCode errorCode, string errorMessage) {
				UnityEngine.Debug.LogError("An error occured! [" + errorCode + ": " + errorMessage + "]");
			};

			HTTP.POST(url, new Dictionary<string, string>{{"token", token}}, onSuccess, null, onFailure);
		}
	}

	/// <summary>
	/// Base class for angles. theta holds the raw number: degrees in DegAngle and radians in
	/// RadAngle. ToDegree and ToRadian convert from that unit.
	/// </summary>
	public abstract class Angle
	{
		protected Angle() {}

		private float _theta;

		public float theta
		{
			get
			{
				return _theta;
			}

			set
			{
				if (_theta != value) {
					_theta = value;
				}
			}
		}

		public static DegAngle Degree(float theta)
		{
			return new DegAngle(theta);
		}

		public static RadAngle Radian(float theta)
		{
			return new RadAngle(theta);
		}

		public abstract float ToDegree();
		public abstract float ToRadian();
	}

	public class DegAngle : Angle
	{
		public DegAngle(float theta)
		{
			this.theta = theta;
		}

		public override float ToDegree()
		{
			return this.theta;
		}

		public override float ToRadian()
		{
			// For example, 180 * Deg2Rad ≈ 3.14159.
			return this.theta * UnityEngine.Mathf.Deg2Rad;
		}
	}

	public class RadAngle : Angle
	{
		public RadAngle(float theta)
		{
			this.theta = theta;
		}

		public override float ToDegree()
		{
			// For example, 1.5708 * Rad2Deg ≈ 90.
			return this.theta * UnityEngine.Mathf.Rad2Deg;
		}

		public override float ToRadian()
		{
			return this.theta;
		}
	}

	public class Application
	{
		public static void OpenURL(string url)
		{
			OpenURL(url, null);
		}

		/// <summary>
		/// Null URLs skip the locale substitution and are passed on as null.
		/// </summary>
		public static void OpenURL(string url1, string url2)
		{
			if (url1 != null) url1 = url1.Replace("{locale}", I18N.currentLocale.ToString());
			if (url2 != null) url2 = url2.Replace("{locale}", I18N.currentLocale.ToString());

			NativeUtil.openURL(url1, url2);
		}

		public static IEnumerator RegisterNotification()
		{
			yield break;
		}
	}

	public class ColorParser
	{
		public static UnityEngine.Color RGB(string rgb)
		{

			// The input must be exactly six hex digits with an optional leading '#', matched
			// case-insensitively; inputs such as "#fff" or "12345g" throw.
			if (!System.Text.RegularExpressions.Regex.IsMatch(rgb, "^#?[a-f0-9]{6}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
				throw new ZennoVikException(StringExtension.Sprintf("Invalid color code: [{0}]", rgb));
			}

			// This match always succeeds because the check above passed, and it splits the code
			// into three two-digit channel groups.
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(rgb, "^#?([a-f0-9]{2})([a-f0-9]{2})([a-f0-9]{2})$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			int r = int.Parse(m.Groups[1].Value, System.Globalization.NumberStyles.HexNumber);
			int g = int.Parse(m.Groups[2].Value, System.Globalization.NumberStyles.HexNumber);
			int b = int.Parse(m.Groups[3].Value, System.Globalization.NumberStyles.HexNumber);

			// Each channel maps from 0–255 to 0–1, so "#FF8000" gives (1, 0.502, 0); the
			// three-argument Color constructor sets alpha to 1.
			return new UnityEngine.Color((float)r/255f, (float)g/255f, (float)b/255f);
		}
	}

	public class DateTime
	{
		public static int currentTimestamp
		{
			get
			{
				// Whole seconds since the Unix epoch; the int cast truncates the fractional part.
				return (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
			}
		}
	}

	public class Enumerate
	{
		public static T GetRandom<T>()
		{
			System.Array enums = System.Enum.GetValues(typeof(T));
			// The integer overload of Random.Range excludes its maximum, so the index falls in [0,
			// Length).
			return (T)enums.GetValue(UnityEngine.Random.Range(0, enums.Length));
		}

		public static T Parse<T>(string enumString)
		{
			// Enum.Parse is case-sensitive, accepts numeric strings, and throws ArgumentException
			// for unknown names.
			return (T)System.Enum.Parse(typeof(T), enumString);
		}
	}

}
