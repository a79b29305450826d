/*
 * Turns a textured object into a scratch surface. Finger drags mark cells of a coarse boolean
 * grid, and each cell is drawn into a red-channel mask texture that the material receives as
 * _MaskTex. A pluggable Completion rule decides when scratching is finished. AddComponentTo
 * validates the target and stores settings, Start builds the grid, mask and material bindings, and
 * Activate must be called before DidFingerMove has any effect. Each change flows from CalculateBit
 * to GenerateTexture to UpdateTexturePixelMap, then a coroutine writes the mask after the optional
 * delay and asks completion whether to raise onScratchComplete.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ZennoVik.Utility;
using ZennoVik.Component;

namespace ZennoVik.Behaviour {
	/// <summary>
	/// GameObject を手でこすることで削る(擦る)などのインタラクションを作る<br />
	/// GameObject is scratched with hands.
	/// </summary>
	public class ScratchableContent : Base {

		/// <summary>
		/// Texture uses the touch's local point directly as texture coordinates. Collider first
		/// recentres it on the box collider and rescales it from collider size to texture size, as
		/// DidFingerMove shows.
		/// </summary>
		public enum DetectionMode {
			Texture = 1,
			Collider = 2
		};
		/// <summary>
		/// Each logical cell covers a 10×10 block of pixels in the mask.
		/// </summary>
		const int DIVISION_THRESHOLD = 10;

		private enum CompletionMode {
		/**
			trueの割合でScratchalbleの完了とする場合は、fillRatioThresholdにてしきい値を指定します。
		*/
			FillRatio = 1,
		/**
			任意の座標が全てtrueのものを完了とする場合はsamplingPointListを指定します。全てtrueならばscratchAbleの完了とみなす
			指定する座標は(1, 1) ~ (resolutions.x, resolutions.y) である必要があります
		*/
			SamplingPoint = 2,
		};

	#region ExportParameters

	public DetectionMode detectionMode {
		get {
			return _detectionMode;
		}
		set {
			if (_detectionMode != value) {
				_detectionMode = value;
			}
		}
	}
	DetectionMode _detectionMode;

	/// <summary>
	/// Raised from ExecuteGenerateTexture when completion reports done; FillAll never raises it.
	/// </summary>
	public OnScratchComplete onScratchComplete;

	/// <summary>
	/// Columns (x) and rows (y) of the cell grid; the default 16 by 16 gives a 160 by 160 mask.
	/// AddComponentTo accepts only values above 0 and up to 128 per axis, and Start sizes the grid
	/// once.
	/// </summary>
	public Vector2 resolutions {
		get {
			return _resolutions;
		}
		set {
			if (_resolutions != value) {
				_resolutions = value;
			}
		}
	}
	Vector2 _resolutions = new Vector2(16, 16);

	/// <summary>
	/// Read only in Start, as the divisor of blur: the fading band width is blur / distance times
	/// pixelRadius.
	/// </summary>
	public int distance {
		get {
			return _distance;
		}
		set {
			if (_distance != value) {
				_distance = value;
			}
		}
	}
	int _distance = 10;

	public int blur {
		get {
			return _blur;
		}
		set {
			if (_blur != value) {
				_blur = value;
			}
		}
	}
	int _blur = 10;

	/// <summary>
	/// Sets what flags mean: a cell counts as scratched when its flag differs from erase. With
	/// erase, the grid starts all true, strokes clear cells, and the mask is inverted so scratched
	/// areas become 0. Without it, the grid starts false, strokes set cells, and scratched areas
	/// become 1.
	/// </summary>
	public bool erase {
		get {
			return _erase;
		}
		set {
			if (_erase != value) {
				_erase = value;
			}
		}
	}
	bool _erase;
	
	/// <summary>
	/// Seconds ExecuteGenerateTexture waits before writing the mask; zero or less writes at once.
	/// </summary>
	public float delay {
		get {
			return _delay;
		}
		set {
			if (_delay != value) {
				_delay = value;
			}
		}
	}
	float _delay;

	/// <summary>
	/// Set by the three AddComponentTo overloads that take a threshold or sampling points; while it
	/// is null, onScratchComplete is never raised.
	/// </summary>
	public Completion completion;

	/// <summary>
	/// Start overwrites this with the material's _TextureSize vector, so a value set earlier does
	/// not survive. It maps touch points onto cells.
	/// </summary>
	public Vector2 textureSize {
		get {
			return _textureSize;
		}
		set {
			if (_textureSize != value) {
				_textureSize = value;
			}
		}
	}
	Vector2 _textureSize = Vector2.zero;

	/// <summary>
	/// Start overwrites this from the Texture component's box collider; it is read only in Collider
	/// detection mode.
	/// </summary>
	public Vector2 colliderSize {
		get {
			return _colliderSize;
		}
		set {
			if (_colliderSize != value) {
				_colliderSize = value;
			}
		}
	}
	Vector2 _colliderSize = Vector2.zero;

	public Vector2 colliderCenter {
		get {
			return _colliderCenter;
		}
		set {
			if (_colliderCenter != value) {
				_colliderCenter = value;
			}
		}
	}
	Vector2 _colliderCenter = Vector2.zero;

	#endregion ExportParameters

	public delegate void OnScratchComplete();

	private CompletionMode completionMode;

	/// <summary>
	/// Gate for GenerateTexture: set when a cell flips or the whole grid is rewritten, and cleared
	/// when a regeneration starts.
	/// </summary>
	private bool hasChanged = false;
	/// <summary>
	/// Starts false, so scratching is ignored until Activate is called.
	/// </summary>
	private bool hasActivated = false;
	/// <summary>
	/// Cell grid indexed [row, column], that is [y, x], sized resolutions.y by resolutions.x.
	/// </summary>
	private bool[,] flags;
	/// <summary>
	/// Mask value in the range 0 to 1 for each pixel, indexed [y, x]; UpdateTexturePixelMap builds
	/// it and ExecuteGenerateTexture copies it into maskTexture.
	/// </summary>
	private float[,] texturePixels;
	private Texture2D maskTexture;
	/// <summary>
	/// Distance from a cell centre to its corner, sqrt(5² + 5²), about 7.07 pixels.
	/// </summary>
	private float pixelRadius;
	/// <summary>
	/// Width of the fading edge beyond pixelRadius; with the default blur 10 and distance 10 it
	/// equals pixelRadius.
	/// </summary>
	private float pixelBlur;

	private ZennoVik.Component.Texture debugTexture;

	public void Start() {
		pixelRadius = Mathf.Sqrt(Mathf.Pow(5, 2) * 2);
		pixelBlur = blur / (float)distance * pixelRadius;
		flags = new bool[(int)resolutions.y, (int)resolutions.x];
		texturePixels = new float[(int)resolutions.y * DIVISION_THRESHOLD, (int)resolutions.x * DIVISION_THRESHOLD];

		// Forces the first GenerateTexture through, so the mask shows the initial grid before any
		// touch.
		hasChanged = true;

		// The mask is resolutions times 10 pixels per axis, with no mipmaps. Point filtering keeps
		// the 10 by 10 blocks and the stepped edge bands unblended when sampled.
		maskTexture = new Texture2D((int)resolutions.x * DIVISION_THRESHOLD, (int)resolutions.y * DIVISION_THRESHOLD, TextureFormat.RGB24, false);
		maskTexture.filterMode = FilterMode.Point;
		maskTexture.anisoLevel = 0;

		if (erase) {
			for (int x=0; x<resolutions.x; x++) {
				for (int y=0; y<resolutions.y; y++) {
					flags[y, x] = true;
				}
			}
		}
		// With delay 0 this runs the completion check during Start. A rule that already holds,
		// such as a fill threshold of 0 or an empty list for CompletionBySamplingPoint, therefore
		// raises onScratchComplete before any touch.
		GenerateTexture();

		// Passes the mask size in pixels to the shader, matching maskTexture's width and height.
		component.GetComponent<ZennoVik.Component.Texture>().texture.material.SetVector("_Resolutions", new Vector4(resolutions.x * DIVISION_THRESHOLD, resolutions.y * DIVISION_THRESHOLD, 0, 0));

		textureSize = component.GetComponent<ZennoVik.Component.Texture>().texture.material.GetVector("_TextureSize");
		colliderSize = component.GetComponent<ZennoVik.Component.Texture>().boxColliderSize;
		colliderCenter = component.GetComponent<ZennoVik.Component.Texture>().boxColliderCenter;

		component.GetComponent<ZennoVik.Component.Texture>().texture.material.SetTexture("_MaskTex", maskTexture);
	}

	public void DidFingerMove(FingerMotionEvent ev) {
		// Only the first finger (index 0) scratches, and only after Activate.
		if (!hasActivated || ev.Finger.Index != 0) {
			return;
		}
		Vector2 localPoint = component.WorldPointToLocalPoint(ev);
		// Moves the origin to the collider centre, then converts collider units to texture units.
		// For example, a collider 2 wide over a texture 320 wide multiplies x by 160.
		if (detectionMode == DetectionMode.Collider) {
			localPoint.x -= colliderCenter.x;
			localPoint.y -= colliderCenter.y;
			localPoint.x *= textureSize.x / colliderSize.x;
			localPoint.y *= textureSize.y / colliderSize.y;
		}
		// Treats the local point as centred: adding half the texture size moves the origin to the
		// bottom-left corner, so a point on the texture falls between 0 and textureSize.
		CalculateBit(new Vector2(localPoint.x + textureSize.x / 2, localPoint.y + textureSize.y / 2));
		// Regenerates only if CalculateBit flipped a cell, so moving over already scratched cells
		// returns immediately.
		GenerateTexture();
	}

	public void Activate() {
		hasActivated= true;
	}

	public void Deactivate() {
		hasActivated = false;
	}

	/// <summary>
	/// Fills all.
	/// </summary>
	public void FillAll() {
		// Marks every cell scratched (flag different from erase). It then regenerates with the
		// completion check switched off, so onScratchComplete is not raised.
		for (int y=0; y<resolutions.y; y++) {
			for (int x=0; x<resolutions.x; x++) {
				flags[y, x] = !erase;
			}
		}
		hasChanged = true;
		this.GenerateTexture(false);
	}
	
	/// <summary>
	/// For each mask pixel, sums the contributions of its own cell (i, j) = (x / 10, y / 10) and
	/// that cell's eight neighbours, so a scratched cell's soft edge can spill into adjacent
	/// blocks. The sum is clamped to the range 0 to 1 and inverted in erase mode.
	/// </summary>
	private void UpdateTexturePixelMap() {

		int i = 0;
		int j = 0;
		float sum = 0;

		for (int y=0; y<resolutions.y * DIVISION_THRESHOLD; y++) {
			for (int x=0; x<resolutions.x * DIVISION_THRESHOLD; x++) {
				i = x / DIVISION_THRESHOLD;
				j = y / DIVISION_THRESHOLD;
				sum = 0;
				sum += CalculatePixelValue(i - 1, j + 1, x, y);
				sum += CalculatePixelValue(i,     j + 1, x, y);
				sum += CalculatePixelValue(i + 1, j + 1, x, y);
				sum += CalculatePixelValue(i - 1, j,     x, y);
				sum += CalculatePixelValue(i,     j,     x, y);
				sum += CalculatePixelValue(i + 1, j,     x, y);
				sum += CalculatePixelValue(i - 1, j - 1, x, y);
				sum += CalculatePixelValue(i,     j - 1, x, y);
				sum += CalculatePixelValue(i + 1, j - 1, x, y);

				// Each contribution is 0, 0.25, 0.5, 0.75 or 1, so the clamped value, and its
				// inverse, is always one of those five steps.
				if (erase) {
					texturePixels[y, x] = 1.0f - Mathf.Min(1.0f, Mathf.Max(0.0f, sum));
				} else {
					texturePixels[y, x] = Mathf.Min(1.0f, Mathf.Max(0.0f, sum));
				}
			}
		}
	}

	/// <summary>
	/// Measures how strongly cell (x, y) covers pixel (tx, ty). It returns 0 when the cell is off
	/// the grid or unscratched, and otherwise a step chosen by distance from the cell centre
	/// (x*10+5, y*10+5).
	/// </summary>
	private float CalculatePixelValue(int x, int y, int tx, int ty) {
		if (x < 0 || y < 0 || x >= resolutions.x || y >= resolutions.y || flags[y, x] == erase) {
			return 0.0f;
		}

		float px = x * DIVISION_THRESHOLD + 5;
		float py = y * DIVISION_THRESHOLD + 5;
		float r = 0.0f;
		float d = Mathf.Abs(Mathf.Sqrt(Mathf.Pow(px - tx, 2) + Mathf.Pow(py - ty, 2)));

		// With the defaults, the steps end at about 7.07, 8.84, 10.61 and 12.37 pixels. Pixel (15,
		// 5) lies 10 from the centre (5, 5) of cell (0, 0), so it gets 0.5.
		if (d < pixelRadius) {
			r = 1.0f;
		} else if (d < pixelRadius + pixelBlur * 0.25f) {
			r = 0.75f;
		} else if (d < pixelRadius + pixelBlur * 0.5f) {
			r = 0.5f;
		} else if (d < pixelRadius + pixelBlur * 0.75f) {
			r = 0.25f;
		}

		return r;
	}

	private void GenerateTexture() {
		GenerateTexture(true);
	}

	/// <summary>
	/// Does nothing unless hasChanged is set. The pixel map is rebuilt synchronously here, while
	/// writing it into the texture is left to a coroutine.
	/// </summary>
	private void GenerateTexture(bool willCallDelegate) {
		if (hasChanged) {
			hasChanged = false;

			this.UpdateTexturePixelMap();

			StartCoroutine(ExecuteGenerateTexture(willCallDelegate));
		}
	}

	private IEnumerator ExecuteGenerateTexture(bool willCallDelegate) {

		if (0.0f < delay) {
			yield return new WaitForSeconds(delay);
		}

		// texturePixels is read only after the wait, so with a delay the map current at that
		// moment is written. Several pending coroutines may each write it.
		for (int y=0; y<resolutions.y * DIVISION_THRESHOLD; y++) {
			for (int x=0; x<resolutions.x * DIVISION_THRESHOLD; x++) {
				// The mask value goes into the red channel only.
				maskTexture.SetPixel(x, y, new Color(texturePixels[y, x], 0, 0));
			}
		}
		maskTexture.Apply();

		// willCallDelegate is false only when called from FillAll; the completion rule sees the
		// flags as they are now.
		if (willCallDelegate && completion != null && completion.HasComplete(flags)) {
			if (onScratchComplete != null) {
				onScratchComplete();
			}
		}
	}

	/// <summary>
	/// Logs the cell grid as 1 and 0, and the pixel map as . - + * @ for 0, 0.25, 0.5, 0.75 and 1.
	/// Each row is prepended, so the highest y prints first, matching the texture's bottom-up rows.
	/// </summary>
	private void DebugLog() {
		string detectionMapString = string.Empty;
		for (int y=0; y<resolutions.y; y++) {
			string buffer = string.Empty;
			for (int x=0; x<resolutions.x; x++) {
				buffer += flags[y, x] ? 1 : 0;
			}
			detectionMapString = buffer + "\n" + detectionMapString;
		}
		Debug.Log(detectionMapString);

		string pixelMapString = string.Empty;
		for (int y=0; y<resolutions.y * DIVISION_THRESHOLD; y++) {
			string buffer = string.Empty;
			for (int x=0; x<resolutions.x * DIVISION_THRESHOLD; x++) {
				string symbol = string.Empty;
				if (texturePixels[y, x] == 0) {
					symbol = ".";
				} else if (texturePixels[y, x] == 0.25f) {
					symbol = "-";
				} else if (texturePixels[y, x] == 0.5f) {
					symbol = "+";
				} else if (texturePixels[y, x] == 0.75f) {
					symbol = "*";
				} else if (texturePixels[y, x] == 1) {
					symbol = "@";
				}
				buffer += symbol + " ";
			}
			pixelMapString = buffer + "\n" + pixelMapString;
		}
		Debug.Log(pixelMapString);
	}

	/// <summary>
	/// On first use, creates a DebugTexture object under the nearest parent Container, sized like
	/// the mask. Each call then reloads it with the current mask encoded as PNG.
	/// </summary>
	private void DebugImage() {
		if (null == debugTexture) {
			Container parentContainer = component.GetComponentInParent<Container>();
			GameObject baseObject = new GameObject("DebugTexture");
			debugTexture = baseObject.AddComponentOnce<ZennoVik.Component.Texture>();
			debugTexture.delayLoadImage = true;
			debugTexture.sortingLayerType = SortingLayerType.Nearest;
			debugTexture.textureSize = new Vector2(resolutions.x * DIVISION_THRESHOLD, resolutions.y * DIVISION_THRESHOLD);
			debugTexture.depth = 1000;
			baseObject.transform.parent = parentContainer.transform;
		}

		debugTexture.dataBinary = maskTexture.EncodeToPNG();
		debugTexture.LoadImage();
	}

	private void CalculateBit(Vector2 position) {
		int x, y;
		// Points off the texture scratch nothing.
		if (position.x < 0 || position.y < 0 || position.x > textureSize.x || position.y > textureSize.y) {
			return;
		}
		// Ceil minus one maps [0, textureSize] onto cells 0 to resolutions-1, a point at exactly 0
		// falling in the first cell.
		x = Mathf.Max(0, (int)Mathf.Ceil(position.x / textureSize.x * resolutions.x) - 1);
		// The same mapping applies to y. For example, position.x 25 on a texture 320 wide with 16
		// columns gives 1.25, ceiling 2, so cell 1, while exactly 20 gives 1.0 and cell 0.
		y = Mathf.Max(0, (int)Mathf.Ceil(position.y / textureSize.y * resolutions.y) - 1);
		// hasChanged is set only when the cell flips from unscratched, so repeated strokes over a
		// scratched cell do not regenerate the mask.
		if (flags[y, x] == erase) {
			hasChanged = true;
		}
		flags[y, x] = !erase;
	}

	/**
		trueの割合でScratchalbleの完了とする場合は、fillRatioThresholdにてしきい値を指定します。
		
		任意の座標が全てtrueのものを完了とする場合はsamplingPointListを指定します。全てtrueならばscratchAbleの完了とみなす
		指定する座標は(1, 1) ~ (resolutions.x, resolutions.y) である必要があります
		任意の座標のtrue率によってにてScratchalbleの完了とする場合は、fillRatioThresholdにてしきい値を指定します。
	 */
	public static ScratchableContent AddComponentTo(
		ZennoVik.Component.Base component,
		OnScratchComplete onScratchComplete,
		DetectionMode detectionMode,
		float fillRatioThreshold,
		Vector2? resolutions,
		int? distance,
		int? blur,
		bool? erase,
		float? delay) {

		// Fill-ratio rule: completion comes once the share of scratched cells reaches
		// fillRatioThreshold.
		var instance = ScratchableContent.AddComponentTo(component, onScratchComplete, detectionMode, resolutions, distance, blur, erase, delay);
		instance.completion = new CompletionByFillRatio(instance, fillRatioThreshold);
		
		return instance;
	}

	public static ScratchableContent AddComponentTo(
		ZennoVik.Component.Base component,
		OnScratchComplete onScratchComplete,
		DetectionMode detectionMode,
		List<Vector2> samplingPointList,
		Vector2? resolutions,
		int? distance,
		int? blur,
		bool? erase,
		float? delay) {
		// Sampling-point rule: completion comes once every listed cell is scratched.
		var instance = ScratchableContent.AddComponentTo(component, onScratchComplete, detectionMode, resolutions, distance, blur, erase, delay);
		instance.completion = new CompletionBySamplingPoint(instance, samplingPointList);
		
		return instance;
	}

	public static ScratchableContent AddComponentTo(
		ZennoVik.Component.Base component,
		OnScratchComplete onScratchComplete,
		DetectionMode detectionMode,
		List<Vector2> samplingPointList,
		float fillRatioThreshold,
		Vector2? resolutions,
		int? distance,
		int? blur,
		bool? erase,
		float? delay) {
		var instance = ScratchableContent.AddComponentTo(component, onScratchComplete, detectionMode, resolutions, distance, blur, erase, delay);
		// Combined rule: completion comes once the share of scratched listed cells reaches
		// fillRatioThreshold.
		instance.completion = new CompletionBySamplingPointWithFillRatio(instance, samplingPointList, fillRatioThreshold);
		
		return instance;
	}


	public static ScratchableContent AddComponentTo(
		ZennoVik.Component.Base component,
		OnScratchComplete onScratchComplete,
		DetectionMode detectionMode,
		Vector2? resolutions,
		int? distance,
		int? blur,
		bool? erase,
		float? delay) {

		// Validates before adding anything: a Texture component with a shader must be present, and
		// each resolutions axis must be above 0 and at most 128. A failure throws
		// ZennoVikException and leaves the GameObject unchanged.
		if (!component.gameObject.HasComponent<ZennoVik.Component.Texture>()) {
			throw new ZennoVikException("GameObject does not contain `ZennoVik.Component.Texture`.");
		}
		if (null == component.gameObject.GetComponent<ZennoVik.Component.Texture>().shader) {
			throw new ZennoVikException("GameObject does not contain Scratchable shader.");
		}
		if (resolutions.HasValue) {
			if (resolutions.Value.x <= 0 || resolutions.Value.x > 128 || resolutions.Value.y <= 0 || resolutions.Value.y > 128) {
				throw new ZennoVikException("Please specify gt 0 or lte 128, value to `resolutions`.");
			}
		}

		var scratchable = component.gameObject.AddComponent<ScratchableContent>();
		scratchable.component = component;
		scratchable.detectionMode = detectionMode;
		// Null arguments keep the field defaults: a 16 by 16 grid, distance 10, blur 10, no erase
		// and no delay.
		if (resolutions.HasValue) {
			scratchable.resolutions = resolutions.Value;
		}
		if (distance.HasValue) {
			scratchable.distance = distance.Value;
		}
		if (blur.HasValue) {
			scratchable.blur = blur.Value;
		}
		if (erase.HasValue) {
			scratchable.erase = erase.Value;
		}
		if (delay.HasValue) {
			scratchable.delay = delay.Value;
		}
		if (onScratchComplete != null) {
			scratchable.onScratchComplete = onScratchComplete;
		}

		return scratchable;
	}

	/// <summary>
	/// 全体に対しての trueの割合でScratchalbleの完了とする<br />
	/// fillRatioThreshold にしきい値を指定します。<br />
	/// Exceed in particular fill ratio to ScratchalbleStatus#COMPLETED.
	/// </summary>
	/// <remarks>
	/// Specify the ratio of completion if to be able to complete.
	/// </remarks>
	public class CompletionByFillRatio : Completion {
		public CompletionByFillRatio(ScratchableContent parent, float fillRatioThreshold) : base(parent) {
			this.fillRatioThreshold = fillRatioThreshold;
		}

		public override bool HasComplete(bool[,] flags) {

			// For example, a 16 by 16 grid has 256 cells, so a threshold of 0.5 needs 128
			// scratched cells.
			int total = (int)parent.resolutions.x * (int)parent.resolutions.y;
			int count = 0;
			for (int y=0; y<parent.resolutions.y; y++) {
				for (int x=0; x<parent.resolutions.x; x++) {
					if (flags[y, x] != parent.erase) {
						count++;
					}
				}
			}

			return fillRatioThreshold <= (float)count / (float)total;
		}
	}
	/// <summary>
	/// 指定した座標の全てが trueであった場合に削除(またはその逆)とする
	/// 座標の範囲は (1, 1) ~ resolution.width/height である。<br />
	/// Exceed when all the coordinates(x, y) that specified Scratchalbleed to ScratchalbleStatus#COMPLETED.
	/// </summary>
	/// <remarks>
	/// If to be able to complete, all coordinate values are required
	/// </remarks>
	public class CompletionBySamplingPoint : Completion {
		public CompletionBySamplingPoint(ScratchableContent parent, List<Vector2> samplingPointList) : base(parent) {
			this.samplingPointList = samplingPointList;
		}

		public override bool HasComplete(bool[,] flags) {
			// Points are 1-based (column, row), so (1, 1) checks flags[0, 0]. Out-of-range points
			// are logged and skipped, and an empty list counts as complete.
			foreach (Vector2 sampling in samplingPointList) {
				if (sampling.x <= 0 || sampling.y <= 0 || sampling.x > parent.resolutions.x || sampling.y > parent.resolutions.y) {
					UnityEngine.Debug.LogWarning("SamplingPoint は ({0}, {1}) 以上 ({2}, {3}) 以下の値を指定してください。".Sprintf(1, 1, parent.resolutions.x, parent.resolutions.y));
					continue;
				}
				int x = (int)sampling.x;
				int y = (int)sampling.y;

				if (flags[y-1, x-1] == parent.erase) {
					return false;
				}
			}
			return true;
		}
	}
	/// <summary>
	/// 指定した座標の trueの割合でScratchalbleの完了とする<br />
	/// 座標の範囲は (1, 1) ~ resolution.width/height である<br />
	/// Exceed in particular SamplingPoint like CompletionBySamplingPoint.
	/// </summary>
	public class CompletionBySamplingPointWithFillRatio : CompletionBySamplingPoint {
		public CompletionBySamplingPointWithFillRatio(ScratchableContent parent, List<Vector2> samplingPointList, float fillRatioThreshold) : base(parent, samplingPointList) {
			this.fillRatioThreshold = fillRatioThreshold;
		}

		public override bool HasComplete(bool[,] flags) {
			// An empty list never completes, unlike in the base class.
			if (samplingPointList.Count == 0) {
				return false;
			}
			int count = 0;
			foreach (Vector2 sampling in samplingPointList) {
				if (sampling.x <= 0 || sampling.y <= 0 || sampling.x > parent.resolutions.x || sampling.y > parent.resolutions.y) {
					UnityEngine.Debug.LogWarning("SamplingPoint は ({0}, {1}) 以上 ({2}, {3}) 以下の値を指定してください。".Sprintf(1, 1, parent.resolutions.x, parent.resolutions.y));
					continue;
				}
				int x = (int)sampling.x;
				int y = (int)sampling.y;
				
				if (flags[y-1, x-1] != parent.erase) {
					count++;
				}
			}
			// Skipped out-of-range points still count in the divisor. For example, 4 points with 3
			// scratched reach a 0.75 threshold.
			return fillRatioThreshold <= (float)count / (float)samplingPointList.Count;
		}

	}
	

	
	/// <summary>
	/// Base for the completion rules. It holds the owning ScratchableContent for its resolutions
	/// and erase setting, plus both parameters; each subclass reads only the ones it needs.
	/// </summary>
	public abstract class Completion {
		protected ScratchableContent parent;

		protected Completion(ScratchableContent parent) {
			this.parent = parent;
		}
		
		public float fillRatioThreshold {
			get {
				return _fillRatioThreshold;
			}
			set {
				if (_fillRatioThreshold != value) {
					_fillRatioThreshold = value;
				}
			}
		}
		private float _fillRatioThreshold;

		public List<Vector2> samplingPointList {
			get {
				return _samplingPointList;
			}
			set {
				if (_samplingPointList != value) {
					_samplingPointList = value;
				}
			}
		}
		private List<Vector2> _samplingPointList;

		/// <summary>
		/// Receives the [y, x] flags grid and decides whether scratching is finished.
		/// </summary>
		public abstract bool HasComplete(bool[,] flags);
	}
}
}
