/*
 * Fills a Texture component's image from one of three sources chosen by loadType: a data URI
 * already in hand, an image fetched directly from a URL, or a JSON API whose response a
 * caller-supplied delegate turns into a data URI. Each AddComponentTo overload stores its inputs
 * and sets loadType. Start then waits until loadType is set, and LoadImage's coroutine waits until
 * that type's inputs are present before dispatching. Data URIs lose their png or jpeg base64
 * header and are decoded into image.dataBinary, while the URL path assigns image.texture2D. The
 * remote paths report through the optional success and failure delegates.
 */
using System.Text.RegularExpressions;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using ZennoVik.Utility;

namespace ZennoVik.Behaviour {
	// リモートから画像(Data URI)を取得し、読み込む挙動
	// RemoteImage * Needs * ZennoVik.Component.Texture
	// Use HTTP
	public class RemoteImage : Base {

		/// <summary>
		/// None means not yet configured; Start polls each frame until another value is set.
		/// </summary>
		public enum LoadType {
			None		= 0,
			Direct		= 1,
			RemoteURL	= 2,
			RemoteAPI	= 3
		};

	#region Exported Parameters

	public LoadType loadType {
		get {
			return _loadType;
		}
		set {
			if (_loadType != value) {
				_loadType = value;
			}
		}
	}
	LoadType _loadType;

	/// <summary>
	/// Looked up on first use from the component's GameObject and then cached; Start calls
	/// Destroy(this) when it is missing.
	/// </summary>
	private ZennoVik.Component.Texture image {
		get {
			if (null == _image) {
				_image = component.GetComponent<ZennoVik.Component.Texture>();
			}
			return _image;
		}
	}
	ZennoVik.Component.Texture _image;

	public string dataURI {
		get {
			return _dataURI;
		}
		set {
			if (_dataURI != value) {
				_dataURI = value;
			}
		}
	}
	string _dataURI = string.Empty;

	public string remoteURL {
		get {
			return _remoteURL;
		}
		set {
			if (_remoteURL != value) {
				_remoteURL = value;
			}
		}
	}
	string _remoteURL = string.Empty;

	/// <summary>
	/// Turned into the query string on both remote paths; it may stay null.
	/// </summary>
	public Dictionary<string, string> requestParameterDict {
		get {
			return _requestParameterDict;
		}
		set {
			if (_requestParameterDict != value) {
				_requestParameterDict = value;
			}
		}
	}
	Dictionary<string, string> _requestParameterDict;

	public OnLoadSucceedDelegate onLoadSucceedDelegate {
		get {
			return _onLoadSucceedDelegate;
		}
		set {
			if (_onLoadSucceedDelegate != value) {
				_onLoadSucceedDelegate = value;
			}
		}
	}
	OnLoadSucceedDelegate _onLoadSucceedDelegate;

	public OnLoadFailureDelegate onLoadFailureDelegate {
		get {
			return _onLoadFailureDelegate;
		}
		set {
			if (_onLoadFailureDelegate != value) {
				_onLoadFailureDelegate = value;
			}
		}
	}
	OnLoadFailureDelegate _onLoadFailureDelegate;

	/// <summary>
	/// Receives the parsed JSON object, or null when the response is not a JSON object, and returns
	/// a data URI. A null or empty return is reported as a failure.
	/// </summary>
	public ParseAPIResultDelegate parseAPIResultDelegate {
		get {
			return _parseAPIResultDelegate;
		}
		set {
			if (_parseAPIResultDelegate != value) {
				_parseAPIResultDelegate = value;
			}
		}
	}
	ParseAPIResultDelegate _parseAPIResultDelegate;

	#endregion Exported Parameters

	public delegate void OnLoadSucceedDelegate();
	/// <summary>
	/// The URL path always reports ServerError. The API path forwards the HTTP helper's code, or
	/// ByParameterRequired when the parse delegate yields nothing.
	/// </summary>
	public delegate void OnLoadFailureDelegate(HTTP.ErrorCode errorCode, string errorMessage);
	public delegate string ParseAPIResultDelegate(IDictionary json);

	/// <summary>
	/// 手持ちの Data URI をロードする
	/// </summary>
	public static RemoteImage AddComponentTo(
		ZennoVik.Component.Texture component,
		string dataURI) {

		// Each call adds another RemoteImage; none of the overloads checks for an existing one.
		var instance = component.gameObject.AddComponent<RemoteImage>();
		instance.component = component;
		instance.dataURI = dataURI;
		instance.loadType = LoadType.Direct;
		return instance;
	}

	/// <summary>
	/// Deprecated: 画像取得API に対して、GET リクエストで画像 の URL を取得して、ロードする
	/// </summary>
	public static RemoteImage AddComponentTo(
		ZennoVik.Component.Texture component,
		string remoteURL,
		Dictionary<string, string> requestParameterDict,
		OnLoadSucceedDelegate onLoadSucceedDelegate = null,
		OnLoadFailureDelegate onLoadFailureDelegate = null) {

		var instance = component.gameObject.AddComponent<RemoteImage>();
		instance.component = component;
		instance.remoteURL = remoteURL;
		// Optional arguments are copied only when given, so the fields otherwise stay null; the
		// load code checks each delegate before calling it.
		if (null != requestParameterDict) {
			instance.requestParameterDict = requestParameterDict;
		}
		if (null != onLoadSucceedDelegate) {
			instance.onLoadSucceedDelegate = onLoadSucceedDelegate;
		}
		if (null != onLoadFailureDelegate) {
			instance.onLoadFailureDelegate = onLoadFailureDelegate;
		}
		instance.loadType = LoadType.RemoteURL;
		return instance;
	}

	/// <summary>
	/// 画像取得API に対して、GET リクエストで取得できる json から Data URI を取得するメソッドをデリゲートで指定して、画像をロードする
	/// </summary>
	public static RemoteImage AddComponentTo(
		ZennoVik.Component.Texture component,
		string remoteURL,
		Dictionary<string, string> requestParameterDict,
		ParseAPIResultDelegate callback,
		OnLoadSucceedDelegate onLoadSucceedDelegate = null,
		OnLoadFailureDelegate onLoadFailureDelegate = null) {

		var instance = component.gameObject.AddComponent<RemoteImage>();
		instance.component = component;
		instance.parseAPIResultDelegate = callback;
		instance.remoteURL = remoteURL;
		if (null != requestParameterDict) {
			instance.requestParameterDict = requestParameterDict;
		}
		if (null != onLoadSucceedDelegate) {
			instance.onLoadSucceedDelegate = onLoadSucceedDelegate;
		}
		if (null != onLoadFailureDelegate) {
			instance.onLoadFailureDelegate = onLoadFailureDelegate;
		}
		instance.loadType = LoadType.RemoteAPI;
		return instance;
	}

	#region Monobehaviour Hooks

	public IEnumerator Start() {
		if (null == image) {
			Destroy(this);
		}
		// Waits one frame at a time until some load type is set, so an instance added without
		// AddComponentTo can be configured afterwards.
		while(loadType == LoadType.None) {
			yield return null;
		}
		LoadImage();
	}

	#endregion Monobehaviour Hooks

	/// <summary>
	/// Public, so a load can be repeated; each call starts a new coroutine.
	/// </summary>
	public void LoadImage() {
		StartCoroutine(LoadImageCoroutine());
	}

	private IEnumerator LoadImageCoroutine() {
		// Each case polls per frame until its inputs are non-empty, and RemoteAPI also needs the
		// parse delegate. None matches no case and does nothing.
		switch(loadType) {
			case LoadType.Direct: {
				while(string.IsNullOrEmpty(dataURI)) {
					yield return null;
				}
				LoadImageByDirect();
			}
			break;

			case LoadType.RemoteURL: {
				while(string.IsNullOrEmpty(remoteURL)) {
					yield return null;
				}
				LoadImageByRemoteURL();
			}
			break;

			case LoadType.RemoteAPI: {
				while(string.IsNullOrEmpty(remoteURL) || parseAPIResultDelegate == null) {
					yield return null;
				}
				LoadImageByRemoteAPI();
			}
			break;
		}
	}

	private void LoadImageByDirect() {
		if (string.IsNullOrEmpty(this.dataURI)) {
			return;
		}
		// Strips a leading header such as data:image/png;base64, before decoding. Any other header
		// stays in the string, and Convert.FromBase64String rejects it with a FormatException.
		byte[] bytes = Convert.FromBase64String(
			Regex.Replace(dataURI, @"^data:image/(png|jpe?g);base64,", string.Empty)
		);
		image.dataBinary = bytes;
	}

	private void LoadImageByRemoteURL() {
		StartCoroutine(LoadImageByRemoteURLCoroutine());
	}

	private IEnumerator LoadImageByRemoteURLCoroutine() {
		// Appends the query string built from the parameter dictionary to remoteURL; yielding the
		// WWW waits for the download to finish.
		WWW www = new WWW(remoteURL + HTTP.CreateQueryString(_requestParameterDict, true));
		yield return www;

		// Any transport error is reported as ServerError with WWW's message, and the texture is
		// left as it was.
		if (!string.IsNullOrEmpty(www.error)) {
			if (onLoadFailureDelegate != null) {
				onLoadFailureDelegate(HTTP.ErrorCode.ServerError, www.error);
			}
			yield break;
		}

		image.texture2D = www.texture;

		if (onLoadSucceedDelegate != null) {
			onLoadSucceedDelegate();
		}
	}

	private void LoadImageByRemoteAPI() {
		HTTP.GET(remoteURL, _requestParameterDict, (responseText, responseHeaders) => {
			// The JSON must be an object at the top level, otherwise the delegate receives null.
			IDictionary node = MiniJSON.Json.Deserialize(responseText) as IDictionary;
			string dataURI = parseAPIResultDelegate(node);
			// A null or empty result from the delegate is reported as ByParameterRequired, and
			// nothing is loaded.
			if (string.IsNullOrEmpty(dataURI)) {
				if (onLoadFailureDelegate != null) {
					onLoadFailureDelegate(HTTP.ErrorCode.ByParameterRequired, "Failure parse DataURI.");
				}
				return;
			}
			byte[] bytes = Convert.FromBase64String(
				Regex.Replace(dataURI, @"^data:image/(png|jpe?g);base64,", string.Empty)
			);
			image.dataBinary = bytes;

			if (onLoadSucceedDelegate != null) {
				onLoadSucceedDelegate();
			}
		}, null, (errorCode, errorMessage) => {
			if (onLoadFailureDelegate != null) {
				onLoadFailureDelegate(errorCode, errorMessage);
			}
		});
	}
}
}
