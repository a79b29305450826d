/*
 * Wraps a SpriteStudio animation in a Unity component derived from Rect. Prepare queues two steps:
 * one adds a mesh filter, a renderer and a draw manager view, and the other loads the prefab named
 * in prefabName through ResourceLoader. Play switches on the animeMap entry keyed by prefabName
 * and raises the before-start event. It then starts partsRoot at the index of animeName, and at
 * the end of the frame destroys the other active entries. Every SetColor and SetAlpha overload
 * funnels into a five-argument form that starts coroutines, which write blend keys into the
 * per-frame colour data of each matching part. Activate, Play, Pause, Resume and IsFinished log
 * and return early while partsRoot is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.Component {
	public class Anime : Rect {
		/// <summary>
		/// A needle for picking parts by the first user-data entry stored on each part, as compared
		/// in checkPartsNameOrUserData.
		/// </summary>
		public class UserData {
			public int? number;
			public UnityEngine.Rect? rectangle;
			public Vector2? coordinate;
			public string text;

			/// <summary>
			/// Each factory sets one field and leaves the others unset (null), so a part matches only
			/// on the field that was set, compared with the kind stored on the part.
			/// </summary>
			public static UserData Number(int number) {
				return new UserData {
					number = number
				};
			}

			public static UserData Rectangle(UnityEngine.Rect rectangle) {
				return new UserData {
					rectangle = rectangle
				};
			}

			public static UserData Coordinate(Vector2 coordinate) {
				return new UserData {
					coordinate = coordinate
				};
			}

			public static UserData Text(string text) {
				return new UserData {
					text = text
				};
			}
		}

		/// <summary>
		/// Cast directly to Library_SpriteStudio.KindColorOperation in SetColorAllFrame and
		/// SetAlphaAllFrame, so the order and values of these members decide the operation written.
		/// </summary>
		public enum ColorBlendMode {
			None = 0,
			Mix,
			Add,
			Sub,
			Mutiply,
		}


		#region //play delegate
		public delegate void DidAnimationAfterFinishDelegate ();
		public delegate void DidAnimationBeforeStartDelegate ();

		/// <summary>
		/// Raised by OnAnimationAfterFinish; it is checked for null first, so having no subscriber
		/// is allowed.
		/// </summary>
		public event DidAnimationAfterFinishDelegate didAnimationAfterFinishDelegate;
		/// <summary>
		/// Raised through OnAnimationBeforeStart, which Play calls just before AnimationPlay.
		/// </summary>
		public event DidAnimationBeforeStartDelegate didAnimationBeforeStartDelegate;
		#endregion //play delegate
		
		/// <summary>
		/// Set by the first prepare step, and the second step refuses to load while it is still
		/// null.
		/// </summary>
		private Script_SpriteStudio_DrawManagerView _ssDrawManagerView = null;
		public Script_SpriteStudio_DrawManagerView ssDrawManagerView {
			get {
				return _ssDrawManagerView;
			}
			set {
				if (_ssDrawManagerView != value) {
					_ssDrawManagerView = value;
				}
			}
		}

		/// <summary>
		/// Serves both as the resource name passed to ResourceLoader and as the animeMap key that
		/// Activate switches on and DisableOtherAnime spares.
		/// </summary>
		[SerializeField]
		private string _prefabName = string.Empty;
		public string prefabName {
			get {
				return _prefabName;
			}
			set {
				if (_prefabName != value) {
					_prefabName = value;
				}
			}
		}

		/// <summary>
		/// Used to look up the animation index on partsRoot and to spare the animeMap object of
		/// that name in DisableOtherAnime.
		/// </summary>
		[SerializeField]
		private string _animeName = string.Empty;
		public string animeName {
			get {
				return _animeName;
			}
			set {
				if (_animeName != value) {
					_animeName = value;
				}
			}
		}

		/// <summary>
		/// The count Play uses when none is given; a value of 0 keeps IsFinished false for that
		/// play.
		/// </summary>
		[SerializeField]
		private int _playCount = 0;
		public int playCount {
			get {
				return _playCount;
			}
			set {
				if (_playCount != value) {
					_playCount = value;
				}
			}
		}

		/// <summary>
		/// Passed as the speed of every Play; changing it does not affect an animation already
		/// started.
		/// </summary>
		[SerializeField]
		private float _playSpeed = 1.0f;
		public float playSpeed {
			get {
				return _playSpeed;
			}
			set {
				if (_playSpeed != value) {
					_playSpeed = value;
				}
			}
		}

		[SerializeField]
		private bool _autoPlayOnLoad = true;
		public bool autoPlayOnLoad {
			get {
				return _autoPlayOnLoad;
			}
			set {
				if (_autoPlayOnLoad != value) {
					_autoPlayOnLoad = value;
				}
			}
		}

		/// <summary>
		/// Every playback call goes through this root; Activate, Play, Pause, Resume and IsFinished
		/// stop with a log message while it is null.
		/// </summary>
		private Script_SpriteStudio_PartsRoot _partsRoot = null;
		public Script_SpriteStudio_PartsRoot partsRoot {
			get {
				return _partsRoot;
			}
			set {
				if (_partsRoot != value) {
					_partsRoot = value;
				}
			}
		}

		/// <summary>
		/// Loaded objects keyed by name. Objects destroyed in DisableOtherAnime keep their entries,
		/// which then compare equal to null, and the null check in that loop allows for this.
		/// </summary>
		public Dictionary<string, GameObject> animeMap = new Dictionary<string, GameObject>();

		// The count the last Play used, given or serialized, which IsFinished reads.
		private int playingCount = 0;

		/// <summary>
		/// Adds two steps to prepareDelegate before base.Prepare. Their order matters, since the
		/// second step reads the view that the first one creates.
		/// </summary>
		public override void Prepare() {
			prepareDelegate += delegate {
				this.gameObject.AddComponent<MeshFilter>();
				this.gameObject.AddComponent<MeshRenderer>();
				_ssDrawManagerView = this.gameObject.AddComponent<Script_SpriteStudio_DrawManagerView>();

				return true;
			};

			prepareDelegate += delegate {
				// Returning false here skips LoadAnime when the draw manager view could not be
				// added.
				if (null == _ssDrawManagerView) {
					return false;
				}

				this.LoadAnime ();

				return true;
			};

			base.Prepare ();
		}

		#region //load anime resource
		/// <summary>
		/// Each shorter overload fills the missing argument from the current field, so LoadAnime()
		/// reloads prefabName and keeps animeName.
		/// </summary>
		public void LoadAnime() {
			LoadAnime(this.prefabName);
		}

		public void LoadAnime(string prefabName) {
			LoadAnime(prefabName, this.animeName);
		}

		/// <summary>
		/// Null or empty arguments leave the fields unchanged. For example, LoadAnime("", "walk")
		/// stores walk as animeName and loads nothing, because loading happens only for a non-empty
		/// prefabName.
		/// </summary>
		public void LoadAnime(string prefabName, string animeName) {
			if (!string.IsNullOrEmpty(animeName)) {
				this.animeName = animeName;
			}

			if (!string.IsNullOrEmpty(prefabName)) {
				this.prefabName = prefabName;
				ResourceLoader.instance.LoadAnimation(this.gameObject, prefabName);
			}
		}
		#endregion //load anime resource

		#region //play anime
		public void Activate() {
			this.Activate(this.animeName);
		}

		/// <summary>
		/// An empty name falls back to the stored animeName. The object switched on is found by
		/// prefabName, not animeName, so prefabName must be a key of animeMap or the dictionary
		/// indexer throws KeyNotFoundException.
		/// </summary>
		public void Activate(string animeName) {
			if (null == partsRoot) {
				Debug.LogError("Animation container does not found.");
				return;
			}
			if (string.IsNullOrEmpty(animeName)) {
				animeName = this.animeName;
			}
			this.animeName = animeName;
			animeMap[prefabName].SetActive(true);


		}

		public void Play() {
			this.Play(null, null);
		}
		public void Play(string animeName) {
			this.Play(animeName, null);
		}
		public void Play(int playCount) {
			this.Play(null, playCount);
		}
		/// <summary>
		/// Activate runs first, and partsRoot is checked again because Activate only logs and
		/// returns. A null count takes playCount, and the count used is saved for IsFinished. For
		/// example, Play("run", null) with playCount 3 stores 3 and passes 3 to AnimationPlay.
		/// </summary>
		public void Play(string animeName, int? playCount) {
			this.Activate(animeName);
			if (null == partsRoot) {
				return;
			}

			if (null == playCount) {
				playCount = this.playCount;
			}
			playingCount = playCount.Value;

			this.OnAnimationBeforeStart(this.gameObject);
			// The index comes from this.animeName, which Activate has just set, so a null name
			// argument plays the stored animation.
			partsRoot.AnimationPlay(
				partsRoot.AnimationGetIndexNo(this.animeName),
				playCount.Value,
				-1,
				this.playSpeed,
				Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,
				string.Empty,
				int.MinValue,
				string.Empty,
				int.MaxValue);

			// Runs after the current frame has rendered, once the new animation has started, and
			// then removes the other objects.
			StartCoroutine(DisableOtherAnime());
		}

		// call after finished animation
		public bool OnAnimationAfterFinish (GameObject go) {
			
			if (null != this.didAnimationAfterFinishDelegate) {
				this.didAnimationAfterFinishDelegate();
			}

			return true;
		}

		public bool OnAnimationBeforeStart (GameObject go) {
			
			if (null != this.didAnimationBeforeStartDelegate) {
				this.didAnimationBeforeStartDelegate();
			}

			return true;
		}

		/// <summary>
		/// Destroys each active animeMap object unless its key equals prefabName or its object's
		/// name equals animeName. For example, with active entries A and B and prefabName A, B is
		/// destroyed unless B's object is named animeName. Inactive entries are left alone.
		/// </summary>
		IEnumerator DisableOtherAnime() {
			yield return new WaitForEndOfFrame();

			foreach (KeyValuePair<string, GameObject> pair in this.animeMap) {
				if (null != pair.Value 
					&& pair.Value.activeSelf 
					&& pair.Key != this.prefabName
					&& pair.Value.name != this.animeName
				)
					Destroy(pair.Value);
			}
		}


		/// <summary>
		/// A play counts as finished when partsRoot reports no plays left and its current frame
		/// equals its end frame.
		/// </summary>
		public bool IsFinished() {

			if (null == partsRoot) {
				Debug.LogWarning("Animation has not been played.");
				return false;
			}

			// A play count of 0 loops for ever, so a play started with it is never finished.
			if (0 == this.playingCount) {
				return false;
			}

			return (
				0 == partsRoot.PlayTimes 
				&& partsRoot.FrameNoEnd == this.partsRoot.FrameNoNow
			);
		}

		/// <summary>
		/// Pause and Resume call AnimationPause with true and false and keep no state of their own.
		/// </summary>
		public void Pause() {
			if (null == partsRoot) {
				Debug.LogWarning("Animation has not been played.");
				return;
			}

			partsRoot.AnimationPause(true);
		}

		public void Resume() {
			if (null == partsRoot) {
				Debug.LogWarning("Animation has not been played.");
				return;
			}

			partsRoot.AnimationPause(false);
		}


		/// <summary>
		/// Every shorter overload passes string.Empty as animeName, which the full form reads as
		/// all animations, and defaults the blend mode to Mutiply.
		/// </summary>
		public void SetColor(Color color) {
			this.SetColor(string.Empty, color);
		}

		public void SetColor(Color color, ColorBlendMode colorBlendMode) {
			this.SetColor(string.Empty, color, colorBlendMode);
		}

		public void SetColor(string partsName, Color color) {
			this.SetColor (string.Empty, partsName, color);
		}

		public void SetColor (UserData userData, Color color) {
			this.SetColor (string.Empty, userData, color);
		}
		
		public void SetColor(string partsName, Color color, ColorBlendMode colorBlendMode) {
			this.SetColor(string.Empty, partsName, color, colorBlendMode);
		}

		public void SetColor(UserData userData, Color color, ColorBlendMode colorBlendMode) {
			this.SetColor(string.Empty, userData, color, colorBlendMode);
		}


		public void SetColor(string animeName, string partsName, Color color) {
			this.SetColor(animeName, partsName, color, ColorBlendMode.Mutiply);
		}

		public void SetColor(string animeName, UserData userData, Color color) {
			this.SetColor(animeName, userData, color, ColorBlendMode.Mutiply);
		}
		
		/// <summary>
		/// Passes null user data, so only a matching part name selects parts, and an empty name
		/// selects every part.
		/// </summary>
		public void SetColor(string animeName, string partsName, Color color, ColorBlendMode colorBlendMode) {
			this.SetColor(animeName, partsName, null, color, colorBlendMode);
		}

		/// <summary>
		/// Passes an empty part name, so only user data selects parts, and null user data selects
		/// every part.
		/// </summary>
		public void SetColor(string animeName, UserData userData, Color color, ColorBlendMode colorBlendMode) {
			this.SetColor(animeName, string.Empty, userData, color, colorBlendMode);
		}
		
		/// <summary>
		/// With no animeName, one coroutine starts for each animation in
		/// SpriteStudioDataReferenced.ListInformationAnimation, each covering that animation's
		/// FrameStart to FrameEnd. Otherwise only the named animation's range from
		/// partsRoot.ListInformationPlay is written.
		/// </summary>
		public void SetColor(string animeName, string partsName, UserData userData, Color color, ColorBlendMode colorBlendMode) {
			int frameStart = 0;
			int frameEnd = 0;

			if (string.IsNullOrEmpty(animeName)) {
				foreach (Library_SpriteStudio.AnimationInformationPlay item in partsRoot.SpriteStudioDataReferenced.ListInformationAnimation) {
					frameStart = item.FrameStart;
					frameEnd = item.FrameEnd;
					StartCoroutine(SetColorAllFrameAllChildren(partsName, userData, color, colorBlendMode, frameStart, frameEnd));
				}
			} else {
				int indexAnime = partsRoot.AnimationGetIndexNo(animeName);
				frameStart = partsRoot.ListInformationPlay[indexAnime].FrameStart;
				frameEnd = partsRoot.ListInformationPlay[indexAnime].FrameEnd;
				StartCoroutine(SetColorAllFrameAllChildren(partsName, userData, color, colorBlendMode, frameStart, frameEnd));
			}
		}
		
		/// <summary>
		/// Visits Triangle2 parts and then Triangle4 parts under partsRoot, waiting one frame at a
		/// time until each part has its SpriteStudioData. The parts are gathered once, when each
		/// loop begins.
		/// </summary>
		private IEnumerator SetColorAllFrameAllChildren(
			string partsName, 
			UserData userData, 
			Color color, 
			ColorBlendMode colorBlendMode, 
			int frameStart, 
			int frameEnd) {
			
			foreach (Script_SpriteStudio_Triangle2 parts in partsRoot.gameObject.GetComponentsInChildren<Script_SpriteStudio_Triangle2>()) {
				while (null == parts.SpriteStudioData) {
					yield return null;
				}
				if (this.checkPartsNameOrUserData(
					partsName, 
					userData, 
					parts.name, 
					parts.SpriteStudioData.ArrayDataBodyUser)) {
					this.SetColorAllFrame(
						parts.SpriteStudioData, 
						color, 
						colorBlendMode, 
						frameStart, 
						frameEnd);
				}
			}
			foreach (Script_SpriteStudio_Triangle4 parts in partsRoot.gameObject.GetComponentsInChildren<Script_SpriteStudio_Triangle4>()) {
				while (null == parts.SpriteStudioData) {
					yield return null;
				}
				if (this.checkPartsNameOrUserData(
					partsName, 
					userData, 
					parts.name, 
					parts.SpriteStudioData.ArrayDataBodyUser)) {
					this.SetColorAllFrame(
						parts.SpriteStudioData, 
						color, 
						colorBlendMode, 
						frameStart, 
						frameEnd);
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Writes the same key into each frame from frameStart to frameEnd inclusive. For example,
		/// a 12-slot array with frames 10 to 19 is resized to 20, null slots among 10 to 19 get new
		/// keys, and all ten are then overwritten.
		/// </summary>
		private void SetColorAllFrame(Library_SpriteStudio.AnimationData data, Color color, ColorBlendMode colorBlendMode, int frameStart, int frameEnd) {
			if (data.DataPlain.AnimationDataColorBlend.Length <= frameEnd) {
				// The blend array is grown to frameEnd + 1 so it can be indexed by absolute frame
				// number, keeping the entries of the ranges set before.
				Library_SpriteStudio.KeyFrame.ValueColor[] colorBlend = data.DataPlain.AnimationDataColorBlend;
				System.Array.Resize(ref colorBlend, frameEnd + 1);
				data.DataPlain.AnimationDataColorBlend = colorBlend;
			}
			// Slots from frameStart to frameEnd that have no entry yet get a new one.
			for (int i = frameStart; i <= frameEnd; i++) {
				if (null == data.DataPlain.AnimationDataColorBlend[i]) {
					data.DataPlain.AnimationDataColorBlend[i] = new Library_SpriteStudio.KeyFrame.ValueColor();
				}
			}
			for (int i = frameStart; i <= frameEnd; i++) {
				// Each key gets the chosen operation and the OVERALL bound, and five vertex
				// colours and five pixel alphas are set from color.
				data.DataPlain.AnimationDataColorBlend[i].Operation = (Library_SpriteStudio.KindColorOperation)colorBlendMode;
				data.DataPlain.AnimationDataColorBlend[i].Bound = Library_SpriteStudio.KindColorBound.OVERALL;
				for (int j = 0; j < 5; j++) {
					data.DataPlain.AnimationDataColorBlend[i].VertexColor[j] = color;
				}
				for (int j = 0; j < 5; j++) {
					// Alpha is assigned outright here, whereas SetAlphaAllFrame multiplies the
					// alpha already stored.
					data.DataPlain.AnimationDataColorBlend[i].RatePixelAlpha[j] = color.a;
				}
			}
		}
		
		public void SetAlpha(float alpha) {
			this.SetAlpha(string.Empty, alpha);
		}
		
		public void SetAlpha(float alpha, ColorBlendMode colorBlendMode) {
			this.SetAlpha(string.Empty, alpha, colorBlendMode);
		}
		
		public void SetAlpha(string partsName, float alpha) {
			this.SetAlpha(string.Empty, partsName, alpha);
		}
		
		public void SetAlpha(UserData userData, float alpha) {
			this.SetAlpha(string.Empty, userData, alpha);
		}
		
		public void SetAlpha(string partsName, float alpha, ColorBlendMode colorBlendMode) {
			this.SetAlpha(string.Empty, partsName, alpha, colorBlendMode);
		}
		
		public void SetAlpha(UserData userData, float alpha, ColorBlendMode colorBlendMode) {
			this.SetAlpha(string.Empty, userData, alpha, colorBlendMode);
		}
		
		
		public void SetAlpha(string animeName, string partsName, float alpha) {
			this.SetAlpha(animeName, partsName, alpha, ColorBlendMode.Mutiply);
		}
		
		public void SetAlpha(string animeName, UserData userData, float alpha) {
			this.SetAlpha(animeName, userData, alpha, ColorBlendMode.Mutiply);
		}
		
		public void SetAlpha(string animeName, string partsName, float alpha, ColorBlendMode colorBlendMode) {
			this.SetAlpha(animeName, partsName, null, alpha, colorBlendMode);
		}
		
		public void SetAlpha(string animeName, UserData userData, float alpha, ColorBlendMode colorBlendMode) {
			this.SetAlpha(animeName, string.Empty, userData, alpha, colorBlendMode);
		}
		
		/// <summary>
		/// Chooses frame ranges exactly as the full SetColor does, but starts the alpha coroutine
		/// instead.
		/// </summary>
		public void SetAlpha(string animeName, string partsName, UserData userData, float alpha, ColorBlendMode colorBlendMode) {
			int frameStart = 0;
			int frameEnd = 0;
			
			if (string.IsNullOrEmpty(animeName)) {
				foreach (Library_SpriteStudio.AnimationInformationPlay item in partsRoot.SpriteStudioDataReferenced.ListInformationAnimation) {
					frameStart = item.FrameStart;
					frameEnd = item.FrameEnd;
					StartCoroutine(SetAlphaAllFrameAllChildren(partsName, userData, alpha, colorBlendMode, frameStart, frameEnd));
				}
			} else {
				int indexAnime = partsRoot.AnimationGetIndexNo(animeName);
				frameStart = partsRoot.ListInformationPlay[indexAnime].FrameStart;
				frameEnd = partsRoot.ListInformationPlay[indexAnime].FrameEnd;
				StartCoroutine(SetAlphaAllFrameAllChildren(partsName, userData, alpha, colorBlendMode, frameStart, frameEnd));
			}
		}
		
		/// <summary>
		/// Finds and waits on parts as SetColorAllFrameAllChildren does, then hands each matching
		/// part to SetAlphaAllFrame.
		/// </summary>
		private IEnumerator SetAlphaAllFrameAllChildren(
			string partsName, 
			UserData userData, 
			float alpha, 
			ColorBlendMode colorBlendMode, 
			int frameStart, 
			int frameEnd) {
			
			foreach (Script_SpriteStudio_Triangle2 parts in partsRoot.gameObject.GetComponentsInChildren<Script_SpriteStudio_Triangle2>()) {
				while (null == parts.SpriteStudioData) {
					yield return null;
				}
				if (this.checkPartsNameOrUserData(
					partsName, 
					userData, 
					parts.name, 
					parts.SpriteStudioData.ArrayDataBodyUser)) {
					this.SetAlphaAllFrame(
						parts.SpriteStudioData, 
						alpha, 
						colorBlendMode, 
						frameStart, 
						frameEnd);
				}
			}
			foreach (Script_SpriteStudio_Triangle4 parts in partsRoot.gameObject.GetComponentsInChildren<Script_SpriteStudio_Triangle4>()) {
				while (null == parts.SpriteStudioData) {
					yield return null;
				}
				if (this.checkPartsNameOrUserData(
					partsName, 
					userData, 
					parts.name, 
					parts.SpriteStudioData.ArrayDataBodyUser)) {
					this.SetAlphaAllFrame(
						parts.SpriteStudioData, 
						alpha, 
						colorBlendMode, 
						frameStart, 
						frameEnd);
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Grows and fills the array as SetColorAllFrame does, but leaves vertex colours untouched,
		/// including on newly created keys. Because alpha is multiplied, repeated calls compound:
		/// two calls with 0.5 leave a quarter of the earlier alpha.
		/// </summary>
		private void SetAlphaAllFrame(Library_SpriteStudio.AnimationData data, float alpha, ColorBlendMode colorBlendMode, int frameStart, int frameEnd) {
			if (data.DataPlain.AnimationDataColorBlend.Length <= frameEnd) {
				Library_SpriteStudio.KeyFrame.ValueColor[] colorBlend = data.DataPlain.AnimationDataColorBlend;
				System.Array.Resize(ref colorBlend, frameEnd + 1);
				data.DataPlain.AnimationDataColorBlend = colorBlend;
			}
			for (int i = frameStart; i <= frameEnd; i++) {
				if (null == data.DataPlain.AnimationDataColorBlend[i]) {
					data.DataPlain.AnimationDataColorBlend[i] = new Library_SpriteStudio.KeyFrame.ValueColor();
				}
			}
			for (int i = frameStart; i <= frameEnd; i++) {
				data.DataPlain.AnimationDataColorBlend[i].Operation = (Library_SpriteStudio.KindColorOperation)colorBlendMode;
				data.DataPlain.AnimationDataColorBlend[i].Bound = Library_SpriteStudio.KindColorBound.OVERALL;
				for (int j = 0; j < 5; j++) {
					data.DataPlain.AnimationDataColorBlend[i].RatePixelAlpha[j] *= alpha;
				}
			}
		}

		/// <summary>
		/// The rules apply in order. With no needle, every part matches; a non-empty name matches
		/// an equal part name; otherwise a user-data needle is checked. When a name is given but
		/// differs, user data is still tried.
		/// </summary>
		private bool checkPartsNameOrUserData(
			string partsNameNeedle, 
			UserData userDataNeedle, 
			string partsNameHaystack, 
			Library_SpriteStudio.KeyFrame.ValueUser.Data[] userDataHaystack) {
			if (
				null == userDataNeedle && string.IsNullOrEmpty(partsNameNeedle)
			) {
				return true;
			} else if (
				!string.IsNullOrEmpty(partsNameNeedle) 
				&& partsNameNeedle == partsNameHaystack
			) {
				return true;
			} else if (
				null != userDataNeedle 
				&& 0 < userDataHaystack.Length
			) {
				// Only the first user-data entry of a part is compared, and a part with no entries
				// never matches by user data.
				Library_SpriteStudio.KeyFrame.ValueUser.Data userDataCache 
					= userDataHaystack[0];
				
				// The needle's fields are nullable, so a field it leaves unset never equals an
				// entry.
				if (
					userDataCache.IsNumber 
					&& userDataCache.NumberInt == userDataNeedle.number
				) {
					return true;
				}
				if (
					userDataCache.IsRectangle 
					&& userDataCache.Rectangle == userDataNeedle.rectangle
				) {
					return true;
				}
				if (
					userDataCache.IsCoordinate 
					&& userDataCache.Coordinate == userDataNeedle.coordinate
				) {
					return true;
				}
				if (
					userDataCache.IsText 
					&& userDataCache.Text == userDataNeedle.text
				) {
					return true;
				}
			}
			return false; 
		}
		#endregion //play anime

		#region //memory leak test
		/// <summary>
		/// Shared by every instance and keyed by material instance id. This file only decrements
		/// it, and only for ids already present.
		/// </summary>
		public static Dictionary<int, int> materialUsageCountMap
			= new Dictionary<int, int>();

		/// <summary>
		/// Lowers the shared count for each material of partsRoot, destroys the partsRoot component
		/// and clears the field, then asks Unity to unload assets that are no longer referenced.
		/// When partsRoot is null, only base.OnDestroy runs.
		/// </summary>
		public override void OnDestroy() {
			base.OnDestroy();

			if (null != partsRoot) {
				if (partsRoot.TableMaterial != null) {
					foreach (Material material in partsRoot.TableMaterial) {
						if (materialUsageCountMap.ContainsKey(
							material.GetInstanceID()
						)) {
							materialUsageCountMap[material.GetInstanceID()]--;
						}
					}
				}
				Destroy(partsRoot);
				partsRoot = null;	
				Resources.UnloadUnusedAssets();
			}
		}
		#endregion //memory leak test
	}
}
