using UnityEngine;

namespace ZennoVik.Component {
	/// <summary>
	/// Fits NGUI's UIRoot on the same object to the screen, so the whole 2272 x 1536 layout stays
	/// visible at any aspect. Containers wait for hasChangedScale before they lay out anchors.
	/// </summary>
	public class UIRootScale : MonoBehaviour {
		private const float LAYOUT_WIDTH = 2272f;
		private const float LAYOUT_HEIGHT = 1536f;

		public bool hasChangedScale { get; private set; }

		public void Start () {
			// A screen narrower than the layout gets a taller virtual height so the full width
			// fits: 2048 x 1536 (4:3) gives 2272 * 1536 / 2048 = 1704; wider screens keep 1536.
			UIRoot uiRoot = gameObject.GetComponent<UIRoot>();
			uiRoot.manualHeight = Mathf.RoundToInt(Mathf.Max(LAYOUT_HEIGHT, LAYOUT_WIDTH * Screen.height / Screen.width));
			hasChangedScale = true;
		}
	}
}
