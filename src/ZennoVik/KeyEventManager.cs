/*
 * Collects key-down and key-up handlers per key and calls them when Unity's Input reports that
 * key. RegisterKeyEvent puts each handler at the front of a linked list for its event type and key
 * code, and adds the key code to a per-type poll list. InvokeKeyEvent walks the poll lists, asks
 * Input.GetKeyDown or Input.GetKeyUp, and passes each match to DispatchKeyEvent, which calls
 * handlers newest first until one returns true. Removing a handler takes it out of its linked
 * list; its key code leaves the poll list only later, when ExistsKeyEventHandler finds no handlers
 * left for it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZennoVik
{
	/// <summary>
	/// キーイベント管理クラス
	/// </summary>
	/// <remarks>
	/// Key イベント管理クラス。
	/// アプリケーション全体のキーイベント(KeyDown, KeyUp)を管理し、押されたキーを見て、
	/// ハンドラ群に通知する。
	/// 
	/// ハンドラはスタック構造となっており、後から(より上で)登録されたものほど、通知優先度が高い。これにより、モーダル表示に対処する。
	/// </remarks>
	public class KeyEventManager
	{
		///////////////////////////////////////////////////////////////////////////////
		// モーダル表示への対応について
		// キーイベントハンドラはスタック構造となっており、
		// 新規のキーイベントハンドラは、スタック上、キーコードに登録されているハンドラ群の
		// "上"に登録される(より早く通知される対象となる)。
		// キーイベント通知時は、スタック上で上に登録されているハンドラほど優先的に実行し、
		// もし処理が実行されたハンドラが存在したら、aleradyDone = true を返す事により、
		// それ以下のハンドラには通知を行わない。
		// モーダルの場合、モーダル内で使われる入力キーのイベントハンドラを、通常より高い
		// 優先度で登録するため(つまりは同じキーコードのイベントハンドラを通常より上に積み上げ)、
		// 結果として、通知の際にモーダル内のイベントハンドラに通知が行われ、モーダル外へは
		// 通知が行かない。
		// モーダル終了時は、登録したイベントハンドラを解除するのみで良い(主にunityにスクリプトを
		// アタッチするケースを考え、明示的に消してもらう方が良いと判断した。
		// 自動でイベントハンドラの解除を行うのはprefabを使う想定として、むしろツールを作る
		// 場合に検討する)
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// キーイベントタイプ
		/// </summary>
		public enum KeyEventType
		{
			/// <summary>
			/// なし
			/// </summary>
			None,

			/// <summary>
			/// キーアップ
			/// </summary>
			Up,

			/// <summary>
			/// キーダウン
			/// </summary>
			Down,
		}

		/// <summary>
		/// キーハンドラ
		/// </summary>
		/// <returns>処理が完了してパイプライン処理を終了するかどうか</returns>
		public delegate bool OnKeyDelegate ();

		/// <summary>
		/// キー情報
		/// </summary>
		/// <remarks>
		/// 登録されたキーイベントのキーコードやハンドラ群を管理するためのkeyEventTypeとkeyCodeのペア情報。
		/// </remarks>
		public class KeyEventHandler
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="keyEventType">登録するイベントハンドラのイベントの種類</param>
			/// <param name="keyCode">関連付けるキーコード</param>
			/// <param name="callback">登録するイベントハンドラのコールバック関数</param>
			public KeyEventHandler (
				Component.Base component,
				KeyEventManager.KeyEventType keyEventType,
				KeyCode keyCode,
				OnKeyDelegate callback)
			{
				// Stores the arguments as given without checks; a null callback throws
				// NullReferenceException only when DispatchKeyEvent invokes it.
				this.component = component;
				this.keyEventType = keyEventType;
				this.keyCode = keyCode;
				this.callback = callback;
			}

			///<summary>
			///キーイベントの担当コンポーネント
			///</summary>
			public ZennoVik.Component.Base component { get; set; }

			///<summary>
			///登録するイベントハンドラのイベントの種類
			///</summary>
			public KeyEventManager.KeyEventType keyEventType { get; set; }

			///<summary>
			///関連付けるキーコード
			///</summary>
			public KeyCode keyCode { get; set; }

			///<summary>
			///登録するイベントハンドラのコールバック関数
			///</summary>
			public OnKeyDelegate callback { get; set; }
		}

		/// <summary>
		/// キーイベントタイプ毎の監視対象のキーコードリスト
		/// </summary>
		private Dictionary<KeyEventType, List<KeyCode>> registeredKeyCodeListMap;

		/// <summary>
		/// キーイベントのハンドラのリスト
		/// </summary>
		private Dictionary<string, LinkedList<KeyEventHandler>> keyEventHandlerListMap;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public KeyEventManager ()
		{
			// Only Down and Up get a key-code list, so RegisterKeyEvent and ExistsKeyEventHandler
			// expect one of those two; None serves as the "any type" value in
			// RemoveKeyEventHandlersByComponent.
			Dictionary<KeyEventType, List<KeyCode>> keyEventCodeLists = new Dictionary<KeyEventType, List<KeyCode>> ();
			keyEventCodeLists.Add (KeyEventType.Down, new List<KeyCode> ());
			keyEventCodeLists.Add (KeyEventType.Up, new List<KeyCode> ());
			registeredKeyCodeListMap = keyEventCodeLists;
			// Keyed by the strings CreateHashKey builds, one linked list per event type and key
			// code pair.
			keyEventHandlerListMap = new Dictionary<string, LinkedList<KeyEventHandler>> ();
		}

		/// <summary>
		/// キーダウンイベントのハンドラを登録する
		/// </summary>
		/// <param name="keyCode">キーイベントを補足するキーコード</param>
		/// <param name="callback">補足した時に呼ばれるコールバック</param>
		public void RegisterKeyDownEvent (ZennoVik.Component.Base component, KeyCode keyCode, OnKeyDelegate callback)
		{
			RegisterKeyEvent (component, KeyEventType.Down, keyCode, callback);
		}

		/// <summary>
		/// キーアップイベントのハンドラを登録する
		/// </summary>
		/// <param name="keyCode">キーイベントを補足するキーコード</param>
		/// <param name="callback">補足した時に呼ばれるコールバック</param>
		public void RegisterKeyUpEvent (ZennoVik.Component.Base component, KeyCode keyCode, OnKeyDelegate callback)
		{
			RegisterKeyEvent (component, KeyEventType.Up, keyCode, callback);
		}

		/// <summary>
		/// キーイベントのハンドラを登録する
		/// </summary>
		/// <param name="keyCode">キーイベントを補足するキーコード</param>
		/// <param name="callback">補足した時に呼ばれるコールバック</param>
		public void RegisterKeyEvent (
			ZennoVik.Component.Base component,
			KeyEventType keyEventType,
			KeyCode keyCode,
			OnKeyDelegate callback)
		{
			// The list for a pair is created on first registration and kept in the map even after
			// it becomes empty.
			if (!keyEventHandlerListMap.ContainsKey (CreateHashKey (keyEventType, keyCode))) {
				keyEventHandlerListMap [CreateHashKey (keyEventType, keyCode)] = new LinkedList<KeyEventHandler> ();
			}
			// AddFirst puts the newest handler on top of the stack. Example: a screen registers
			// Escape, then a modal registers Escape; the list becomes [modal, screen], and while
			// the modal's callback returns true the screen's never runs. Duplicates are not
			// checked, so registering the same component and callback twice adds two entries.
			keyEventHandlerListMap [CreateHashKey (keyEventType, keyCode)].AddFirst (new KeyEventHandler (component, keyEventType, keyCode, callback));

			// The key code is added once per type however many handlers share it; this also
			// restores a key code that ExistsKeyEventHandler pruned earlier.
			if (!registeredKeyCodeListMap [keyEventType].Contains (keyCode)) {
				registeredKeyCodeListMap [keyEventType].Add (keyCode);
			}
		}

		/// <summary>
		/// 登録済みのキーボードダウンイベントのハンドラを解除する
		/// </summary>
		/// <param name="keyCode">キーイベントを補足するキーコード</param>
		/// <param name="callback">登録済みのコールバック</param>
		public void RemoveKeyDownEventHandler (ZennoVik.Component.Base component, KeyCode keyCode, OnKeyDelegate callback)
		{
			RemoveKeyEventHandler (component, KeyEventType.Down, keyCode, callback);
		}

		/// <summary>
		/// 登録済みのキーボードアップイベントのハンドラを解除する
		/// </summary>
		/// <param name="keyCode">キーイベントを補足するキーコード</param>
		/// <param name="callback">登録済みのコールバック</param>
		public void RemoveKeyUpEventHandler (ZennoVik.Component.Base component, KeyCode keyCode, OnKeyDelegate callback)
		{
			RemoveKeyEventHandler (component, KeyEventType.Up, keyCode, callback);
		}

		/// <summary>
		/// 登録済みのキーボードイベントのハンドラを解除する
		/// </summary>
		/// <param name="keyCode">キーイベントを補足するキーコード</param>
		/// <param name="callback">登録済みのコールバック</param>
		public void RemoveKeyEventHandler (
			ZennoVik.Component.Base component,
			KeyEventType keyEventType,
			KeyCode keyCode,
			OnKeyDelegate callback)
		{
			// FindKeyEventHandler returns the first match from the front, so when the same pair
			// was registered twice each call removes only the most recent entry. Nothing happens
			// when no handler matches.
			KeyEventHandler keyEventHandler = FindKeyEventHandler (component, keyEventType, keyCode, callback);
			if (keyEventHandler != null) {
				keyEventHandlerListMap [CreateHashKey (keyEventType, keyCode)].Remove (keyEventHandler);
			}
		}

		/// <summary>
		/// コンポーネントによって登録されたイベントハンドラを全て削除する
		/// </summary>
		/// <param name="component">登録したコンポーネント</param>
		public void RemoveKeyEventHandlersByComponent (ZennoVik.Component.Base component)
		{
			// KeyEventType.None matches handlers of every event type.
			RemoveKeyEventHandlersByComponent (component, KeyEventType.None);
		}

		/// <summary>
		/// コンポーネントによって登録されたイベントハンドラを全て削除する
		/// </summary>
		/// <param name="component">登録したコンポーネント</param>
		/// <param name="keyEventType">イベントタイプ</param>
		public void RemoveKeyEventHandlersByComponent (ZennoVik.Component.Base component, KeyEventType keyEventType)
		{
			// (KeyCode)0, which is KeyCode.None, matches every key code.
			RemoveKeyEventHandlersByComponent (component, keyEventType, (KeyCode)0);
		}

		/// <summary>
		/// コンポーネントによって登録されたイベントハンドラを全て削除する
		/// </summary>
		/// <param name="component">登録したコンポーネント</param>
		/// <param name="keyEventType">イベントタイプ</param>
		/// <param name="keyCode">キーコード</param>
		public void RemoveKeyEventHandlersByComponent (
			ZennoVik.Component.Base component,
			KeyEventType keyEventType,
			KeyCode keyCode)
		{
			// Matches are gathered first and removed afterwards, because removing from a
			// LinkedList while foreach walks it makes the enumerator throw
			// InvalidOperationException.
			List<KeyEventHandler> removeKeyEventHandlerList = new List<KeyEventHandler> ();
			foreach (KeyValuePair<string, LinkedList<KeyEventHandler>> keyEventHandlerList in keyEventHandlerListMap) {
				foreach (KeyEventHandler keyEventHandler in keyEventHandlerList.Value) {
					if (keyEventHandler.component.GetInstanceID () == component.GetInstanceID ()) {
						// Example: with Down and (KeyCode)0, every Down handler of the component
						// is taken whatever its key, and its Up handlers stay.
						if (keyEventType == KeyEventType.None || keyEventHandler.keyEventType == keyEventType) {
							if (keyCode == (KeyCode)0 || keyEventHandler.keyCode == keyCode) {
								removeKeyEventHandlerList.Add (keyEventHandler);
							}
						}
					}
				}
			}
			foreach (KeyEventHandler removeKeyEventHandler in removeKeyEventHandlerList) {
				// Each handler is removed from the list named by its own type and key, which works
				// even when the wildcards gathered handlers from several lists. Emptied lists stay
				// in the map.
				keyEventHandlerListMap [CreateHashKey (removeKeyEventHandler.keyEventType, removeKeyEventHandler.keyCode)].Remove (removeKeyEventHandler);
			}
		}

		/// <summary>
		/// 登録済みのキーボードダウンイベントのハンドラを検索する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		/// <param name="callback">登録されているコールバック</param>
		/// <returns></returns>
		public KeyEventManager.KeyEventHandler FindKeyDownEventHandler (
			ZennoVik.Component.Base component,
			KeyCode keyCode,
			OnKeyDelegate callback)
		{
			return FindKeyEventHandler (component, KeyEventType.Down, keyCode, callback);
		}

		/// <summary>
		/// 登録済みのキーボードアップイベントのハンドラを検索する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		/// <param name="callback">登録されているコールバック</param>
		/// <returns></returns>
		public KeyEventManager.KeyEventHandler FindKeyUpEventHandler (
			ZennoVik.Component.Base component,
			KeyCode keyCode,
			OnKeyDelegate callback)
		{
			return FindKeyEventHandler (component, KeyEventType.Up, keyCode, callback);
		}

		/// <summary>
		/// 登録済みのキーボードイベントのハンドラを検索する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		/// <param name="callback">登録されているコールバック</param>
		/// <returns></returns>
		public KeyEventManager.KeyEventHandler FindKeyEventHandler (
			ZennoVik.Component.Base component,
			KeyEventType keyEventType,
			KeyCode keyCode,
			OnKeyDelegate callback)
		{
			// Checked first so that a pair with no list is never indexed; the check can also prune
			// the key code as a side effect.
			if (ExistsKeyEventHandler (keyEventType, keyCode)) {
				foreach (KeyEventHandler keyEventHandler in keyEventHandlerListMap[CreateHashKey (keyEventType, keyCode)]) {
					// Both the component's instance ID and the callback must match; delegate
					// equality compares target and method, so a new delegate made from the same
					// instance method still matches.
					if (keyEventHandler.component.GetInstanceID () == component.GetInstanceID () && keyEventHandler.callback == callback) {
						return keyEventHandler;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 登録済みのキーボードダウンイベントのハンドラが存在するかを取得する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		/// <returns>登録済みのイベントハンドラがあるかどうか</returns>
		public bool ExistsKeyDownEventHandler (KeyCode keyCode)
		{
			return ExistsKeyEventHandler (KeyEventManager.KeyEventType.Down, keyCode);
		}

		/// <summary>
		/// 登録済みのキーボードアップイベントのハンドラが存在するかを取得する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		/// <returns>登録済みのイベントハンドラがあるかどうか</returns>
		public bool ExistsKeyUpEventHandler (KeyCode keyCode)
		{
			return ExistsKeyEventHandler (KeyEventManager.KeyEventType.Up, keyCode);
		}

		/// <summary>
		/// 登録済みのキーボードイベントのハンドラが存在するかを取得する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		/// <returns>登録済みのイベントハンドラがあるかどうか</returns>
		public bool ExistsKeyEventHandler (KeyEventType keyEventType, KeyCode keyCode)
		{
			// All three checks must hold: the key code is in the poll list, a list exists for the
			// pair, and it holds at least one handler. Otherwise the key code is dropped from the
			// poll list, which is how keys whose handlers were all removed stop being polled;
			// removing an absent key code does nothing.
			if (registeredKeyCodeListMap [keyEventType].Contains (keyCode) &&
				keyEventHandlerListMap.ContainsKey (CreateHashKey (keyEventType, keyCode)) &&
				0 < keyEventHandlerListMap [CreateHashKey (keyEventType, keyCode)].Count
			) {
				return true;
			} else {
				registeredKeyCodeListMap [keyEventType].Remove (keyCode);
				return false;
			}
		}

		/// <summary>
		/// 指定のキーコードのキーダウンイベントが発生している場合に、結びつけられたコールバックを発火する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		public void DispatchKeyDownEvent (KeyCode keyCode)
		{
			DispatchKeyEvent (KeyEventManager.KeyEventType.Down, keyCode);
		}

		/// <summary>
		/// 指定のキーコードのキーアップイベントが発生している場合に、結びつけられたコールバックを発火する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		public void DispatchKeyUpEvent (KeyCode keyCode)
		{
			DispatchKeyEvent (KeyEventManager.KeyEventType.Up, keyCode);
		}

		/// <summary>
		/// 指定のキーコードのキーイベントが発生している場合に、結びつけられたコールバックを発火する
		/// </summary>
		/// <param name="keyCode">キーコード</param>
		public void DispatchKeyEvent (
			KeyEventType keyEventType,
			KeyCode keyCode)
		{
			if (ExistsKeyEventHandler (keyEventType, keyCode)) {
				// A copy is iterated because a callback may register or remove handlers for the
				// same key, e.g. when it opens or closes a modal.
				foreach (KeyEventHandler keyEventHandler in new List<KeyEventHandler> (keyEventHandlerListMap[CreateHashKey (keyEventType, keyCode)])) {
					// A handler with a null component is passed over but stays in the list until a
					// Remove method takes it out.
					if (null == keyEventHandler.component) {
						continue;
					}
					// True consumes the event and older handlers are not called; false lets the
					// next handler down the stack run as well.
					bool aleradyDone = keyEventHandler.callback ();
					if (aleradyDone) {
						break;
					}
				}
			}
		}

		/// <summary>
		/// このクラスが管理しているキーイベントを発火する(ゲームのUpdateの箇所で呼び出す)
		/// </summary>
		public void InvokeKeyEvent ()
		{
			foreach (KeyValuePair<KeyEventType, List<KeyCode>> keyCodeList in registeredKeyCodeListMap) {
				if (0 < keyCodeList.Value.Count) {
					// A copy is walked because DispatchKeyEvent calls ExistsKeyEventHandler, which
					// can remove a key code from this very list, and callbacks can add new ones;
					// changing a List during its own foreach would throw.
					foreach (KeyCode keyCode in new List<KeyCode> (keyCodeList.Value)) {
						// GetKeyDown and GetKeyUp are true only in the frame the key changes
						// state, so each press or release is dispatched once.
						if ((keyCodeList.Key == KeyEventType.Down && Input.GetKeyDown (keyCode)) ||
							(keyCodeList.Key == KeyEventType.Up && Input.GetKeyUp (keyCode))) {
							DispatchKeyEvent (keyCodeList.Key, keyCode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Example: Down with KeyCode.Space gives "Down.Space"; Down and Up give different strings
		/// for the same key, keeping their stacks apart.
		/// </summary>
		private string CreateHashKey (KeyEventType keyEventType, KeyCode keyCode)
		{
			return String.Format ("{0}.{1}", keyEventType.ToString (), keyCode.ToString ());
		}
	}
}
