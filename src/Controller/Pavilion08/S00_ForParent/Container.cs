/*
 * Builds and animates the parents' information page. Perform runs an "Init" sequence. It
 * instantiates the backgrounds, the text and the anchored title, logo and buttons, waits 0.5 s,
 * then calls Show, which moves the container to y 0 over 0.5 s. Hide moves it to y -1536 and hides
 * the container through Root only after that tween ends. The Escape key and the close button both
 * go through Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_ForParent {
	public class Container: ZennoVik.Component.Container, IBase {
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			//
			this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, delegate() {
				Hide();
				return true;
			});

			//
			prepareDelegate += delegate() {
				return true;
			};
			base.Prepare();
		}
		
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());

			sequence.Init("Init")
				.Add(delegate() {
					this.Instantiate<Background01>();
					this.Instantiate<Background02>();
					this.Instantiate<Text>();
					this.Instantiate<TitleBackground>(ZennoVik.Component.Anchor.Side.TopCenter);
					this.Instantiate<ZennoVikLogo>(ZennoVik.Component.Anchor.Side.TopLeft);
					this.Instantiate<Title>(ZennoVik.Component.Anchor.Side.TopCenter);
					this.Instantiate<ButtonClose>(ZennoVik.Component.Anchor.Side.TopRight);
					this.Instantiate<ButtonAgreement>(ZennoVik.Component.Anchor.Side.BottomRight);
					return;
				})
				.Wait(0.5f)
				.Add(delegate() {
					Show();
					return;
				})
				.Run();
		}
		
		//==================================================
		// Behaviour
		//==================================================
		public void Show() {
			sequence.Init("Show")
				.Add(delegate() {
					MoveToY(0, 0.5f, EaseType.easeOutSine);
					return;
				})
				.Run()
			;
		}
		
		public void Hide() {
			sequence.Init("Hide")
				.Add(delegate() {
					MoveToY(-1536, 0.5f, EaseType.easeInSine);
					return;
				})
				.WaitForFinishTween()
				.Add(delegate() {
					// Runs after WaitForFinishTween, so the slide-out finishes before Root hides
					// the container.
					this.Root().HideContainer<Container>();
					return;
				})
				.Run()
			;
		}
	}
}
