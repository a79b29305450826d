using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace ZennoVik.Utility {

	/// <summary>
	/// Owns named step queues for one GameObject and runs each as a coroutine on this behaviour, so
	/// the queues stop when this behaviour's coroutines stop.
	/// </summary>
	public class Sequence : MonoBehaviour {

		public delegate void SequenceCallbackDelegate();

		/// <summary>
		/// Name used by the parameterless Init, Load and InitOrLoad overloads, so all of them share
		/// one queue.
		/// </summary>
		public const string DEFAULT_NAME = "_blank";

		/// <summary>
		/// Sequence manager.
		/// </summary>
		/// <value>The sequence map.</value>
		public Dictionary<string, SequenceContainer> sequenceMap = new Dictionary<string, SequenceContainer>();

		/// <summary>
		/// Exists the specified sequenceName. 
		/// </summary>
		/// <returns>The exists.</returns>
		/// <param name="sequenceName">Sequence name.</param>
		public bool Exists(string sequenceName) {
			return sequenceMap.ContainsKey(sequenceName);
		}

		/// <summary>
		/// Initializes the default sequence.
		/// </summary>
		/// <returns>The sequence container.</returns>
		public SequenceContainer Init() {
			return Init(DEFAULT_NAME);
		}

		/// <summary>
		/// Initializes the specified sequenceName.
		/// </summary>
		/// <returns>The sequence container.</returns>
		/// <param name="sequenceName">Sequence name.</param>
		public SequenceContainer Init(string sequenceName) {
			return Init(sequenceName, false);
		}

		/// <summary>
		/// Initializes the specified sequenceName.
		/// </summary>
		/// <returns>The sequence container.</returns>
		/// <param name="sequenceName">Sequence name.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		public SequenceContainer Init(string sequenceName, bool loop) {
			// Names are unique; a second Init with the same name throws instead of replacing a
			// queue that may be running.
			if ( sequenceMap.ContainsKey(sequenceName) ) {
				throw new ZennoVikException("\"{0}\" is already initialized.".Sprintf(sequenceName));
			}
			sequenceMap[ sequenceName ] = new SequenceContainer(sequenceName, this);
			sequenceMap[ sequenceName ].loop = loop;
			return sequenceMap[ sequenceName ];
		}

		/// <summary>
		/// Load the default sequence.
		/// </summary>
		/// <returns>The load.</returns>
		public SequenceContainer Load() {
			return Load(DEFAULT_NAME);
		}

		/// <summary>
		/// Load the specified sequenceName.
		/// </summary>
		/// <returns>The load.</returns>
		/// <param name="sequenceName">Sequence name.</param>
		public SequenceContainer Load(string sequenceName) {
			if ( !sequenceMap.ContainsKey(sequenceName) ) {
				throw new ZennoVikException("\"{0}\" is not initialized.".Sprintf(sequenceName));
			}
			return sequenceMap[ sequenceName ];
		}

		/// <summary>
		/// Initializes or load.
		/// </summary>
		/// <returns>The or load.</returns>
		public SequenceContainer InitOrLoad() {
			return InitOrLoad(DEFAULT_NAME);
		}

		/// <summary>
		/// Initializes or load.
		/// </summary>
		/// <returns>The or load.</returns>
		/// <param name="seqenceName">Seqence name.</param>
		public SequenceContainer InitOrLoad(string seqenceName) {
			return InitOrLoad(seqenceName, false);
		}

		/// <summary>
		/// Initializes or load.
		/// </summary>
		/// <returns>The or load.</returns>
		/// <param name="seqenceName">Seqence name.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		public SequenceContainer InitOrLoad(string seqenceName, bool loop) {
			// When the queue already exists, idle or running, skipForRun makes the builder calls
			// that follow do nothing, so the same chain in repeated code does not append its steps
			// twice. Run clears the flag.
			if ( Exists(seqenceName) ) {
				SequenceContainer sequenceContainer = Load(seqenceName);
				sequenceContainer.skipForRun = true;
				return sequenceContainer;
			}
			return Init(seqenceName, loop);
		}

		/// <summary>
		/// Remove the specified sequenceName.
		/// </summary>
		/// <param name="sequenceName">Sequence name.</param>
		public void Remove(string sequenceName) {
			if ( !sequenceMap.ContainsKey(sequenceName) ) {
				throw new ZennoVikException("\"{0}\" is not initialized.".Sprintf(sequenceName));
			}
			sequenceMap.Remove(sequenceName);
		}

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear() {
			// Each container's delegates are released before the map is emptied, so a running
			// coroutine that still holds a container walks an already-fetched list but finds no
			// map entry to remove.
			foreach (KeyValuePair<string, SequenceContainer> it in sequenceMap) {
				it.Value.Clear();
			}
			sequenceMap.Clear();
		}

		/// <summary>
		/// Runs the sequence.
		/// </summary>
		/// <returns>The sequence.</returns>
		private IEnumerator RunSequenceContainer(SequenceContainer sequenceContainer) {
			// A second Run while one pass is active only logs; the steps are not run twice in
			// parallel.
			if ( sequenceContainer.running ) {
				Debug.LogWarning("Sequence has been running: [name: {0}]".Sprintf(sequenceContainer.name));
				yield break;
			}
			if ( 0 < sequenceContainer.count ) {
				sequenceContainer.running = true;
				sequenceContainer.status = SequenceContainer.Status.Started;
				// The invocation list is taken once here, so steps added during the pass run only
				// on the next pass.
				foreach (SequenceContainer.SequenceDelegate callback in sequenceContainer.GetSequenceDelegateList()) {
					// Immediate stop is checked before each step, so the current step and its
					// waits always finish first.
					if ( sequenceContainer.status == SequenceContainer.Status.StoppingImmediately ) {
						sequenceContainer.status = SequenceContainer.Status.Stopped;
						sequenceContainer.running = false;
						if ( !sequenceContainer.keep ) {
							sequenceContainer.Clear();
							if ( Exists(sequenceContainer.name) && sequenceMap[ sequenceContainer.name ] == sequenceContainer ) sequenceMap.Remove( sequenceContainer.name );
						}
						yield break;
					}
					float waitDuration = callback();
					// Zero still yields one WaitForSeconds; only a negative value skips the timed
					// wait entirely.
					if ( 0 <= waitDuration ) {
						yield return new WaitForSeconds(waitDuration);
					}
					if ( sequenceContainer.waitForResultDelegate != null ) {
						// Polled once per frame with no timeout; a condition that never turns true
						// holds the queue forever.
						while ( !sequenceContainer.waitForResultDelegate() ) { yield return 0; }
						sequenceContainer.waitForResultDelegate = null;
					}
					if ( sequenceContainer.waitingForFinishTween ) {
						// This checks the Component.Base on this GameObject, not the one a
						// WaitForFinishTween overload resolves; that flag is never set by the
						// builder methods shown, which go through waitForResultDelegate instead.
						Component.Base currentComponent = this.gameObject.GetComponent<Component.Base>();
						while ( currentComponent.tweening || !currentComponent.initialTweenFinished ) { yield return 0; }
						sequenceContainer.waitingForFinishTween = false;
					}
					if ( sequenceContainer.waitingForFinishPlayBGM ) {
						while ( ResourceLoader.instance.isPlayingBGM() ) { yield return 0; }
						sequenceContainer.waitingForFinishPlayBGM = false;
					}
					if ( sequenceContainer.waitingForFinishPlaySE ) {
						while ( ResourceLoader.instance.isPlayingSE() ) { yield return 0; }
						sequenceContainer.waitingForFinishPlaySE = false;
					}
					if ( sequenceContainer.waitingForFinishPlayVoice ) {
						while ( ResourceLoader.instance.isPlayingVoice() ) { yield return 0; }
						sequenceContainer.waitingForFinishPlayVoice = false;
					}
					// Iterates over a copy because entries are removed from the map inside the
					// loop.
					foreach (KeyValuePair<string, bool> waitingForFinishPlayCustom in new List<KeyValuePair<string, bool>>(sequenceContainer.waitingForFinishPlayCustomMap)) {
						if ( waitingForFinishPlayCustom.Value ) {
							while ( ResourceLoader.instance.isPlayingCustom(waitingForFinishPlayCustom.Key) ) { yield return 0; }
						}
						sequenceContainer.waitingForFinishPlayCustomMap.Remove( waitingForFinishPlayCustom.Key );
					}
				}
				// A plain Stop lets the whole pass finish and only prevents the next loop; an
				// immediate stop ends here if it was set during the last step.
				if ( sequenceContainer.status == SequenceContainer.Status.Stopping
				||	 sequenceContainer.status == SequenceContainer.Status.StoppingImmediately ) {
					sequenceContainer.status = SequenceContainer.Status.Stopped;
					sequenceContainer.running = false;
					if ( !sequenceContainer.keep ) {
						sequenceContainer.Clear();
						if ( Exists(sequenceContainer.name) && sequenceMap[ sequenceContainer.name ] == sequenceContainer ) sequenceMap.Remove( sequenceContainer.name );
					}
					yield break;
				}
				// running is cleared before the loop restart, otherwise the new coroutine would
				// hit the already-running guard and quit.
				sequenceContainer.running = false;
				if ( sequenceContainer.loop ) {
					StartCoroutine(RunSequenceContainer(sequenceContainer));
				}
				// A non-kept, non-looping queue is cleared and dropped from the map after one
				// pass, so Load on its name then throws.
				if ( !sequenceContainer.loop && !sequenceContainer.keep ) {
					sequenceContainer.Clear();
					if ( Exists(sequenceContainer.name) && sequenceMap[ sequenceContainer.name ] == sequenceContainer ) sequenceMap.Remove( sequenceContainer.name );
				}
			} else {
				// An empty queue finishes at once and, unless kept, is removed like a completed
				// one.
				sequenceContainer.running = false;
				if ( !sequenceContainer.keep ) {
					sequenceContainer.Clear();
					if ( Exists(sequenceContainer.name) && sequenceMap[ sequenceContainer.name ] == sequenceContainer ) sequenceMap.Remove( sequenceContainer.name );
				}
			}
			yield break;
		}

		/// <summary>
		/// Builder for one queue. Every step is both subscribed to the event and recorded in
		/// cachedSequenceDelegate so Clear can unsubscribe them all.
		/// </summary>
		public class SequenceContainer {
			private Status _status;
			private bool   _loop;
			private bool   _keep;
			private bool   _running;
			private bool   _skipForRun;
			public	Sequence						sequence;
			public	List<SequenceDelegate>			cachedSequenceDelegate	= new List<SequenceDelegate>();
			private	List<KeyValuePair<SequenceCallbackDelegate, SequenceDelegate>>	addedCallbackList	= new List<KeyValuePair<SequenceCallbackDelegate, SequenceDelegate>>();

			public SequenceContainer(string name, Sequence sequence) {
				this.name						= name;
				this.waitingForFinishTween		= false;
				this.waitingForFinishPlayBGM	= false;
				this.waitingForFinishPlaySE		= false;
				this.waitingForFinishPlayVoice	= false;
				this.waitingForFinishPlayCustomMap = new Dictionary<string, bool>();
				this.status						= Status.Waiting;
				this.sequence					= sequence;
			}

			public Status status {
				get {
					return _status;
				}
				set {
					if ( _status != value ) {
						_status = value;
					}
				}
			}

			public bool loop {
				get {
					return _loop;
				}
				set {
					if ( _loop != value ) {
						_loop = value;
					}
				}
			}

			public bool keep {
				get {
					return _keep;
				}
				set {
					if ( _keep != value ) {
						_keep = value;
					}
				}
			}

			public bool running {
				get {
					return _running;
				}
				set {
					if ( _running != value ) {
						_running = value;
					}
				}
			}

			/// <summary>
			/// Computed from the event's invocation list each time; the setter ignores assignments.
			/// </summary>
			public int count {
				get {
					return GetSequenceDelegateList().Length;
				}
				private set { }
			}

			public bool skipForRun {
				get {
					return _skipForRun;
				}
				set {
					if ( _skipForRun != value ) {
						_skipForRun = value;
					}
				}
			}

			public WaitForResultDelegate waitForResultDelegate {
				get;
				set;
			}

			public bool waitingForFinishTween {
				get;
				set;
			}

			public bool waitingForFinishPlayBGM {
				get;
				set;
			}

			public bool waitingForFinishPlaySE {
				get;
				set;
			}

			public bool waitingForFinishPlayVoice {
				get;
				set;
			}

			public Dictionary<string, bool>	waitingForFinishPlayCustomMap {
				get;
				set;
			}

			public string name {
				get;
				set;
			}
		
			public enum Status {
				Waiting  = 0,
				Started,
				Stopping,
				StoppingImmediately,
				Stopped,
			}

			public delegate float SequenceDelegate();

			public delegate bool WaitForResultDelegate();

			public event SequenceDelegate sequenceDelegate;

			public delegate Component.Base GetComponentDelegate();

			/// <summary>
			/// Add the specified callback.
			/// </summary>
			/// <param name="callback">Callback.</param>
			public SequenceContainer Add( SequenceCallbackDelegate callback ) {
				if ( !skipForRun ) {
					// Plain callbacks are wrapped to return 0, so they are followed by a
					// zero-second wait, about one frame.
					SequenceDelegate sequenceDelegateAdded = delegate() {
						callback();
						return 0f;
					};
					sequenceDelegate += sequenceDelegateAdded;
					cachedSequenceDelegate.Add(sequenceDelegateAdded);
					addedCallbackList.Add(new KeyValuePair<SequenceCallbackDelegate, SequenceDelegate>(callback, sequenceDelegateAdded));
				}
				return this;
			}

			/// <summary>
			/// Play the specified audioClipType, audioClipName and buffer.
			/// </summary>
			/// <param name="audioClipType">Audio clip type.</param>
			/// <param name="audioClipName">Audio clip name.</param>
			/// <param name="buffer">Buffer.</param>
			public SequenceContainer Play( ResourceInformation.AudioClipType audioClipType, string audioClipName, float? buffer ) {
				// The clip type's name doubles as the audio source name, e.g. AudioClipType.SE
				// plays on source "SE".
				Play(audioClipType, audioClipType.ToString(), audioClipName, buffer);
				return this;
			}

			/// <summary>
			/// Play the specified audioClipType, audioSourceName, audioClipName and buffer.
			/// </summary>
			/// <param name="audioClipType">Audio clip type.</param>
			/// <param name="audioSourceName">Audio source name.</param>
			/// <param name="audioClipName">Audio clip name.</param>
			/// <param name="buffer">Buffer.</param>
			public SequenceContainer Play( ResourceInformation.AudioClipType audioClipType, string audioSourceName, string audioClipName, float? buffer ) {
				if ( !skipForRun ) {
					Add(delegate(){
						ResourceLoader.instance.Play(audioClipType, audioSourceName, audioClipName, false, 0);
					});
					// A null buffer means fire and continue; any value, even 0, first waits for
					// that source to stop and then waits buffer seconds more.
					if ( buffer != null ) {
						switch ( audioClipType ) {
						case ResourceInformation.AudioClipType.BGM:
							WaitForFinishPlayBGM();
							break;
						case ResourceInformation.AudioClipType.SE:
							WaitForFinishPlaySE();
							break;
						case ResourceInformation.AudioClipType.Voice:
							WaitForFinishPlayVoice();
							break;
						case ResourceInformation.AudioClipType.Custom:
							WaitForFinishPlayCustom(audioSourceName);
							break;
						}
						Wait(buffer.Value);
					}
				}
				return this;
			}

			/// <summary>
			/// Plays the BGM.
			/// </summary>
			/// <param name="audioClipName">Audio clip name.</param>
			public SequenceContainer PlayBGM( string audioClipName ) {
				return PlayBGM(audioClipName, null);
			}

			/// <summary>
			/// Plays the BGM.
			/// </summary>
			/// <param name="audioClipName">Audio clip name.</param>
			/// <param name="buffer">Buffer.</param>
			public SequenceContainer PlayBGM( string audioClipName, float? buffer ) {
				return Play(ResourceInformation.AudioClipType.BGM, audioClipName, buffer);
			}

			/// <summary>
			/// Plays the SE.
			/// </summary>
			/// <param name="audioClipName">Audio clip name.</param>
			public SequenceContainer PlaySE( string audioClipName ) {
				return PlaySE(audioClipName, null);
			}

			/// <summary>
			/// Plays the SE.
			/// </summary>
			/// <param name="audioClipName">Audio clip name.</param>
			/// <param name="buffer">Buffer.</param>
			public SequenceContainer PlaySE( string audioClipName, float? buffer ) {
				return Play(ResourceInformation.AudioClipType.SE, audioClipName, buffer);
			}

			/// <summary>
			/// Plays the voice.
			/// </summary>
			/// <param name="audioClipName">Audio clip name.</param>
			public SequenceContainer PlayVoice( string audioClipName ) {
				return PlayVoice(audioClipName, null);
			}

			/// <summary>
			/// Plays the voice.
			/// </summary>
			/// <param name="audioClipName">Audio clip name.</param>
			/// <param name="buffer">Buffer.</param>
			public SequenceContainer PlayVoice( string audioClipName, float? buffer ) {
				return Play(ResourceInformation.AudioClipType.Voice, audioClipName, buffer);
			}

			/// <summary>
			/// Plays the custom.
			/// </summary>
			/// <param name="audioSourceName">Audio source name.</param>
			/// <param name="audioClipName">Audio clip name.</param>
			public SequenceContainer PlayCustom( string audioSourceName, string audioClipName ) {
				return PlayCustom(audioSourceName, audioClipName, null);
			}

			/// <summary>
			/// Plays the custom.
			/// </summary>
			/// <param name="audioSourceName">Audio source name.</param>
			/// <param name="audioClipName">Audio clip name.</param>
			/// <param name="buffer">Buffer.</param>
			public SequenceContainer PlayCustom( string audioSourceName, string audioClipName, float? buffer ) {
				return Play(ResourceInformation.AudioClipType.Custom, audioSourceName, audioClipName, buffer);
			}

			/// <summary>
			/// Adds the with wait.
			/// </summary>
			/// <returns>The with wait.</returns>
			/// <param name="callback">Callback.</param>
			public SequenceContainer AddWithWait( SequenceDelegate callback ) {
				if ( !skipForRun ) {
					sequenceDelegate += callback;
					cachedSequenceDelegate.Add(callback);
				}
				return this;
			}

			/// <summary>
			/// Remove the specified callback.
			/// </summary>
			/// <param name="callback">Callback.</param>
			public SequenceContainer Remove(SequenceCallbackDelegate callback) {
				if ( !skipForRun ) {
					// Unsubscribes the wrapper that Add made for this callback, the latest first; a
					// freshly made wrapper would never equal it.
					int index = addedCallbackList.FindLastIndex(added => added.Key == callback);
					if ( 0 <= index ) {
						sequenceDelegate -= addedCallbackList[index].Value;
						addedCallbackList.RemoveAt(index);
					}
				}
				return this;
			}

			/// <summary>
			/// Wait the specified duration.
			/// </summary>
			/// <param name="duration">Duration.</param>
			public SequenceContainer Wait(float duration) {
				if ( !skipForRun ) {
					SequenceDelegate sequenceDelegateWait = delegate() {
						return duration;
					};
					sequenceDelegate += sequenceDelegateWait;
					cachedSequenceDelegate.Add(sequenceDelegateWait);
				}
				return this;
			}

			/// <summary>
			/// Executes after instantiating the specified component.
			/// </summary>
			/// <param name="component">Component.</param>
			public SequenceContainer WaitForInstantiate(Component.Base component) {
				if ( !skipForRun ) {
					SequenceDelegate sequenceWaitForInstantiate = delegate() {
						// A null component gives a 0-second wait; otherwise -1 skips the timed
						// wait, so neither case waits for instantiation.
						if ( null == component ) return 0;
						return -1;
					};
					sequenceDelegate += sequenceWaitForInstantiate;
					cachedSequenceDelegate.Add(sequenceWaitForInstantiate);
				}
				return this;
			}

			/// <summary>
			/// Wait for result delegate.
			/// </summary>
			/// <returns>The for result delegate.</returns>
			/// <param name="callback">Callback.</param>
			public SequenceContainer WaitForResult(WaitForResultDelegate callback) {
				if ( !skipForRun ) {
					SequenceDelegate sequenceDelegateWaitForResult = delegate() {
						// The step only installs the condition; the runner polls it after this
						// step and then resets it to null.
						waitForResultDelegate = callback;
						return 0f;
					};
					sequenceDelegate += sequenceDelegateWaitForResult;
					cachedSequenceDelegate.Add(sequenceDelegateWaitForResult);
				}
				return this;
			}
			/// <summary>
			/// Waits for a Tween finished.
			/// </summary>
			public SequenceContainer WaitForFinishTween() {
				WaitForFinishTween(delegate() {
					return this.sequence.GetComponent<Component.Base>();
				});
				return this;
			}

			/// <summary>
			/// Waits for a specified Tween finished.
			/// </summary>
			/// <typeparam name="T">The 1st type parameter.</typeparam>
			public SequenceContainer WaitForFinishTween<T>() where T : Component.Base {
				WaitForFinishTween(delegate() {
					// Resolved on every poll, so it can pick up an instance created after the step
					// was queued; it takes whichever instance of T Unity finds first.
					return (Component.Base) FindObjectOfType(typeof(T));
				});
				return this;
			}

			/// <summary>
			/// Waits for a specified component's Tween finished.
			/// </summary>
			/// <param name="component">Component.</param>
			public SequenceContainer WaitForFinishTween( Component.Base component ) {
				WaitForFinishTween(delegate() {
					return component;
				});
				return this;
			}

			/// <summary>
			/// Waits for a Tween finished.
			/// </summary>
			/// <param name="getComponentCallback">Get component callback.</param>
			public SequenceContainer WaitForFinishTween( GetComponentDelegate getComponentCallback ) {
				if ( !skipForRun ) {
					// First phase: waits until the component exists, then marks waitingTweenRun
					// when no tween is active yet so the second phase does not pass before a tween
					// has started.
					WaitForResultDelegate waitForRunTweenCallback = delegate() {
						if ( null == getComponentCallback() ) return false;
						if ( !getComponentCallback().tweening ) {
							getComponentCallback().waitingTweenRun = true;
						}
						return true;
					};
					SequenceDelegate sequenceDelegateWaitForRunTween = delegate() {
						waitForResultDelegate = waitForRunTweenCallback;
						return 0f;
					};
					sequenceDelegate += sequenceDelegateWaitForRunTween;
					cachedSequenceDelegate.Add(sequenceDelegateWaitForRunTween);
					// Second phase: passes only once the pending mark is cleared, no tween is
					// active and the initial tween has finished.
					WaitForResultDelegate waitForFinishTweenCallback = delegate() {
						return null != getComponentCallback() && !getComponentCallback().waitingTweenRun && !getComponentCallback().tweening && getComponentCallback().initialTweenFinished;
					};
					SequenceDelegate sequenceDelegateWaitForFinishTween = delegate() {
						waitForResultDelegate = waitForFinishTweenCallback;
						return 0f;
					};
					sequenceDelegate += sequenceDelegateWaitForFinishTween;
					cachedSequenceDelegate.Add(sequenceDelegateWaitForFinishTween);
				}
				return this;
			}

			/// <summary>
			/// Waits for finish play BGM.
			/// </summary>
			public SequenceContainer WaitForFinishPlayBGM() {
				if ( !skipForRun ) {
					SequenceDelegate sequenceDelegateWaitForFinishPlayBGM = delegate() {
						waitingForFinishPlayBGM = true;
						return 0f;
					};
					sequenceDelegate += sequenceDelegateWaitForFinishPlayBGM;
					cachedSequenceDelegate.Add(sequenceDelegateWaitForFinishPlayBGM);
				}
				return this;
			}

			/// <summary>
			/// Waits for finish play SE.
			/// </summary>
			public SequenceContainer WaitForFinishPlaySE() {
				if ( !skipForRun ) {
					SequenceDelegate sequenceDelegateWaitForFinishPlaySE = delegate() {
						waitingForFinishPlaySE = true;
						return 0f;
					};
					sequenceDelegate += sequenceDelegateWaitForFinishPlaySE;
					cachedSequenceDelegate.Add(sequenceDelegateWaitForFinishPlaySE);
				}
				return this;
			}

			/// <summary>
			/// Waits for finish play voice.
			/// </summary>
			public SequenceContainer WaitForFinishPlayVoice() {
				if ( !skipForRun ) {
					SequenceDelegate sequenceDelegateWaitForFinishPlayVoice = delegate() {
						waitingForFinishPlayVoice = true;
						return 0f;
					};
					sequenceDelegate += sequenceDelegateWaitForFinishPlayVoice;
					cachedSequenceDelegate.Add(sequenceDelegateWaitForFinishPlayVoice);
				}
				return this;
			}

			/// <summary>
			/// Waits for finish play custom.
			/// </summary>
			/// <param name="audioSourceName">Audio source name.</param>
			public SequenceContainer WaitForFinishPlayCustom( string audioSourceName ) {
				if ( !skipForRun ) {
					SequenceDelegate sequenceDelegateWaitForFinishPlayCustom = delegate() {
						// Keyed by source name; the runner removes each key after waiting, so a
						// repeated name waits only once per step.
						waitingForFinishPlayCustomMap[ audioSourceName ] = true;
						return 0f;
					};
					sequenceDelegate += sequenceDelegateWaitForFinishPlayCustom;
					cachedSequenceDelegate.Add(sequenceDelegateWaitForFinishPlayCustom);
				}
				return this;
			}

			/// <summary>
			/// Executes log function in debug console.
			/// </summary>
			/// <param name="format">Format.</param>
			/// <param name="replacements">Replacements.</param>
			public SequenceContainer Log( string format, params object[] replacements ) {
				if ( !skipForRun ) {
					SequenceDelegate sequenceDelegateLog = delegate() {
						Debug.Log(format.Sprintf(replacements));
						return 0f;
					};
					sequenceDelegate += sequenceDelegateLog;
					cachedSequenceDelegate.Add(sequenceDelegateLog);
				}
				return this;
			}

			/// <summary>
			/// Run this instance.
			/// </summary>
			public SequenceContainer Run() {
				return Run(false);
			}

			/// <summary>
			/// Run the specified keep.
			/// </summary>
			/// <param name="keep">If set to <c>true</c> keep.</param>
			public SequenceContainer Run(bool keep) {
				// Clears skipForRun so steps can be added again after the run, and resets status
				// so an earlier Stop does not end the new pass.
				skipForRun = false;
				status = Status.Waiting;
				this.keep = keep;
				// The coroutine belongs to the owning Sequence, so it ends if that behaviour is
				// disabled or destroyed.
				sequence.StartCoroutine(sequence.RunSequenceContainer(this));
				return this;
			}

			/// <summary>
			/// Stop this instance.
			/// </summary>
			public SequenceContainer Stop() {
				// Takes effect only when the current pass ends; a looping queue then stops instead
				// of restarting.
				this.status = Status.Stopping;
				return this;
			}

			/// <summary>
			/// Stops the immediately.
			/// </summary>
			public SequenceContainer StopImmediately() {
				this.status = Status.StoppingImmediately;
				return this;
			}

			/// <summary>
			/// Gets the sequence delegate list.
			/// </summary>
			/// <returns>The sequence delegate list.</returns>
			public System.Delegate[] GetSequenceDelegateList() {
				if ( null == sequenceDelegate ) return new System.Delegate[0];
				return sequenceDelegate.GetInvocationList();
			}

			/// <summary>
			/// Clear this instance.
			/// </summary>
			public void Clear() {
				foreach (SequenceDelegate sequenceDelegateCache in cachedSequenceDelegate) {
				    sequenceDelegate -= sequenceDelegateCache;
				}
				sequenceDelegate = null;
				cachedSequenceDelegate.Clear();
				addedCallbackList.Clear();
				// Forces a full collection on every Clear, including each time a non-kept queue
				// finishes, which can cause a frame hitch.
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
			}
		}
	}
}
