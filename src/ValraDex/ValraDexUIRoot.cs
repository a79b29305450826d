/*
 * Holds the ValraDexButtons component and switches its GameObject on or off when AlvitroGlobal
 * calls ShowSDKUI.
 */
using UnityEngine;

namespace ValraDex {
	public class ValraDexUIRoot : MonoBehaviour 
	{
		public ValraDexButtons valraDexUI;
		public Sprite sprite1_1;
		public Sprite sprite1_2;
		public Sprite sprite2_1;
		public Sprite sprite2_2;
		public Sprite sprite3_1;
		public Sprite sprite3_2;
		public Sprite sprite4_1;
		public Sprite sprite4_2;

		public void Awake() 
		{
		}
			
		public void ShowSDKUI(bool bShow) {
			// Throws if valraDexUI is not assigned.
			valraDexUI.gameObject.SetActive (bShow);
		}	
	}
}
