/*
 * Shared base for the tween components. Subclasses set valueType and their from/to values, and Run
 * waits for delay before starting one iTween ValueTo on this GameObject. iTween then calls the
 * subclass's OnUpdateTween…/OnCompleteTween… methods by name. OnCompleteTween flags the ZennoVik
 * component, fires onCompleteCallback, and for a non-looping tween stops and destroys this
 * component.
 */
using UnityEngine;
using System.Collections;

namespace ZennoVik.Tween {
	public delegate void OnUpdateCallback();
	public delegate void OnCompleteCallback();

	public abstract class Base : MonoBehaviour {
		public ValueType			valueType				= ValueType.Float;
		public float				duration				= 1.0f;
		public float				delay					= 0.0f;
		public EaseType				easeType				= EaseType.linear;
		public LoopType				loopType				= LoopType.none;
		public string				onUpdateCallbackName	= string.Empty;
		public string				onCompleteCallbackName	= string.Empty;
		public OnUpdateCallback		onUpdateCallback;
		public OnCompleteCallback	onCompleteCallback;
		public bool					destroyOnComplete		= true;
		public string				ID;

		protected float				floatFrom;
		protected float				floatTo;
		protected Vector3			vector3From;
		protected Vector3			vector3To;

		protected GameObject		go;

		/// <summary>
		/// Empty defaults. iTween reaches them only when onUpdateCallbackName names them, because
		/// the generated names end in the type name instead.
		/// </summary>
		public virtual void OnUpdateTweenFloat(float value) {}
		public virtual void OnUpdateTweenVector3(Vector3 value) {}
		public virtual void OnCompleteTween() {
			if(this.gameObject.HasComponent<ZennoVik.Component.Base>()) {	// 全トゥイーン完了時.
				if(!this.gameObject.GetComponent<ZennoVik.Component.Base>().initialTweenFinished) {
					this.gameObject.GetComponent<ZennoVik.Component.Base>().initialTweenFinished = true;
				}
			}
			if(null != onCompleteCallback) {
				onCompleteCallback();
			}
			// Looping tweens, and tweens with destroyOnComplete off, keep the component alive
			// after completion.
			if(LoopType.none == loopType && destroyOnComplete) {
				if(!string.IsNullOrEmpty(ID)) {
					StopByID();
				}
				Destroy(this);
			}
		}
		public void StopByID() {
			if(string.IsNullOrEmpty(ID)) {
				throw new ZennoVikException("'ID' property is not set.");
			}
			iTween.StopByName(this.gameObject, ID);
		}
		public void Run() {
			StartCoroutine("_Run");
		}

		/// <summary>
		/// Returns the configured name or a generated one, e.g. "OnUpdateTweenScale" for a Scale
		/// component. iTween looks this name up on the GameObject, so a matching method must exist
		/// there.
		/// </summary>
		protected string CreateOnUpdateCallbackName() {
			if(!string.IsNullOrEmpty(onUpdateCallbackName)) {
				return onUpdateCallbackName;
			}
			return "OnUpdateTween" + this.GetType().Name;
		}
		protected string CreateOnCompleteCallbackName() {
			if(!string.IsNullOrEmpty(onCompleteCallbackName)) {
				return onCompleteCallbackName;
			}
			return "OnCompleteTween" + this.GetType().Name;
		}

		protected IEnumerator _Run() {
			// 遅延用.
			if(0.0f < delay) {
				yield return new WaitForSeconds(delay);
			}

			// 共通ハッシュ.
			Hashtable iTweenHash = new Hashtable();
			iTweenHash.Add("time", duration);
			// Both casts go through the underlying numeric value, so EaseType and LoopType must
			// give their members the same values as iTween's enums.
			iTweenHash.Add("easetype", (iTween.EaseType)easeType);
			iTweenHash.Add("looptype", (iTween.LoopType)loopType);
			iTweenHash.Add("onupdate", CreateOnUpdateCallbackName());
			iTweenHash.Add("oncomplete", CreateOnCompleteCallbackName());

			// 型別.
			switch(valueType) {
				// Only Float and Vector3 add from and to; any other valueType leaves them out of
				// the hash.
				case ValueType.Float:
					iTweenHash.Add("from", floatFrom);
					iTweenHash.Add("to", floatTo);
					break;
				case ValueType.Vector3:
					iTweenHash.Add("from", vector3From);
					iTweenHash.Add("to", vector3To);
					break;
			}

			// ID.
			if(null != ID) {
				// Naming the tween lets StopByID find and stop it later.
				iTweenHash.Add("name", ID);
			}

			// トゥイーン再生中フラグ解除.
			if(this.gameObject.HasComponent<ZennoVik.Component.Base>()) {
				this.gameObject.GetComponent<ZennoVik.Component.Base>().waitingTweenRun = false;
			}

			// 再生.
			iTween.ValueTo(this.gameObject, iTweenHash);
		}
	}
}
