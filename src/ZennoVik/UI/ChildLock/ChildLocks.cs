/*
 * Child lock screen parts: a background texture, a close button and three colored star buttons.
 * Each uses the base Prepare and Perform, then adds its own setup. Close logs an event, runs the
 * container's onHide callback if set and hides the container. A star tap compares its color with
 * the container's starColor and changes the container's correctCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik.Component;
using ZennoVik.Behaviour;

namespace ZennoVik.UI.ChildLock {

	#region Background

	public class Background : ZennoVik.Component.Texture, IBase {
		public override void Prepare () {
			prepareDelegate += () => {
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());
		}

	}

	#endregion

	#region Button -

	public class ButtonClose : ZennoVik.Component.Sprite, IBase {
		public override void Prepare () {
			prepareDelegate += () => {
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());
			// Doubles the collider after the base has sized it, enlarging the tap area.
			boxColliderSize *= 2f;
		}

		public void DidSingleTap (TapGesture gesture) {
			FlurryManager.logEvent("ChildLock:Close");
			if (this.Container ().onHide != null) {
				this.Container().onHide();
			}

			this.Root().HideContainer<Container>();
		}
	}

	#endregion

	#region Button - Star

	public class ButtonStar : ZennoVik.Component.Sprite, IBase {
		public Container.StarColor starColor;

		public ButtonStar() : base() {}

		// Inspectorの0 ~ 2と対応
		public int index = -1;
		List<Vector3> positionList = new List<Vector3> {
			new Vector3 (-270f, -169f, -30f),
			new Vector3 (0f, -169f, -30f),
			new Vector3 (270f, -169f, -30f)
		};

		public override void Prepare () {
			prepareDelegate += () => {
				// Stars without a color or index report false and are not positioned.
				if (starColor == Container.StarColor.None) { return false; }
				if (index == -1) { return false; }

				position = positionList[index];
				// The lower-cased color name fills the {0} slot of the off-state image name.
				imageName = "button_star_{0}_off".Sprintf(starColor.ToString().ToLower());
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());
			Behaviour.Button.AddComponentTo (this, Behaviour.Button.EffectType.ChangeImage);
			boxColliderSize = new Vector3 (270, 270, 1);
		}

		public void DidTap (TapGesture gesture) {
			// 正しい色のボタンを押したら、正カウント、間違った色のボタンをおしたら正カウントリセット
			if (this.starColor == this.Container ().starColor) {
				this.Container ().correctCount++;
			} else {
				this.Container ().correctCount = 0;
			}
		}
	}

	#endregion
}
