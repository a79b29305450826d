using UnityEngine;
using System.Collections;

namespace ZennoVik.Behaviour {

	/// <summary>
	/// Moves a component along a tilted ellipse by tweening an angle and working out the position
	/// each frame.
	/// </summary>
	public class Ellipse : Base {

		public struct AngleMap {

			public ZennoVik.Utility.Angle from;
			public ZennoVik.Utility.Angle to;

			public AngleMap(ZennoVik.Utility.Angle from, ZennoVik.Utility.Angle to) {
				this.from = from;
				this.to = to;
			}

			public override bool Equals(object obj) {
				return base.Equals(obj);
			}
			public override int GetHashCode() {
				return base.GetHashCode();
			}
			public bool Equals(AngleMap angleMap) {
				// The angles are compared as boxed objects, so this is true only when both hold
				// the same instances; equal values in different instances compare as different.
				return (object)this.from == (object)angleMap.from && (object)this.to == (object)angleMap.to;
			}
			public static bool operator ==(AngleMap a, AngleMap b) {
				return a.Equals(b);
			}
			public static bool operator !=(AngleMap a, AngleMap b) {
				return !a.Equals(b);
			}

		}
		private AngleMap _angleMap = new AngleMap();

		private Vector2 _center = Vector2.zero;
		private Vector2 _radius = Vector2.zero;
		private ZennoVik.Utility.Angle _tilt;
		private float _duration;
		private ZennoVik.Tween.EaseType _easeType = ZennoVik.Tween.EaseType.linear;
		private ZennoVik.Tween.LoopType _loopType;


		/// <summary>
		/// Gets or sets an angle map.
		/// </summary>
		/// <value>An angle map about a theta.</value>
		public AngleMap angleMap {
			get {
				return _angleMap;
			}
			set {
				if(this._angleMap != value) {
					this._angleMap = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets center.
		/// </summary>
		/// <value>The center.</value>
		public Vector2 center {
			get {
				return this._center;
			}
			set {
				if(this._center != value) {
					this._center = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets radius.
		/// </summary>
		/// <value>The radius.</value>
		public Vector2 radius {
			get {
				return this._radius;
			}
			set {
				if(this._radius != value) {
					this._radius = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets tilt.
		/// </summary>
		/// <value>The tilt.</value>
		public ZennoVik.Utility.Angle tilt {
			get {
				return _tilt;
			}
			set {
				if(this._tilt != value) {
					this._tilt = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets duration.
		/// </summary>
		/// <value>The duration.</value>
		public float duration {
			get {
				return this._duration;
			}
			set {
				if(this._duration != value) {
					this._duration = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets loop type.
		/// </summary>
		/// <value>The type of the loop.</value>
		public ZennoVik.Tween.LoopType loopType {
			get {
				return this._loopType;
			}
			set {
				if(this._loopType != value) {
					this._loopType = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets ease type.
		/// </summary>
		/// <value>The type of the ease.</value>
		public ZennoVik.Tween.EaseType easeType {
			get {
				return this._easeType;
			}
			set {
				if(this._easeType != value) {
					this._easeType = value;
				}
			}
		}


		/// <summary>
		/// Adds it to any component as a ellipse component.
		/// </summary>
		/// <param name="component">A component to add ellipse component.</param>
		/// <returns>The ellipse component itself.</returns>
		public static Ellipse AddComponentTo(ZennoVik.Component.Base component, Vector2 center, Vector2 radius, AngleMap angleMap, ZennoVik.Utility.Angle tilt, float duration, ZennoVik.Tween.EaseType easeType, ZennoVik.Tween.LoopType loopType) {

			Ellipse ellipse = component.gameObject.AddComponent<Ellipse>();

			ellipse.component = component;
			// The component is rotated by the tilt as well, so it stays turned the same way as the
			// ellipse.
			ellipse.component.rotation = new Vector3(0.0F, 0.0F, tilt.ToDegree());

			ellipse.center = center;
			ellipse.radius = radius;
			ellipse.tilt = tilt;
			ellipse.angleMap = angleMap;
			ellipse.duration = duration;
			ellipse.easeType = easeType;
			ellipse.loopType = loopType;

			return ellipse;
		}


		/// <summary>
		/// Creates instances and stores it as un sequence object.
		/// </summary>
		public void Start() {

			// Only stores the sequence; it does not play until Run is called.
			this.component.sequence.Init("EllipseMove").Add(() => {

				Hashtable args = new Hashtable();
				args.Add("time", this.duration);
				args.Add("easetype", (iTween.EaseType)this.easeType);
				args.Add("looptype", (iTween.LoopType)this.loopType);
				args.Add("onupdate", "OnEllipseUpdate");
				// The value tween calls OnEllipseUpdate by name with the angle in radians, so that
				// method's name and float parameter must stay as they are.
				args.Add("oncomplete", "OnEllipseComplete");
				args.Add("from", this.angleMap.from.ToRadian());
				args.Add("to", this.angleMap.to.ToRadian());
				iTween.ValueTo(this.gameObject, args);

			}).WaitForFinishTween();

		}

		/// <summary>
		/// Execute the stored object.
		/// </summary>
		public void Run() {

			// Run can be called before Start has stored the sequence, so in that case it waits
			// until the sequence exists.
			if(this.component.sequence.Exists("EllipseMove")) {
				// start
				this.component.sequence.Load("EllipseMove").Run();
			}
			else {
				// until its STORED for more 1 frame.
				this.component.sequence.Init("InitializeWait").WaitForResult(() => {
					return this.component.sequence.Exists("EllipseMove");
				}).Add(() => {
					// start
					this.component.sequence.Load("EllipseMove").Run();
				}).Run();
			}

		}

		/// <summary>
		/// Cleans the sequence object.
		/// </summary>
		public void OnDestroy() {

			// clean
			if(this.component.sequence.Exists("EllipseMove")) {
				// It is stopped before being removed so the running tween stops moving the
				// component.
				this.component.sequence.Load("EllipseMove").StopImmediately();
				this.component.sequence.Remove("EllipseMove");
			}

		}

		/// <summary>
		/// Callback methods.
		/// It updates a position of the script's attached component.
		/// </summary>
		/// <param name="theta">Theta.</param>
		private void OnEllipseUpdate(float theta) {

			Vector2 vector = Vector2.zero;
			
			float hypotenuseX, hypotenuseY;
			// A point on the untilted ellipse relative to its center, for example theta of 0 gives
			// radius.x.
			hypotenuseX = this.radius.x * Mathf.Cos(theta);
			hypotenuseY = this.radius.y * Mathf.Sin(theta);
			
			// The point is rotated about the center by the tilt.
			vector.x = this.center.x + hypotenuseX * Mathf.Cos(this.tilt.ToRadian()) - hypotenuseY * Mathf.Sin(this.tilt.ToRadian());
			vector.y = this.center.y + hypotenuseX * Mathf.Sin(this.tilt.ToRadian()) + hypotenuseY * Mathf.Cos(this.tilt.ToRadian());
			
			this.component.position = vector;

		}

		/// <summary>
		/// This block is executed after the completion of the animation.
		/// </summary>
		private void OnEllipseComplete() {}

	}

}
