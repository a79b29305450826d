/*
 * Builds service URLs, sends GET and POST requests through Unity's WWW class inside coroutines,
 * and works out the current language and locale for localized lookups. Callers pick an overload of
 * GET or POST. Each overload fills in defaults and ends in the longest overload, which starts the
 * private Request coroutine, either in the editor or at runtime. Request builds either a
 * query-string URL or a form body with headers. It then waits frame by frame under a wall-clock
 * timeout, retries on timeouts, and reports through the success, progress or failure callbacks.
 * CreateURL reads I18N.currentLocale, which is derived lazily from the device language and
 * LocalizationSetting and cached until SwitchLanguage clears it.
 */
namespace ZennoVik
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using ZennoVik.Setting;
    using UnityEngine;

    /// <summary>
    /// All working members are static; the instance constructor does nothing, and the two static
    /// maps are filled once by the static constructor before any member is used.
    /// </summary>
    public class HTTP
    {
        public enum Protocol
        {
            /// <summary>
            /// Values start at 1 and each one is a key in _protocolMap, so a cast value outside
            /// these two would make CreateURL's dictionary lookup throw KeyNotFoundException.
            /// </summary>
            HTTP = 1,
            HTTPS
        }
        public enum HostType
        {
            /// <summary>
            /// Each value maps in _hostNameMap to the first label of the host name; for example,
            /// API becomes "api" in "api.content.example".
            /// </summary>
            Default = 1,
            API,
            WebView
        }
        public enum ErrorCode
        {
            ServerError = 1,
            Timeout = 2,
            ByParameterRequired = 3
        }
        private enum RequestMethod
        {
            GET = 1,
            POST = 2
        }
        /// <summary>
        /// Invoked once, after the request completes with a null error, with request.text and
        /// request.responseHeaders.
        /// </summary>
        public delegate void OnSuccessDelegate(string responseText, Dictionary<string, string> responseHeaders);
        public delegate void OnProcessDelegate(float progress);
        /// <summary>
        /// Invoked at most once per Request call, after retries are used up or on a non-timeout
        /// error; no success callback follows it.
        /// </summary>
        public delegate void OnFailureDelegate(HTTP.ErrorCode errorCode, string errorMessage);
        /// <summary>
        /// Seconds allowed per attempt, measured with DateTime.Now, so Unity's time scale and
        /// pauses do not stretch it.
        /// </summary>
        private const float DEFAULT_TIMEOUT = 30f;
        private const bool DEFAULT_NO_CACHE = true;
        /// <summary>
        /// Retries after the first attempt: with 3, a request that keeps timing out is sent four
        /// times before the failure callback runs.
        /// </summary>
        private const int DEFAULT_RETRY_COUNT = 3;
        /// <summary>
        /// CreateURL compares the domain with this exact string to decide whether to add the
        /// "stage." prefix in debug builds.
        /// </summary>
        private const string DEFAULT_DOMAIN = "content.example";
        /// <summary>
        /// Both maps are read-only after the static constructor and turn the enums into URL parts.
        /// </summary>
        private static Dictionary<Protocol, string> _protocolMap;
        private static Dictionary<HostType, string> _hostNameMap;
        static HTTP()
        {
            _protocolMap = new Dictionary<Protocol, string>() { {Protocol.HTTP, "http"}, {Protocol.HTTPS, "https"} };
            _hostNameMap = new Dictionary<HostType, string>() { {HostType.Default, "www"}, {HostType.API, "api"}, {HostType.WebView, "wv"}};
        }
        public HTTP()
        {
        }
        /// <summary>
        /// True while Unity reports any reachability other than NotReachable; this says nothing
        /// about whether a given server answers. The setter is private and empty, so assignments
        /// have no effect.
        /// </summary>
        public static bool isConnected
        {
            get {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
            private set{}
        }
        /// <summary>
        /// The three CreateURLFor helpers differ only in the host type they pass to CreateURL.
        /// </summary>
        public static string CreateURLForWWW(string path, string domain = DEFAULT_DOMAIN, HTTP.Protocol protocol = HTTP.Protocol.HTTPS)
        {
            return HTTP.CreateURL (path, domain, HTTP.HostType.Default, protocol);
        }
        public static string CreateURLForAPI(string path, string domain = DEFAULT_DOMAIN, HTTP.Protocol protocol = HTTP.Protocol.HTTPS)
        {
            return HTTP.CreateURL (path, domain, HTTP.HostType.API, protocol);
        }
        public static string CreateURLForWebView(string path, string domain = DEFAULT_DOMAIN, HTTP.Protocol protocol = HTTP.Protocol.HTTPS)
        {
            return HTTP.CreateURL (path, domain, HTTP.HostType.WebView, protocol);
        }
        public static string CreateURL(string path, string domain, HTTP.HostType hostType, HTTP.Protocol protocol = HTTP.Protocol.HTTPS)
        {
            // Adds a leading slash when it is missing, so that "items" and "/items" give the same
            // URL.
            if(!Regex.IsMatch(path, "^/"))
            {
                path = "/" + path;
            }
            // Reading currentLocale can trigger its lazy lookup, which throws if the resolved
            // language has no entry in languageLocaleMap.
            path = path.Replace("{locale}", I18N.currentLocale.ToString());

            if (Debug.isDebugBuild && domain == HTTP.DEFAULT_DOMAIN)
            {
                domain = "stage." + domain;
            }

            return "{0}://{1}.{2}{3}".Sprintf(new object[]{HTTP._protocolMap[protocol], HTTP._hostNameMap[hostType], domain, path});
        }
        /// <summary>
        /// Each shorter GET overload passes null for any missing parameters, headers or callbacks
        /// and the DEFAULT_ constants for cache, timeout and retries, then forwards to the
        /// nine-argument GET.
        /// </summary>
        public static void GET(string url)
        {
            HTTP.GET(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                null,
                null,
                null
            );
        }
        public static void GET(string url, HTTP.OnSuccessDelegate onSuccessDelegate)
        {
            HTTP.GET(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                null,
                null
            );
        }
        public static void GET(string url, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate)
        {
            HTTP.GET(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                null
            );
        }
        public static void GET(string url, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.GET(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void GET(string url, Dictionary<string, string> parameters, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.GET(
                url,
                parameters,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void GET(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.GET(
                url,
                parameters,
                requestHeaders,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void GET(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, bool noCache, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.GET(
                url,
                parameters,
                requestHeaders,
                noCache,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void GET(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, bool noCache, float timeout, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.GET(
                url,
                parameters,
                requestHeaders,
                noCache,
                timeout,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        /// <summary>
        /// The request runs asynchronously: this method returns at once, and results arrive only
        /// through the delegates.
        /// </summary>
        public static void GET(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, bool noCache, float timeout, int retryCount, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                // EditorCoroutineを使う理由：
                // Edit ModeでStartCoroutineを使うと、
                // RepaintAllがプロファイラや処理順の影響でエラーを起こす。
                EditorCoroutine.Start(HTTP.Request(HTTP.RequestMethod.GET, url, parameters, requestHeaders, noCache, timeout, retryCount, onSuccessDelegate, onProcessDelegate, onFailureDelegate));
            }
            else
            {
                // Coroutiner.instance must exist and be active at runtime, because the coroutine
                // lives on that object and stops if it is disabled or destroyed.
                Coroutiner.instance.StartCoroutine(HTTP.Request(HTTP.RequestMethod.GET, url, parameters, requestHeaders, noCache, timeout, retryCount, onSuccessDelegate, onProcessDelegate, onFailureDelegate));
            }
        }
        /// <summary>
        /// The POST overloads mirror the GET ones, filling in the same defaults and forwarding to
        /// the nine-argument POST.
        /// </summary>
        public static void POST(string url)
        {
            HTTP.POST(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                null,
                null,
                null
            );
        }
        public static void POST(string url, HTTP.OnSuccessDelegate onSuccessDelegate)
        {
            HTTP.POST(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                null,
                null
            );
        }
        public static void POST(string url, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate)
        {
            HTTP.POST(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                null
            );
        }
        public static void POST(string url, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.POST(
                url,
                null,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void POST(string url, Dictionary<string, string> parameters, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.POST(
                url,
                parameters,
                null,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void POST(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.POST(
                url,
                parameters,
                requestHeaders,
                DEFAULT_NO_CACHE,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void POST(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, bool noCache, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.POST(
                url,
                parameters,
                requestHeaders,
                noCache,
                DEFAULT_TIMEOUT,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        public static void POST(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, bool noCache, float timeout, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            HTTP.POST(
                url,
                parameters,
                requestHeaders,
                noCache,
                timeout,
                DEFAULT_RETRY_COUNT,
                onSuccessDelegate,
                onProcessDelegate,
                onFailureDelegate
            );
        }
        /// <summary>
        /// Same dispatch as the full GET, differing only in the RequestMethod passed to Request.
        /// </summary>
        public static void POST(string url, Dictionary<string, string> parameters, Dictionary<string, string> requestHeaders, bool noCache, float timeout, int retryCount, HTTP.OnSuccessDelegate onSuccessDelegate, HTTP.OnProcessDelegate onProcessDelegate, HTTP.OnFailureDelegate onFailureDelegate)
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                // EditorCoroutineを使う理由：
                // Edit ModeでStartCoroutineを使うと、
                // RepaintAllがプロファイラや処理順の影響でエラーを起こす。
                EditorCoroutine.Start(HTTP.Request(HTTP.RequestMethod.POST, url, parameters, requestHeaders, noCache, timeout, retryCount, onSuccessDelegate, onProcessDelegate, onFailureDelegate));
            }
            else
            {
                Coroutiner.instance.StartCoroutine(HTTP.Request(HTTP.RequestMethod.POST, url, parameters, requestHeaders, noCache, timeout, retryCount, onSuccessDelegate, onProcessDelegate, onFailureDelegate));
            }
        }
        /// <summary>
        /// Runs one logical request as a coroutine. Each pass of the outer loop is one attempt; a
        /// retry uses continue to build a fresh WWW, and every exit disposes the current WWW before
        /// yield break.
        /// </summary>
        private static IEnumerator Request(
            HTTP.RequestMethod requestMethod,
            string url,
            Dictionary<string, string> parameters,
            Dictionary<string, string> requestHeaders,
            bool noCache,
            float timeout,
            int retryCount,
            HTTP.OnSuccessDelegate onSuccessDelegate,
            HTTP.OnProcessDelegate onProcessDelegate,
            HTTP.OnFailureDelegate onFailureDelegate
        )
        {
            // Each retry rebuilds the URL or form, so a noCache request gets a new time value on
            // every attempt.
            while (true)
            {
                WWW request;

                // GETの場合でかつZennoVikドメインでない場合、常に一意になるパラメータを付与してキャッシュ制御を行う
                if (requestMethod == RequestMethod.GET && ! IsZennoVikDomain(url))
                {
                    // Only GET requests to hosts outside IsZennoVikDomain go here; they carry no
                    // custom headers. GET requests to matching hosts take the form branch with
                    // posted data instead.
                    StringBuilder queryStringBuilder = new StringBuilder();

                    // Parameters are escaped as UTF-8 and joined with "?" before the first pair
                    // and "&" after it. A null value throws here, because ToString is called on
                    // it.
                    if (parameters != null && 0 < parameters.Count)
                    {
                        foreach (KeyValuePair<string, string> parameter in parameters)
                        {
                            queryStringBuilder.Append(0 < queryStringBuilder.Length ? "&" : "?");
                            queryStringBuilder.Append(WWW.EscapeURL(parameter.Key, Encoding.UTF8));
                            queryStringBuilder.Append("=");
                            queryStringBuilder.Append(WWW.EscapeURL(parameter.Value.ToString(), Encoding.UTF8));
                        }
                    }

                    if (noCache)
                    {
                        queryStringBuilder.Append(0 < queryStringBuilder.Length ? "&" : "?");
                        queryStringBuilder.Append("_");
                        queryStringBuilder.Append("=");
                        queryStringBuilder.Append((int)Time.time);
                    }

                    string queryString = queryStringBuilder.ToString();

                    request = new WWW(url + queryString);
                }
                else
                {
                    // Used for every POST and for GETs to matching hosts. Because the form always
                    // carries at least the "_" field, the WWW is built with post data and headers.
                    WWWForm parameterForm = new WWWForm();

                    if (parameters != null)
                    {
                        foreach (KeyValuePair<string, string> parameter in parameters)
                        {
                            parameterForm.AddField(parameter.Key, parameter.Value, Encoding.UTF8);
                        }
                    }

                    // With noCache the "_" field holds the truncated Time.time; otherwise it holds
                    // the literal "_", so the form is never empty.
                    if (noCache)
                    {
                        parameterForm.AddField("_", (int)Time.time);
                    }
                    else
                    {
                        parameterForm.AddField("_", "_");
                    }

                    // The headers come from CreateRequestHeaderHashtable, which adds the app and
                    // device headers only for URLs that match IsZennoVikDomain.
                    request = new WWW(url, parameterForm.data, HTTP.CreateRequestHeaderHashtable(requestHeaders, url));
                }

                // Reset on every attempt, so the timeout applies to each try separately rather
                // than to the request as a whole.
                DateTime dtStart = DateTime.Now;  // 開始時間
                bool retry = false;

                // ZennoVikServerがタイムアウトを返さない場合ケアする
                while (!request.isDone)
                {
                    // Elapsed wall-clock seconds are compared with the timeout on each frame; with
                    // the default of 30, the thirty-first second of waiting ends the attempt.
                    if ((float)(DateTime.Now - dtStart).TotalSeconds < timeout)
                    {
                        if (onProcessDelegate != null)
                        {
                            onProcessDelegate(request.progress);
                        }

                        // Yields one frame between checks of isDone and progress reports.
                        yield return 0;
                    }
                    else
                    {
                        // The pre-decrement counts down the retries: 3 becomes 2, 1 and 0 on three
                        // retries, and the fourth timeout yields -1, so the failure branch runs.
                        if (0 <= --retryCount)
                        {
                            request.Dispose();
                            request = null;
                            retry = true;

                            break;
                        }

                        // When no retries remain, the failure callback gets the program-side
                        // message, and the request is disposed without ever reaching the success
                        // path.
                        if (onFailureDelegate != null)
                        {
                            onFailureDelegate(HTTP.ErrorCode.Timeout, "The request timed out (via program).");
                        }

                        request.Dispose();
                        request = null;

                        yield break;
                    }
                }

                // Set only by the timeout break above; it skips result handling and starts the
                // next attempt.
                if (retry)
                {
                    continue;
                }

                // The request is already done at this point; yielding it only passes one more
                // frame before the error is read.
                yield return request;

                // A non-null error means failure; the body is not passed on in that case.
                if (request.error != null)
                {
                    HTTP.ErrorCode errorCode;
                    string errorMessage = request.error;

                    // Only this exact error text counts as a server-side timeout and shares the
                    // same retry counter as the program-side timeout.
                    if (errorMessage == "The request timed out.")
                    {
                        if (0 <= --retryCount)
                        {
                            request.Dispose();
                            request = null;

                            continue;
                        }

                        errorCode = HTTP.ErrorCode.Timeout;
                        errorMessage = "The request timed out (via server).";
                    }
                    else
                    {
                        // Any other error text is passed to the callback unchanged as ServerError,
                        // with no retry.
                        errorCode = HTTP.ErrorCode.ServerError;
                    }

                    if (onFailureDelegate != null)
                    {
                        onFailureDelegate(errorCode, errorMessage);
                    }

                    request.Dispose();
                    request = null;

                    yield break;
                }
                else
                {
                    if (onSuccessDelegate != null)
                    {
                        // Runs only when the error is null; afterwards the WWW is disposed, so
                        // callers must copy anything they need from the text or headers inside the
                        // callback.
                        onSuccessDelegate(request.text, request.responseHeaders);
                    }

                    request.Dispose();
                    request = null;

                    yield break;
                }
            }
        }
        /// <summary>
        /// Builds "?a=1&amp;c=2" from {a: "1", b: null, c: "2"}: entries with null values are
        /// skipped, keys and values are UTF-8 escaped, and a false prependQuestionMark gives
        /// "a=1&amp;c=2".
        /// </summary>
        public static string CreateQueryString(Dictionary<string, string> parameterDict, bool prependQuestionMark = true)
        {
            // A null or empty dictionary gives an empty string. A dictionary whose values are all
            // null also ends empty, because every entry is skipped.
            if (parameterDict == null || parameterDict.Count == 0)
            {
                return string.Empty;
            }

            string questionMark = prependQuestionMark ? "?" : string.Empty;

            var queryStringBuilder = new System.Text.StringBuilder();

            if (parameterDict != null && 0 < parameterDict.Count)
            {
                foreach (KeyValuePair<string, string> parameter in parameterDict)
                {
                    if(parameter.Value == null)
                    {
                        continue;
                    }

                    // The first pair that is kept gets the question mark (or nothing); every later
                    // pair gets "&", based on whether the builder already has text.
                    queryStringBuilder.Append(0 < queryStringBuilder.Length ? "&" : questionMark);
                    queryStringBuilder.Append(WWW.EscapeURL(parameter.Key, Encoding.UTF8));
                    queryStringBuilder.Append("=");
                    queryStringBuilder.Append(WWW.EscapeURL(System.Convert.ToString(parameter.Value), Encoding.UTF8));
                }
            }

            return queryStringBuilder.ToString();
        }

        /// <summary>
        /// Decides both which Request branch a GET takes and whether the app and device headers are
        /// added.
        /// </summary>
        private static bool IsZennoVikDomain(string url)
        {
            string pattern = @"^https?://(([^.]+\.)*(content\.example|media\.example)|localhost|127\.0\.0\.1|192\.168\.\d{1,3}\.\d{1,3}(:\d+)?)/";
            return Regex.IsMatch(url, pattern);
        }

        /// <summary>
        /// Returns a new dictionary, so the caller's header dictionary is not modified.
        /// </summary>
        private static Dictionary<string, string> CreateRequestHeaderHashtable(Dictionary<string, string> originalRequestHeaders, string url)
        {
            Dictionary<string, string> requestHeaderHashtable = new Dictionary<string, string>();

            if (originalRequestHeaders != null)
            {
                foreach (KeyValuePair<string, string> originalRequestHeader in originalRequestHeaders)
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, so a caller
                    // header with the same name as one added below makes the request fail with an
                    // exception before it is sent.
                    requestHeaderHashtable.Add(originalRequestHeader.Key, originalRequestHeader.Value);
                }
            }

            // The app and device headers are sent only to hosts accepted by IsZennoVikDomain.
            if (IsZennoVikDomain(url))
            {
                // Reads ZennoVikSetting.instance and BuildSetting.instance, so both must be
                // loadable whenever a matching URL is requested.
                requestHeaderHashtable.Add("X-APPLICATION-ID", ZennoVikSetting.instance.ksApplicationId.ToString());
                requestHeaderHashtable.Add("X-APPLICATION-HASH", ZennoVikSetting.instance.ksApplicationHash);
                requestHeaderHashtable.Add("X-APP-BUILD-REVISION", BuildSetting.instance.appBuildRevision);
                requestHeaderHashtable.Add("X-DEVICE-NAME", SystemInfo.deviceModel);
                requestHeaderHashtable.Add("X-DEVICE-TYPE", "1");
                requestHeaderHashtable.Add("X-DEVICE-WIDTH", Screen.width.ToString());
                requestHeaderHashtable.Add("X-DEVICE-HEIGHT", Screen.height.ToString());
                requestHeaderHashtable.Add("X-PLATFORM-TYPE", 1.ToString());
                requestHeaderHashtable.Add("X-OS-TYPE", 1.ToString());
                // Takes the leading version number from an "Android OS ..." string, e.g. "Android
                // OS 10 ..." gives "10". Any string that does not match is sent unchanged.
                requestHeaderHashtable.Add("X-PLATFORM-VERSION", Regex.Replace(SystemInfo.operatingSystem, @"^Android OS ([0-9.]+).*", "$1"));
                requestHeaderHashtable.Add("X-OS-VERSION", Regex.Replace(SystemInfo.operatingSystem, @"^Android OS ([0-9.]+).*", "$1"));
                requestHeaderHashtable.Add("X-MARKET-TYPE", 1.ToString());

                // Both device headers are added together, and only when a positive id and a
                // non-empty hash are both stored in PlayerPrefs.
                if (0 < PlayerPrefs.GetInt("userDeviceId", 0) && ! string.IsNullOrEmpty(PlayerPrefs.GetString("userDeviceHash", string.Empty)))
                {
                    requestHeaderHashtable.Add("X-USER-DEVICE-ID", PlayerPrefs.GetInt("userDeviceId", 0).ToString());
                    requestHeaderHashtable.Add("X-USER-DEVICE-HASH", PlayerPrefs.GetString("userDeviceHash", string.Empty));
                }
            }

            return requestHeaderHashtable;
        }
    }

    /// <summary>
    /// Holds the chosen language and the values derived from it in static fields that are filled on
    /// first read and cleared by SwitchLanguage.
    /// </summary>
    public static class I18N
    {
        /// <summary>
        /// Unknown (0) marks a locale that has not been resolved yet. The names follow a
        /// language_COUNTRY form, which the code-extracting regexes depend on.
        /// </summary>
        public enum Locale
        {
            Unknown = 0,
            ja_JP = 1,
            en_US = 2,
            ko_KR = 3,
            zh_CN = 4,
            zh_TW = 5,
            zh_HK = 6
        }
        public const string PLAYER_PREF_KEY_LANGUAGE = "language";
        /// <summary>
        /// Only Japanese and English have entries, so any language that reaches a lookup in this
        /// map without an entry throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<SystemLanguage, Locale> languageLocaleMap;
        /// <summary>
        /// Built once on first access and never cleared, not even by SwitchLanguage.
        /// </summary>
        private static List<string> _localeList;
        private static SystemLanguage _currentLanguage;
        private static Locale _currentLocale;
        private static string _currentLanguageCode;
        private static string _currentCountryCode;
        /// <summary>
        /// The Unknown and empty start values are the markers that the lazy getters test before
        /// resolving a value.
        /// </summary>
        static I18N()
        {
            languageLocaleMap = new Dictionary<SystemLanguage, Locale>()
            {
                {SystemLanguage.Japanese, Locale.ja_JP},
                {SystemLanguage.English, Locale.en_US}
            };

            _currentLanguage = SystemLanguage.Unknown;
            _currentLocale = Locale.Unknown;
            _currentLanguageCode = string.Empty;
            _currentCountryCode = string.Empty;
        }
        /// <summary>
        /// Turns each language from LocalizationSetting.instance.languageList into its locale name,
        /// e.g. Japanese becomes "ja_JP", keeping the order of that list.
        /// </summary>
        public static List<string> localeList
        {
            get {
                if (_localeList == null)
                {
                    _localeList = new List<string>();

                    foreach (var language in LocalizationSetting.instance.languageList)
                    {
                        _localeList.Add(languageLocaleMap[language].ToString());
                    }
                }

                return _localeList;
            }
        }
        /// <summary>
        /// Uses the device language when LocalizationSetting lists it, and otherwise the configured
        /// default. The result is cached until it is set again.
        /// </summary>
        public static SystemLanguage currentLanguage
        {
            get {
                if (_currentLanguage == SystemLanguage.Unknown)
                {
                    SystemLanguage deviceLanguage = Application.systemLanguage;

                    if (LocalizationSetting.instance.HasLanguage(deviceLanguage))
                    {
                        _currentLanguage = deviceLanguage;
                    }
                    else
                    {
                        _currentLanguage = LocalizationSetting.instance.defaultLanguage;
                    }
                }

                return _currentLanguage;
            }
            set {
                _currentLanguage = value;
            }
        }
        /// <summary>
        /// Derived from currentLanguage through languageLocaleMap the first time it is read, then
        /// cached until it is reset to Unknown.
        /// </summary>
        public static Locale currentLocale
        {
            get {
                if (_currentLocale == Locale.Unknown)
                {
                    _currentLocale = languageLocaleMap[currentLanguage];
                }

                return _currentLocale;
            }
            set {
                _currentLocale = value;
            }
        }
        /// <summary>
        /// For ja_JP the regex captures "ja". For Unknown there is no match, so the empty group
        /// value is stored and the lookup runs again on the next read.
        /// </summary>
        public static string currentLanguageCode
        {
             get {
                if (string.IsNullOrEmpty(_currentLanguageCode))
                {
                    Match currentLocaleMatch = Regex.Match(currentLocale.ToString(), "^([a-z]{2})_[A-Z]{2}$");
                    _currentLanguageCode = currentLocaleMatch.Groups[1].Value;
                }

                return _currentLanguageCode;
             }
             set {
                _currentLanguageCode = value;
             }
        }
        /// <summary>
        /// Same as currentLanguageCode but captures the country part, e.g. "JP" from ja_JP.
        /// </summary>
        public static string currentCountryCode
        {
             get {
                if (string.IsNullOrEmpty(_currentCountryCode))
                {
                    Match currentLocaleMatch = Regex.Match(currentLocale.ToString(), "^[a-z]{2}_([A-Z]{2})$");
                    _currentCountryCode = currentLocaleMatch.Groups[1].Value;
                }

                return _currentCountryCode;
             }
             set {
                _currentCountryCode = value;
             }
        }

        public static string GetString(string key)
        {
            return LocalizationManager.instance.GetString(key);
        }

        /// <summary>
        /// Checks with CheckKey&lt;string&gt; first and returns defaultValue when the key is
        /// absent; the other typed overloads below follow the same pattern with their own type
        /// argument.
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            if (! LocalizationManager.instance.CheckKey<string>(key))
            {
                return defaultValue;
            }

            return I18N.GetString(key);
        }

        public static int GetInt(string key)
        {
            return LocalizationManager.instance.GetInt(key);
        }

        public static int GetInt(string key, int defaultValue)
        {
            if (! LocalizationManager.instance.CheckKey<int>(key))
            {
                return defaultValue;
            }

            return I18N.GetInt(key);
        }

        public static float GetFloat(string key)
        {
            return LocalizationManager.instance.GetFloat(key);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            if (! LocalizationManager.instance.CheckKey<float>(key))
            {
                return defaultValue;
            }

            return I18N.GetFloat(key);
        }

        public static bool GetBool(string key)
        {
            return LocalizationManager.instance.GetBool(key);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            if (! LocalizationManager.instance.CheckKey<bool>(key))
            {
                return defaultValue;
            }

            return I18N.GetBool(key);
        }

        /// <summary>
        /// Clears the three derived caches so that their next reads recompute from the new
        /// language, then reloads LocalizationManager.
        /// </summary>
        public static void SwitchLanguage(SystemLanguage language)
        {
            I18N.currentLocale = Locale.Unknown;
            I18N.currentLanguageCode = string.Empty;
            I18N.currentCountryCode = string.Empty;
            I18N.currentLanguage = language;

            // By this point all the cached values have been cleared, so any locale lookup during
            // the reload resolves from the new language.
            LocalizationManager.instance.Reload();
        }
    }
}
