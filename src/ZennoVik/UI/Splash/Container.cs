using System.Collections;
using UnityEngine;

namespace ZennoVik.UI.Splash
{
	/// <summary>
	/// Launch splash: a full-screen white background held for a fixed time, then didFinish is
	/// called. The container stays until the next screen hides it.
	/// </summary>
	public class Container : ZennoVik.Component.Container
	{
		/// 表示完了イベント
		public delegate void DidFinishDelegate();
		public DidFinishDelegate didFinish;

		/// 表示時間（秒）
		private const float DISPLAY_DURATION = 2f;

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());

			this.Instantiate<Background>();

			// The wait does not depend on the background, so a slow image cannot hold the launch
			// back.
			yield return new WaitForSeconds(DISPLAY_DURATION);

			if (null != this.didFinish) {
				this.didFinish();
			}
		}
	}

	/// <summary>
	/// Full-screen white background drawn from a texture made here, so it needs no image file.
	/// </summary>
	public class Background : ZennoVik.Component.Texture
	{
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				var white = new Texture2D(1, 1);
				white.SetPixel(0, 0, Color.white);
				white.Apply();
				this.texture2D = white;
				this.isFullScreen = true;
				return true;
			};

			base.Prepare();
		}
	}
}
