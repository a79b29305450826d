/*
 * Static helpers that each animate one property of a component's GameObject by adding a new tween
 * component to it, setting its target, duration, easing and looping, and starting it. Every method
 * follows the same order: AddComponent, assign the fields, then Run, so the tween starts with its
 * settings in place. Each call sets destroyOnComplete to true. The class holds no state, so calls
 * do not depend on each other.
 */
using UnityEngine;

using ZennoVik.Component;
using ZennoVik.Tween;

namespace ZennoVik.Utility {

	/// <summary>
	/// Stateless holder for the static helpers; no instance is needed.
	/// </summary>
	public class Tween {

		/// <summary>
		/// Sets an absolute alpha target, with the same body as the FadeIn and FadeOut overloads
		/// that take an explicit target; only the default targets differ.
		/// </summary>
		public static void AlphaTo(Component.Base component, float alpha, float duration, EaseType easeType, LoopType loopType) {
			Alpha tween = component.gameObject.AddComponent<Alpha>();
			tween.to			 = alpha;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			// Run comes after every assignment so the tween does not start with default settings.
			tween.Run();
		}

		public static void FadeIn(Component.Base component, float duration, EaseType easeType, LoopType loopType) {
			// Defaults the alpha target to 1f, the top of the usual 0 to 1 alpha range.
			FadeIn(component, 1f, duration, easeType, loopType);
		}

		public static void FadeIn(Component.Base component, float to, float duration, EaseType easeType, LoopType loopType) {
			Alpha tween = component.gameObject.AddComponent<Alpha>();
			tween.to			 = to;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void FadeOut(Component.Base component, float duration, EaseType easeType, LoopType loopType) {
			// Defaults the alpha target to 0f, the opposite end from FadeIn.
			FadeOut(component, 0f, duration, easeType, loopType);
		}

		public static void FadeOut(Component.Base component, float to, float duration, EaseType easeType, LoopType loopType) {
			Alpha tween = component.gameObject.AddComponent<Alpha>();
			tween.to			 = to;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		/// <summary>
		/// Targets Vector3.one, which is scale (1, 1, 1) on all three axes, including z.
		/// </summary>
		public static void Expand(Component.Base component, float duration, EaseType easeType, LoopType loopType) {
			Scale tween = component.gameObject.AddComponent<Scale>();
			tween.to			 = Vector3.one;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		/// <summary>
		/// Targets Vector3.zero, so z goes to 0 as well, unlike Scale and ScaleTo.
		/// </summary>
		public static void Shrink(Component.Base component, float duration, EaseType easeType, LoopType loopType) {
			Scale tween = component.gameObject.AddComponent<Scale>();
			tween.to			 = Vector3.zero;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		/// <summary>
		/// Applies the ratio to x and y only and pins z at 1f. For example, ratio 2 gives (2, 2,
		/// 1), and ratio 0 gives (0, 0, 1).
		/// </summary>
		public static void Scale(Component.Base component, float ratio, float duration, EaseType easeType, LoopType loopType) {
			Scale tween = component.gameObject.AddComponent<Scale>();
			tween.to			 = new Vector3(1f * ratio, 1f * ratio, 1f);
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void MoveToX(Component.Base component, float x, float duration, EaseType easeType, LoopType loopType) {
			PositionX tween = component.gameObject.AddComponent<PositionX>();
			tween.to = x;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void MoveToY(Component.Base component, float y, float duration, EaseType easeType, LoopType loopType) {
			PositionY tween = component.gameObject.AddComponent<PositionY>();
			tween.to = y;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		/// <summary>
		/// The z target is the local z read at call time. For example, with local z of 5, MoveTo(c,
		/// 10, 20, ...) targets (10, 20, 5). A z change made after the call is not picked up.
		/// </summary>
		public static void MoveTo(Component.Base component, float x, float y, float duration, EaseType easeType, LoopType loopType) {
			Position tween = component.gameObject.AddComponent<Position>();
			tween.to = new Vector3(x, y, component.transform.localPosition.z);
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void ScaleToX(Component.Base component, float x, float duration, EaseType easeType, LoopType loopType) {
			ScaleX tween = component.gameObject.AddComponent<ScaleX>();
			tween.to = x;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void ScaleToY(Component.Base component, float y, float duration, EaseType easeType, LoopType loopType) {
			ScaleY tween = component.gameObject.AddComponent<ScaleY>();
			tween.to = y;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		/// <summary>
		/// Keeps the current local z scale, read when the method is called; x and y are absolute
		/// targets. The loopType and easeType assignments are in the reverse order from the other
		/// methods, which makes no difference.
		/// </summary>
		public static void ScaleTo(Component.Base component, float x, float y, float duration, EaseType easeType, LoopType loopType) {
			Scale tween = component.gameObject.AddComponent<Scale>();
			tween.to = new Vector3(x, y, component.transform.localScale.z);
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.loopType		 = loopType;
			tween.easeType		 = easeType;
			tween.Run();
		}

		/// <summary>
		/// Sets all three angles at once. RotateToX, RotateToY and RotateToZ each tween a single
		/// axis through their own component types.
		/// </summary>
		public static void RotateTo(Component.Base component, Vector3 angle, float duration, EaseType easeType, LoopType loopType) {
			Rotation tween = component.gameObject.AddComponent<Rotation>();
			tween.to			 = angle;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void RotateToX(Component.Base component, float angle, float duration, EaseType easeType, LoopType loopType) {
			RotationX tween = component.gameObject.AddComponent<RotationX>();
			tween.to			 = angle;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void RotateToY(Component.Base component, float angle, float duration, EaseType easeType, LoopType loopType) {
			RotationY tween = component.gameObject.AddComponent<RotationY>();
			tween.to			 = angle;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void RotateToZ(Component.Base component, float angle, float duration, EaseType easeType, LoopType loopType) {
			RotationZ tween = component.gameObject.AddComponent<RotationZ>();
			tween.to			 = angle;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		/// <summary>
		/// Dispatches on which component the object carries, checking Widget first. An object with
		/// both a Widget and a Panel gets the Widget overload. If it has neither, nothing is added
		/// and no tween runs.
		/// </summary>
		public static void DepthTo(Component.Base component, int to, float duration, EaseType easeType, LoopType loopType) {
			if ( null != component.gameObject.GetComponent<Widget>() ) {
				// The argument's static type is Widget, so this call binds to the Widget overload
				// rather than back to this method.
				DepthTo(component.gameObject.GetComponent<Widget>(), to, duration, easeType, loopType);
			} else if ( null != component.gameObject.GetComponent<Panel>() ) {
				DepthTo(component.gameObject.GetComponent<Panel>(), to, duration, easeType, loopType);
			}
		}

		/// <summary>
		/// The Widget and Panel overloads have identical bodies; both add the Depth tween to the
		/// component's own GameObject.
		/// </summary>
		public static void DepthTo(Widget component, int to, float duration, EaseType easeType, LoopType loopType) {
			Depth tween = component.gameObject.AddComponent<Depth>();
			// The integer target is assigned straight to the Depth tween's target.
			tween.to				 = to;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}

		public static void DepthTo(Panel component, int to, float duration, EaseType easeType, LoopType loopType) {
			Depth tween = component.gameObject.AddComponent<Depth>();
			tween.to				 = to;
			tween.duration		 = duration;
			tween.destroyOnComplete = true;
			tween.easeType		 = easeType;
			tween.loopType		 = loopType;
			tween.Run();
		}
	}
}
