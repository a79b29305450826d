/*
 * Manages the UI containers under Root/Camera, shows transition overlays, and sets up touch input
 * on Root/Event. Showing, hiding and toggling each run as coroutines with fixed phases: timed
 * hooks that return a delay, polling hooks that hold the coroutine while they return true, the
 * container change itself, then the after-phase hooks. Each hook has a persistent form and a
 * volatile form, and the coroutine sets the volatile one to null once its phase is over. A
 * container's map key and prefab path both come from the container type's full name, and
 * containerMap tracks which containers are currently shown. Gesture and finger detectors are only
 * added once FingerGestures is ready, and a per-event table records which input events are marked
 * penetrable.
 */
namespace ZennoVik.Component {
	public class Root : Base {
		/// <summary>
		/// A hook of this type returns a number of seconds. The coroutine passes it to
		/// WaitForSeconds, so returning 0.75 delays the next phase by 0.75 seconds.
		/// </summary>
		public delegate float OnChangeContainerDelegate();
		public OnChangeContainerDelegate onBeforeShowContainerDelegate;
		public OnChangeContainerDelegate onAfterShowContainerDelegate;
		public OnChangeContainerDelegate onBeforeHideContainerDelegate;
		public OnChangeContainerDelegate onAfterHideContainerDelegate;
		public OnChangeContainerDelegate onBeforeToggleContainerDelegate;
		public OnChangeContainerDelegate onAfterToggleContainerDelegate;

		/// <summary>
		/// The coroutines set every volatile hook to null after its phase, even when it was never
		/// set. One assignment therefore covers only the next show, hide or toggle that reaches
		/// that phase.
		/// </summary>
		public OnChangeContainerDelegate onBeforeShowContainerVolatileDelegate;
		public OnChangeContainerDelegate onAfterShowContainerVolatileDelegate;
		public OnChangeContainerDelegate onBeforeHideContainerVolatileDelegate;
		public OnChangeContainerDelegate onAfterHideContainerVolatileDelegate;
		public OnChangeContainerDelegate onBeforeToggleContainerVolatileDelegate;
		public OnChangeContainerDelegate onAfterToggleContainerVolatileDelegate;

		/// <summary>
		/// RegisterDetector calls a callback of this type only after FingerGestures is available.
		/// </summary>
		private delegate void RegisterDetectorDelegate();
		/// <summary>
		/// While a hook of this type returns true, the coroutine yields one frame and calls it
		/// again. A null hook skips the wait entirely.
		/// </summary>
		public delegate bool WaitChangeContainerDelegate();
		public WaitChangeContainerDelegate waitBeforeShowContainerDelegate;
		public WaitChangeContainerDelegate waitAfterShowContainerDelegate;
		public WaitChangeContainerDelegate waitBeforeHideContainerDelegate;
		public WaitChangeContainerDelegate waitAfterHideContainerDelegate;
		public WaitChangeContainerDelegate waitBeforeToggleContainerDelegate;
		public WaitChangeContainerDelegate waitAfterToggleContainerDelegate;

		public WaitChangeContainerDelegate waitBeforeShowContainerVolatileDelegate;
		public WaitChangeContainerDelegate waitAfterShowContainerVolatileDelegate;
		public WaitChangeContainerDelegate waitBeforeHideContainerVolatileDelegate;
		public WaitChangeContainerDelegate waitAfterHideContainerVolatileDelegate;
		public WaitChangeContainerDelegate waitBeforeToggleContainerVolatileDelegate;
		public WaitChangeContainerDelegate waitAfterToggleContainerVolatileDelegate;

		/// <summary>
		/// Stays null until the keyEventManager getter creates it on first use.
		/// </summary>
		private KeyEventManager _keyEventManager = null;

		/// <summary>
		/// Keyed by GetContainerName. ShowContainerCoroutine adds an entry when it instantiates a
		/// container and HideContainerCoroutine removes it. CreateBlankContainer never adds entries
		/// here.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, Container> containerMap = new System.Collections.Generic.Dictionary<string, Container>();
		public System.Collections.Generic.Dictionary<Anchor.Side, Anchor> anchorMap = new System.Collections.Generic.Dictionary<Anchor.Side, Anchor>();

		/// <summary>
		/// The manager is created lazily, so every caller gets the same instance. The private
		/// setter discards any value it is given.
		/// </summary>
		public KeyEventManager keyEventManager {
			get {
				if (_keyEventManager == null)
				{
					_keyEventManager = new KeyEventManager();
				}

				return _keyEventManager;
			}
			private set {}
		}

		/// <summary>
		/// Runs once per frame and forwards to the key event manager's InvokeKeyEvent, which
		/// creates the manager on the first frame if needed.
		/// </summary>
		public virtual void Update()
		{
			keyEventManager.InvokeKeyEvent();
		}

		/// <summary>
		/// The handler is added to prepareDelegate before base.Prepare is called. It adds
		/// UIRootScale only when that component is missing, so preparing twice never stacks a
		/// second copy, and it always returns true.
		/// </summary>
		public override void Prepare()
		{
			prepareDelegate += () => {
				if (!gameObject.HasComponent<UIRootScale>()) {
					gameObject.AddComponent<UIRootScale>();
				}
				return true;
			};
			base.Prepare();
		}

		/// <summary>
		/// Multiplies the screen's pixel size by UIRoot.pixelSizeAdjustment. For example, 1920x1080
		/// with an adjustment of 0.5 gives (960, 540). Throws if the object has no UIRoot.
		/// </summary>
		public UnityEngine.Vector2 GetScreenDimension() {
			if (null == gameObject.GetComponent<UIRoot>()) {
				throw new ZennoVikException("UIRoot had not been attached.");
			}
			
			float pixelSizeAdjustment = gameObject.GetComponent<UIRoot>().pixelSizeAdjustment;
			
			return new UnityEngine.Vector2(UnityEngine.Screen.width * pixelSizeAdjustment, UnityEngine.Screen.height * pixelSizeAdjustment);
		}

		/// <summary>
		/// The type's full name must have exactly four dot-separated parts, or this throws. The
		/// result is the last part followed by the third. For example,
		/// ZennoVik.UI.Overlay.Container gives "ContainerOverlay".
		/// </summary>
		public string GetContainerName<T>() where T : Container {
			string[] generatedContainerClassNamePatternList = System.Text.RegularExpressions.Regex.Split(typeof(T).FullName, "\\.");
			if (generatedContainerClassNamePatternList.Length != 4) {
				throw new ZennoVikException(string.Format("\"{0}\" is invalid class name.", typeof(T).FullName));
			}
			
			return string.Format("{0}{1}",
			                      generatedContainerClassNamePatternList[3],
			                      generatedContainerClassNamePatternList[2]
			                     );
		}

		/// <summary>
		/// Same four-part rule as GetContainerName, giving "second/third/fourth+third". For
		/// example, ZennoVik.UI.Overlay.Container gives "UI/Overlay/ContainerOverlay". That path
		/// must match the prefab's location under Resources/Prefabs.
		/// </summary>
		public string GetContainerPrefabPath<T>() where T : Container {
			string[] generatedContainerClassNamePatternList = System.Text.RegularExpressions.Regex.Split(typeof(T).FullName, "\\.");
			if (generatedContainerClassNamePatternList.Length != 4) {
				throw new ZennoVikException(string.Format("\"{0}\" is invalid class name.", typeof(T).FullName));
			}
			
			return string.Format("{0}/{1}/{2}{3}",
			                      generatedContainerClassNamePatternList[1],
			                      generatedContainerClassNamePatternList[2],
			                      generatedContainerClassNamePatternList[3],
			                      generatedContainerClassNamePatternList[2]);
		}

		/// <summary>
		/// Uses the default name, which gives a GameObject called "ContainerBlank".
		/// </summary>
		public Container CreateBlankContainer() {
			return CreateBlankContainer("Blank");
		}

		/// <summary>
		/// Creates an empty object named "Container" plus the given name and adds a Container
		/// component. It is placed under Root/Camera at the local origin with unit scale. It is not
		/// put into containerMap, so GetContainer and HideContainer cannot find it. If Root/Camera
		/// is missing, reading its transform throws a NullReferenceException.
		/// </summary>
		public Container CreateBlankContainer(string containerName) {
			UnityEngine.GameObject newContainer = new UnityEngine.GameObject("Container" + containerName);
			Container ret = newContainer.AddComponent<Container>();
			newContainer.transform.parent = UnityEngine.GameObject.Find("Root/Camera").transform;
			newContainer.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
			newContainer.transform.localScale = UnityEngine.Vector3.one;

			return ret;
		}

		/// <summary>
		/// Returns null when no container of this name is shown. It also returns null when the
		/// stored component is not a T, because of the as-cast.
		/// </summary>
		public T GetContainer<T>() where T : Container {
			string containerName = GetContainerName<T>();
			if (!containerMap.ContainsKey(containerName)) {
				return null;
			}
			
			return containerMap[containerName] as T;
		}

		/// <summary>
		/// Returns immediately. The container appears on a later frame, so GetContainer may still
		/// return null right after this call.
		/// </summary>
		public void ShowContainer<T>() where T : Container {
			StartCoroutine(ShowContainerCoroutine<T>());
		}

		/// <summary>
		/// Runs in this order: before-delay (persistent, then volatile), before-wait (persistent,
		/// then volatile), instantiate, after-wait (volatile, then persistent), after-delay
		/// (volatile, then persistent).
		/// </summary>
		private System.Collections.IEnumerator ShowContainerCoroutine<T>() where T : Container {
			// Wait before delegate
			if (null != onBeforeShowContainerDelegate) {
				yield return new UnityEngine.WaitForSeconds(onBeforeShowContainerDelegate());
			}
			if (null != onBeforeShowContainerVolatileDelegate) {
				yield return new UnityEngine.WaitForSeconds(onBeforeShowContainerVolatileDelegate());
			}
			// Cleared whether or not it ran, so a volatile hook set for a later show is dropped
			// here too.
			onBeforeShowContainerVolatileDelegate = null;

			while ((null != waitBeforeShowContainerDelegate) && waitBeforeShowContainerDelegate()) {
				yield return 0;
			}
			while ((null != waitBeforeShowContainerVolatileDelegate) && waitBeforeShowContainerVolatileDelegate()) {
				yield return 0;
			}
			waitBeforeShowContainerVolatileDelegate = null;
			
			// Show
			string containerName = GetContainerName<T>();
			// Instantiates only when the name is not in the map. Showing a type that is already
			// shown creates no second instance, but all the hooks still run.
			if (!containerMap.ContainsKey(containerName)) {
				UnityEngine.GameObject newContainer = UnityEngine.Object.Instantiate(GetPrefab(GetContainerPrefabPath<T>()));
				// Rejects a prefab that has no T component, and also one whose matching component
				// is a subclass of T, because GetComponent can return a derived type. The
				// exception stops this coroutine, so the after-hooks do not run and the new object
				// is never added to containerMap.
				if (null == newContainer.GetComponent<T>() || typeof(T) != newContainer.GetComponent<T>().GetType()) {
					throw new ZennoVikException(string.Format("\"Assets/Resources/Prefabs/{0}\" does not include \"{1}\".", GetContainerPrefabPath<T>(), typeof(T).FullName));
				}
				
				// Renaming removes the "(Clone)" suffix that Instantiate adds, so the scene
				// object's name matches its containerMap key.
				newContainer.name = containerName;
				// Only the parent is set here. Unlike CreateBlankContainer, the local position and
				// scale are left as the prefab had them.
				newContainer.transform.parent = UnityEngine.GameObject.Find("Root/Camera").transform;
				
				containerMap[containerName] = newContainer.GetComponent<T>();
			}
			
			// Wait after delegate
			while ((null != waitAfterShowContainerVolatileDelegate) && waitAfterShowContainerVolatileDelegate()) {
				yield return 0;
			}
			waitAfterShowContainerVolatileDelegate = null;

			while ((null != waitAfterShowContainerDelegate) && waitAfterShowContainerDelegate()) {
				yield return 0;
			}

			if (null != onAfterShowContainerVolatileDelegate) {
				yield return new UnityEngine.WaitForSeconds(onAfterShowContainerVolatileDelegate());
			}
			onAfterShowContainerVolatileDelegate = null;

			// After delegate
			if (null != onAfterShowContainerDelegate) {
				yield return new UnityEngine.WaitForSeconds(onAfterShowContainerDelegate());
			}
		}

		public void HideContainer<T>() where T : Container {
			StartCoroutine(HideContainerCoroutine<T>());
		}

		/// <summary>
		/// Mirrors the show sequence, but after removal the persistent after-wait and after-delay
		/// hooks run before their volatile forms.
		/// </summary>
		private System.Collections.IEnumerator HideContainerCoroutine<T>() where T : Container {
			// Wait before delegate
			if (null != onBeforeHideContainerDelegate) {
				yield return new UnityEngine.WaitForSeconds(onBeforeHideContainerDelegate());
			}
			if (null != onBeforeHideContainerVolatileDelegate) {
				yield return new UnityEngine.WaitForSeconds(onBeforeHideContainerVolatileDelegate());
			}
			onBeforeHideContainerVolatileDelegate = null;
			while ((null != waitBeforeHideContainerDelegate) && waitBeforeHideContainerDelegate()) {
				yield return 0;
			}
			while ((null != waitBeforeHideContainerVolatileDelegate) && waitBeforeHideContainerVolatileDelegate()) {
				yield return 0;
			}
			waitBeforeHideContainerVolatileDelegate = null;
			
			// Hide
			string containerName = GetContainerName<T>();
			// Hiding a type that is not shown removes nothing, but the hooks still run.
			if (containerMap.ContainsKey(containerName)) {
				// Destroys each object that carries a Base component under the container, then the
				// container itself. Destroy takes effect at the end of the frame, but the key is
				// removed at once, so GetContainer returns null immediately afterwards.
				Base[] baseList = containerMap[containerName].FindComponentsInChildren<Base>();
				for (int i = 0; i < baseList.Length; ++i) {
					UnityEngine.Object.Destroy(baseList[i].gameObject);
				}
				UnityEngine.Object.Destroy(containerMap[containerName].gameObject);
				containerMap.Remove(containerName);
			}

			// Wait after delegate
			while ((null != waitAfterHideContainerDelegate) && waitAfterHideContainerDelegate()) {
				yield return 0;
			}
			while ((null != waitAfterHideContainerVolatileDelegate) && waitAfterHideContainerVolatileDelegate()) {
				yield return 0;
			}
			waitAfterHideContainerVolatileDelegate = null;

			if (null != onAfterHideContainerDelegate) {
				yield return new UnityEngine.WaitForSeconds(onAfterHideContainerDelegate());
			}
			if (null != onAfterHideContainerVolatileDelegate) {
				yield return new UnityEngine.WaitForSeconds(onAfterHideContainerVolatileDelegate());
			}
			onAfterHideContainerVolatileDelegate = null;
		}

		/// <summary>
		/// Defaults to unloading resources between the hide and the show, and to waiting until the
		/// new container has performed.
		/// </summary>
		public virtual void ToggleContainer<T1, T2>() where T1 : Container where T2 : Container {
			ToggleContainer<T1, T2>(true);
		}
		public void ToggleContainer<T1, T2>(bool removeImageOnToggle) where T1 : Container where T2 : Container {
			ToggleContainer<T1, T2>(removeImageOnToggle, true);
		}

		public void ToggleContainer<T1, T2>(bool removeImageOnToggle, bool waitForCompletePerform) where T1 : Container where T2 : Container {
			StartCoroutine(ToggleContainerCoroutine<T1, T2>(removeImageOnToggle, waitForCompletePerform));
		}

		/// <summary>
		/// Hides T2, then shows T1. The nested coroutines also run their own hide and show hooks,
		/// inside this method's before-toggle and after-toggle phases.
		/// </summary>
		private System.Collections.IEnumerator ToggleContainerCoroutine<T1, T2>(bool removeImageOnToggle, bool waitForCompletePerform) where T1 : Container where T2 : Container {
			// Installs a one-use after-toggle wait only when the caller has not set one. It holds
			// the toggle until T1 exists in the map and its performed flag is true. A
			// caller-supplied volatile wait takes precedence.
			if (waitForCompletePerform && null == waitAfterToggleContainerVolatileDelegate) {
				waitAfterToggleContainerVolatileDelegate = () => {
					if (null != GetContainer<T1>() && GetContainer<T1>().performed) {
						return false;
					}
					return true;
				};
			}

			if (null != onBeforeToggleContainerDelegate) {
				yield return new UnityEngine.WaitForSeconds(onBeforeToggleContainerDelegate());
			}
			if (null != onBeforeToggleContainerVolatileDelegate) {
				yield return new UnityEngine.WaitForSeconds(onBeforeToggleContainerVolatileDelegate());
			}
			onBeforeToggleContainerVolatileDelegate = null;
			while ((null != waitBeforeToggleContainerDelegate) && waitBeforeToggleContainerDelegate()) {
				yield return 0;
			}
			while ((null != waitBeforeToggleContainerVolatileDelegate) && waitBeforeToggleContainerVolatileDelegate()) {
				yield return 0;
			}
			waitBeforeToggleContainerVolatileDelegate = null;
			
			// Yielding the started coroutine suspends this one until the hide, including all its
			// hooks, has finished.
			yield return StartCoroutine(HideContainerCoroutine<T2>());

			// Unloading happens after T2 is gone and before T1 is loaded, so the old container's
			// assets can be released first. The second GC.Collect reclaims objects whose
			// finalizers ran during WaitForPendingFinalizers.
			if (removeImageOnToggle) {
				ResourceLoader.instance.UnloadAtlasAll();
				ResourceLoader.instance.UnloadTextureAll();
				ResourceLoader.instance.UnloadAudioClipAll();
				UnityEngine.Resources.UnloadUnusedAssets();
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
			}
			
			yield return StartCoroutine(ShowContainerCoroutine<T1>());
			
			while ((null != waitAfterToggleContainerDelegate) && waitAfterToggleContainerDelegate()) {
				yield return 0;
			}
			while ((null != waitAfterToggleContainerVolatileDelegate) && waitAfterToggleContainerVolatileDelegate()) {
				yield return 0;
			}
			// Cleared here, so the wait installed at the top of this method applies to this toggle
			// only.
			waitAfterToggleContainerVolatileDelegate = null;

			if (null != onAfterToggleContainerVolatileDelegate) {
				yield return new UnityEngine.WaitForSeconds(onAfterToggleContainerVolatileDelegate());
			}
			onAfterToggleContainerVolatileDelegate = null;
			if (null != onAfterToggleContainerDelegate) {
				yield return new UnityEngine.WaitForSeconds(onAfterToggleContainerDelegate());
			}
		}

		/// <summary>
		/// This and the transition fields below are serialized so they can be set in the inspector.
		/// TransitionFadeOut passes them to Utility.UI.Overlay. Each setter assigns only when the
		/// value changes, which stores the same result as a plain assignment.
		/// </summary>
		public SortingLayerType transitionSortingLayerType {
			get {
				return _transitionSortingLayerType;
			}
			set {
				if (_transitionSortingLayerType != value) {
					_transitionSortingLayerType = value;
				}
			}
		}
		[UnityEngine.SerializeField] private SortingLayerType _transitionSortingLayerType = SortingLayerType.Default;

		public int transitionSortingOrder {
			get {
				return _transitionSortingOrder;
			}
			set {
				if (_transitionSortingOrder != value) {
					_transitionSortingOrder = value;
				}
			}
		}
		[UnityEngine.SerializeField] private int _transitionSortingOrder;

		public string transitionAtlasName {
			get {
				return _transitionAtlasName;
			}
			set {
				if (_transitionAtlasName != value) {
					_transitionAtlasName = value;
				}
			}
		}
		[UnityEngine.SerializeField] private string _transitionAtlasName = string.Empty;

		public string transitionImageNameAnimationPrefix {
			get {
				return _transitionImageNameAnimationPrefix;
			}
			set {
				if (_transitionImageNameAnimationPrefix != value) {
					_transitionImageNameAnimationPrefix = value;
				}
			}
		}
		[UnityEngine.SerializeField] private string _transitionImageNameAnimationPrefix = string.Empty;

		public string transitionImageNameText {
			get {
				return _transitionImageNameText;
			}
			set {
				if (_transitionImageNameText != value) {
					_transitionImageNameText = value;
				}
			}
		}
		[UnityEngine.SerializeField] private string _transitionImageNameText = string.Empty;
		
		public float transitionAlpha {
			get {
				return _transitionAlpha;
			}
			set {
				if (_transitionAlpha != value) {
					_transitionAlpha = value;
				}
			}
		}
		[UnityEngine.SerializeField] private float _transitionAlpha = 0.0f;

		public UnityEngine.Color transitionBackgroundColor {
			get {
				return _transitionBackgroundColor;
			}
			set {
				if (_transitionBackgroundColor != value) {
					_transitionBackgroundColor = value;
				}
			}
		}
		[UnityEngine.SerializeField] private UnityEngine.Color _transitionBackgroundColor = UnityEngine.Color.black;

		/// <summary>
		/// Returns a float with no parameters, so it can be assigned as an
		/// OnChangeContainerDelegate hook; the coroutine then waits the returned 0.75 seconds. The
		/// sequence waits 0.25 seconds, hides the overlay if one is present, waits 0.25 more, then
		/// removes the overlay container and unloads the transition atlas.
		/// </summary>
		public float TransitionFadeIn() {
			sequence.InitOrLoad("TransitionFadeIn")
				.Wait(0.25f)
				.Add(()=> {
					if (null != GetContainer<ZennoVik.UI.Overlay.Container>()) {
						GetContainer<ZennoVik.UI.Overlay.Container>().Hide();
					}
				}).Wait(0.25f)
				.Add(()=> {
					HideContainer<ZennoVik.UI.Overlay.Container>();

						// The atlas information is looked up first, and the removal protection
						// that TransitionFadeOut set is cleared before UnloadAtlas is called with
						// it.
						ResourceInformation overlayAtlasInformation = ResourceInformationList.instance.Find(ResourceInformation.ResourceType.Atlas, transitionAtlasName);
						ResourceLoader.instance.SetAtlasRemoveProtectionByName(transitionAtlasName, false);
						ResourceLoader.instance.UnloadAtlas(overlayAtlasInformation);
				})
				.Run();

			return 0.75f;
		}

		/// <summary>
		/// Same fade-out as the others, using the TruckSS overlay type.
		/// </summary>
		public float TransitionFadeOutTruckSS() {
			return TransitionFadeOut(ZennoVik.UI.Overlay.Container.Type.TruckSS);
		}
		
		/// <summary>
		/// Same fade-out, using the PigeonSS overlay type.
		/// </summary>
		public float TransitionFadeOutPigeonSS() {
			return TransitionFadeOut(ZennoVik.UI.Overlay.Container.Type.PigeonSS);
		}

		/// <summary>
		/// The parameterless form uses the PigeonSpriteAnime overlay type.
		/// </summary>
		public float TransitionFadeOut() {
			return TransitionFadeOut(ZennoVik.UI.Overlay.Container.Type.PigeonSpriteAnime);
		}
		
		/// <summary>
		/// Hides any alert, marks the transition atlas as protected from removal, and builds the
		/// overlay only if none is shown. It then waits until the overlay container appears in
		/// containerMap and calls Show on it. Like TransitionFadeIn, it returns 0.75 seconds for a
		/// hook to wait.
		/// </summary>
		float TransitionFadeOut(ZennoVik.UI.Overlay.Container.Type type) {
			sequence.InitOrLoad("TransitionFadeOut")
				.Add(() => {
					if (null != GetContainer<ZennoVik.UI.Alert.Container>()) {
						HideContainer<ZennoVik.UI.Alert.Container>();
					}

					ResourceLoader.instance.SetAtlasRemoveProtectionByName(transitionAtlasName, true);
					if (null == GetContainer<ZennoVik.UI.Overlay.Container>()) {
						Utility.UI.Overlay(transitionAlpha,
						                   transitionBackgroundColor,
						                   true,
						                   transitionSortingLayerType,
						                   transitionSortingOrder,
						                   transitionAtlasName,
						                   transitionImageNameAnimationPrefix,
						                   transitionImageNameText,
						                   type);
					}
				})
				.WaitForResult(() => {
					// Returns true only once the overlay container has been registered, and the
					// sequence holds until then.
					if (null == GetContainer<ZennoVik.UI.Overlay.Container>()) {
						return false;
					}
					
					return true;
				})
				.Add(() => {
					GetContainer<ZennoVik.UI.Overlay.Container>().Show();
				})
				.Run();

			return 0.75f;
		}

		/// <summary>
		/// Setting true queues registration. The flag turns true only when the callback runs, after
		/// FingerGestures is ready, so the getter reads false until then. Setting false has no
		/// effect.
		/// </summary>
		public bool hasTapRecognizer {
			get {
				return _hasTapRecognizer;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						TapRecognizer tap = FindEvent().AddComponentOnce<TapRecognizer>();
						// Sets the message that the recognizer sends, with the "Internal" suffix.
						tap.EventMessageName = "DidTapInternal";
						_hasTapRecognizer = true;
					}));
				}
			}
		}
		private bool _hasTapRecognizer = false;

		public bool hasLongPressRecognizer {
			get {
				return _hasLongPressRecognizer;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						LongPressRecognizer longPress = FindEvent().AddComponentOnce<LongPressRecognizer>();
						longPress.EventMessageName = "DidLongPressInternal";
						_hasLongPressRecognizer = true;
					}));
				}
			}
		}
		private bool _hasLongPressRecognizer = false;

		public bool hasSwipeRecognizer {
			get {
				return _hasSwipeRecognizer;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						SwipeRecognizer swipe = FindEvent().AddComponentOnce<SwipeRecognizer>();
						swipe.EventMessageName = "DidSwipeInternal";
						_hasSwipeRecognizer = true;
					}));
				}
			}
		}
		private bool _hasSwipeRecognizer = false;

		/// <summary>
		/// Unlike the other recognizers, false removes DragRecognizer from Root/Event at once. The
		/// flag is also assigned immediately, so it can read true before registration has finished.
		/// </summary>
		public bool hasDragRecognizer {
			get {
				return _hasDragRecognizer;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						DragRecognizer drag = FindEvent().AddComponentOnce<DragRecognizer>();
						drag.EventMessageName = "DidDragInternal";
						_hasDragRecognizer = true;
					}));
				} else {
					FindEvent().RemoveComponent<DragRecognizer>();
				}

				_hasDragRecognizer = value;
			}
		}
		private bool _hasDragRecognizer = false;
		

		public bool hasPinchRecognizer {
			get {
				return _hasPinchRecognizer;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						PinchRecognizer pinch = FindEvent().AddComponentOnce<PinchRecognizer>();
						pinch.EventMessageName = "DidPinchInternal";
						_hasPinchRecognizer = true;
					}));
				}
			}
		}
		private bool _hasPinchRecognizer = false;

		public bool hasTwistRecognizer {
			get {
				return _hasTwistRecognizer;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						TwistRecognizer twist = FindEvent().AddComponentOnce<TwistRecognizer>();
						twist.EventMessageName = "DidTwistInternal";
						_hasTwistRecognizer = true;
					}));
				}
			}
		}
		private bool _hasTwistRecognizer = false;

		/// <summary>
		/// Finger detectors use MessageName rather than EventMessageName. Setting false does
		/// nothing, as with the gesture flags.
		/// </summary>
		public bool hasFingerDownDetector {
			get {
				return _hasFingerDownDetector;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						FingerDownDetector fingerDown = FindEvent().AddComponentOnce<FingerDownDetector>();
						fingerDown.MessageName = "DidFingerDownInternal";
						_hasFingerDownDetector = true;
					}));
				}
			}
		}
		private bool _hasFingerDownDetector = false;

		public bool hasFingerUpDetector {
			get {
				return _hasFingerUpDetector;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						FingerUpDetector fingerUp = FindEvent().AddComponentOnce<FingerUpDetector>();
						fingerUp.MessageName = "DidFingerUpInternal";
						_hasFingerUpDetector = true;
					}));
				}
			}
		}
		private bool _hasFingerUpDetector = false;

		public bool hasFingerHoverDetector {
			get {
				return _hasFingerHoverDetector;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						FingerHoverDetector fingerHover = FindEvent().AddComponentOnce<FingerHoverDetector>();
						fingerHover.MessageName = "DidFingerHoverInternal";
						_hasFingerHoverDetector = true;
					}));
				}
			}
		}
		private bool _hasFingerHoverDetector = false;

		/// <summary>
		/// The motion detector is given two messages, one for moving and one for stationary
		/// fingers.
		/// </summary>
		public bool hasFingerMotionDetector {
			get {
				return _hasFingerMotionDetector;
			}
			set {
				if (value) {
					StartCoroutine(RegisterDetector(() => {
						FingerMotionDetector fingerMotion = FindEvent().AddComponentOnce<FingerMotionDetector>();
						fingerMotion.MoveMessageName = "DidFingerMoveInternal";
						fingerMotion.StationaryMessageName = "DidFingerStationaryInternal";
						_hasFingerMotionDetector = true;
					}));
				}
			}
		}
		private bool _hasFingerMotionDetector = false;

		/// <summary>
		/// Sets Tap, LongPress, Swipe, Pinch and Twist together. Drag is not included and can only
		/// be set through isPenetrableDrag. The getter returns the last value assigned here, not
		/// the current per-event flags.
		/// </summary>
		public bool isGesturePenetrable {
			get {
				return _isGesturePenetrable;
			}
			set {
				isPenetrableTap = value;
				isPenetrableLongPress = value;
				isPenetrableSwipe = value;
				isPenetrablePinch = value;
				isPenetrableTwist = value;
				
				_isGesturePenetrable = value;
			}
		}
		private bool _isGesturePenetrable = false;

		/// <summary>
		/// Sets the four finger events together. Its getter likewise returns the stored value, not
		/// the individual flags.
		/// </summary>
		public bool isFingerEventPenetrable {
			get {
				return _isFingerEventPenetrable;
			}
			set {
				isPenetrableFingerDown = value;
				isPenetrableFingerUp = value;
				isPenetrableFingerHover = value;
				isPenetrableFingerMotion = value;
				
				_isFingerEventPenetrable = value;
			}
		}
		private bool _isFingerEventPenetrable = false;

		public bool isPenetrableTap {
			get {
				return GetIsPenetrable("Tap");
			}
			set {
				SetIsPenetrable("Tap", value);
			}
		}

		public bool isPenetrableLongPress {
			get {
				return GetIsPenetrable("LongPress");
			}
			set {
				SetIsPenetrable("LongPress", value);
			}
		}

		public bool isPenetrableSwipe {
			get {
				return GetIsPenetrable("Swipe");
			}
			set {
				SetIsPenetrable("Swipe", value);
			}
		}

		public bool isPenetrableDrag {
			get {
				return GetIsPenetrable("Drag");
			}
			set {
				SetIsPenetrable("Drag", value);
			}
		}

		public bool isPenetrablePinch {
			get {
				return GetIsPenetrable("Pinch");
			}
			set {
				SetIsPenetrable("Pinch", value);
			}
		}

		public bool isPenetrableTwist {
			get {
				return GetIsPenetrable("Twist");
			}
			set {
				SetIsPenetrable("Twist", value);
			}
		}

		public bool isPenetrableFingerUp {
			get {
				return GetIsPenetrable("FingerUp");
			}
			set {
				SetIsPenetrable("FingerUp", value);
			}
		}

		public bool isPenetrableFingerDown {
			get {
				return GetIsPenetrable("FingerDown");
			}
			set {
				SetIsPenetrable("FingerDown", value);
			}
		}

		public bool isPenetrableFingerHover {
			get {
				return GetIsPenetrable("FingerHover");
			}
			set {
				SetIsPenetrable("FingerHover", value);
			}
		}

		public bool isPenetrableFingerMotion {
			get {
				return GetIsPenetrable("FingerMotion");
			}
			set {
				SetIsPenetrable("FingerMotion", value);
			}
		}

		/// <summary>
		/// Maps an event key such as "Tap" to its flag. A key that was never set reads as false.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, bool> isPenetrableEvent = new System.Collections.Generic.Dictionary<string, bool>();

		/// <summary>
		/// Returns false for keys that are absent, so callers never see a missing-key exception.
		/// </summary>
		private bool GetIsPenetrable(string eventName) {
			return isPenetrableEvent.ContainsKey(eventName) && isPenetrableEvent[eventName];
		}
		
		private void SetIsPenetrable(string eventName, bool value) {
			isPenetrableEvent[eventName] = value;
		}

		/// <summary>
		/// Maps a handler method name to its flag key. "DidSingleTap" and "DidDoubleTap" share Tap,
		/// and "DidFingerMove" and "DidFingerStationary" share FingerMotion. Names outside the
		/// switch look up a key that no setter here writes, so they return false.
		/// </summary>
		public bool IsPenetrable(string eventMethodName) {
			string name = string.Empty;
			switch (eventMethodName) {
			case "DidTap":
			case "DidSingleTap":
			case "DidDoubleTap":
				name = "Tap";
				break;
			case "DidLongPress":
				name = "LongPress";
				break;
			case "DidSwipe":
				name = "Swipe";
				break;
			case "DidDrag":
				name = "Drag";
				break;
			case "DidPinch":
				name = "Pinch";
				break;
			case "DidTwist":
				name = "Twist";
				break;
			case "DidFingerDown":
				name = "FingerDown";
				break;
			case "DidFingerUp":
				name = "FingerUp";
				break;
			case "DidFingerHover":
				name = "FingerHover";
				break;
			case "DidFingerMove":
			case "DidFingerStationary":
				name = "FingerMotion";
				break;
			}
			
			return GetIsPenetrable(name);
		}

		/// <summary>
		/// Turns off every finger detector and gesture recognizer in this object's hierarchy.
		/// GetComponentsInChildren without the includeInactive argument skips inactive children, so
		/// their components keep their current enabled state.
		/// </summary>
		public void DisableUserEvent() {
			FingerEventDetector[] fingerEventDetectorList = gameObject.GetComponentsInChildren<FingerEventDetector>();
			foreach (FingerEventDetector fingerEventDetector in fingerEventDetectorList) {
				fingerEventDetector.enabled = false;
			}
			
			GestureRecognizer[] gestureRecognizerList = gameObject.GetComponentsInChildren<GestureRecognizer>();
			foreach (GestureRecognizer gestureRecognizer in gestureRecognizerList) {
				gestureRecognizer.enabled = false;
			}
		}

		/// <summary>
		/// Re-enables the same set of components, with the same rule for inactive children.
		/// </summary>
		public void EnableUserEvent() {
			FingerEventDetector[] fingerEventDetectorList = gameObject.GetComponentsInChildren<FingerEventDetector>();
			foreach (FingerEventDetector fingerEventDetector in fingerEventDetectorList) {
				fingerEventDetector.enabled = true;
			}
			
			GestureRecognizer[] gestureRecognizerList = gameObject.GetComponentsInChildren<GestureRecognizer>();
			foreach (GestureRecognizer gestureRecognizer in gestureRecognizerList) {
				gestureRecognizer.enabled = true;
			}
		}

		/// <summary>
		/// Checks once per frame until FingerGestures.Instance exists and Root/FingerGestures
		/// carries a FingerGestures component, then runs the callback once.
		/// </summary>
		private System.Collections.IEnumerator RegisterDetector(RegisterDetectorDelegate callback) {
			while ((null == FingerGestures.Instance) || 
				(null == UnityEngine.GameObject.Find("Root/FingerGestures") || 
					null == UnityEngine.GameObject.Find("Root/FingerGestures").GetComponent<FingerGestures>())) {
				yield return 0;
			}
			callback();
		}

		/// <summary>
		/// Throws when Root/Event is missing instead of returning null, so the recognizer callbacks
		/// fail with a named error.
		/// </summary>
		public UnityEngine.GameObject FindEvent() {
			UnityEngine.GameObject ret = UnityEngine.GameObject.Find("Root/Event");
			if (null == ret) {
				throw new ZennoVikException("`Root/Event` does not exists!");
			}
			
			return ret;
		}
		
		/// <summary>
		/// Returns null when Root/Camera is absent, and the Find...Container methods below then
		/// throw a NullReferenceException when they read its transform.
		/// </summary>
		public UnityEngine.GameObject FindCamera() {
			return UnityEngine.GameObject.Find("Root/Camera");
		}

		/// <summary>
		/// Finds the Atlases child or creates it under the camera at the local origin with unit
		/// scale. The next call then finds it through the same path.
		/// </summary>
		public UnityEngine.GameObject FindAtlasContainer() {
			UnityEngine.GameObject ret = UnityEngine.GameObject.Find("Root/Camera/Atlases");
			if (null == ret) {
				ret = new UnityEngine.GameObject("Atlases");
				ret.transform.parent = FindCamera().transform;
				ret.transform.localPosition = UnityEngine.Vector3.zero;
				ret.transform.localScale = UnityEngine.Vector3.one;
			}
			
			return ret;
		}
		
		/// <summary>
		/// Finds or creates the Particles child, the same way as FindAtlasContainer.
		/// </summary>
		public UnityEngine.GameObject FindParticleContainer() {
			UnityEngine.GameObject ret = UnityEngine.GameObject.Find("Root/Camera/Particles");
			if (null == ret) {
				ret = new UnityEngine.GameObject("Particles");
				ret.transform.parent = FindCamera().transform;
				ret.transform.localPosition = UnityEngine.Vector3.zero;
				ret.transform.localScale = UnityEngine.Vector3.one;
			}
			
			return ret;
		}

		/// <summary>
		/// Finds or creates the Animations child, the same way as FindAtlasContainer.
		/// </summary>
		public UnityEngine.GameObject FindAnimationContainer() {
			UnityEngine.GameObject ret = UnityEngine.GameObject.Find("Root/Camera/Animations");
			if (null == ret) {
				ret = new UnityEngine.GameObject("Animations");
				ret.transform.parent = FindCamera().transform;
				ret.transform.localPosition = UnityEngine.Vector3.zero;
				ret.transform.localScale = UnityEngine.Vector3.one;
			}
			
			return ret;
		}


		/// <summary>
		/// Finds or creates the AudioSources parent used by FindAudioSourceContainer.
		/// </summary>
		public UnityEngine.GameObject FindAudioSourcesContainer() {
			UnityEngine.GameObject ret = UnityEngine.GameObject.Find("Root/Camera/AudioSources");
			if (null == ret) {
				ret = new UnityEngine.GameObject("AudioSources");
				ret.transform.parent = FindCamera().transform;
				ret.transform.localPosition = UnityEngine.Vector3.zero;
				ret.transform.localScale = UnityEngine.Vector3.one;
			}
			
			return ret;
		}

		/// <summary>
		/// Creates a non-looping AudioSource named after the argument, with its volume taken from
		/// VolumeSetting. "BGM", "SE" and "Voice" use their own fields, other names use
		/// volumeCustomMap, and a name missing from the map, such as "Ambient", gets 1.0. An object
		/// that already exists is returned as it is, without its volume being set again.
		/// </summary>
		public UnityEngine.GameObject FindAudioSourceContainer(string audioSourceName) {
			UnityEngine.GameObject ret = UnityEngine.GameObject.Find("Root/Camera/AudioSources/" + audioSourceName);
			if (null == ret) {
				ret = new UnityEngine.GameObject (audioSourceName);
				UnityEngine.AudioSource audioSource = ret.AddComponent<UnityEngine.AudioSource>();
				audioSource.loop = false;
				switch (audioSourceName) {
				case "BGM":
					audioSource.volume = ZennoVik.Setting.VolumeSetting.instance.volumeBGM;
					break;
				case "SE":
					audioSource.volume = ZennoVik.Setting.VolumeSetting.instance.volumeSE;
					break;
				case "Voice":
					audioSource.volume = ZennoVik.Setting.VolumeSetting.instance.volumeVoice;
					break;
				default:
					if (ZennoVik.Setting.VolumeSetting.instance.volumeCustomMap.ContainsKey(audioSourceName)) {
						audioSource.volume = ZennoVik.Setting.VolumeSetting.instance.volumeCustomMap[audioSourceName];
					} else {
						audioSource.volume = 1.0f;
					}
					break;
				}

				// Parenting under AudioSources lets the next call with the same name find this
				// object through the path lookup above.
				ret.transform.parent = FindAudioSourcesContainer ().transform;
				ret.transform.localPosition = UnityEngine.Vector3.zero;
				ret.transform.localScale = UnityEngine.Vector3.one;
			}
			
			return ret;
		}
	}
}
