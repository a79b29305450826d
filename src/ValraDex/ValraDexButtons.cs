using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using ValraDex;

namespace ValraDex {
	public class ValraDexButtons : MonoBehaviour {
		public Button parentButton;
		public Button appstoreButton;

		// Use this for initialization
		public void Awake () {
			// The parent button opens the Alvitro show screen and the store button opens the market.
			// Both do nothing outside Android and iOS.
			parentButton.onClick.AddListener (delegate() {
				Alvitro.Show();
			});
			appstoreButton.onClick.AddListener (delegate() {
				Alvitro.ShowMarket ();
			});
		}
	}
}
