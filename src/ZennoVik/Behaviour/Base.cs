using UnityEngine;

namespace ZennoVik.Behaviour {
	/// <summary>
	/// Base script from which other behaviour scripts inherit
	/// </summary>
	public abstract class Base : MonoBehaviour {

		/// <summary>
		/// Holds the <c>ZennoVik.Component.Base</c> object to which the current behaviour script is attached.
		/// </summary>
		private ZennoVik.Component.Base _component;


		/// <summary>
		/// Gets or sets a parent <c>ZennoVik.Component.Base</c> class object to which the current behaviour script is attached.
		/// </summary>
		/// <value>A component itself.</value>
		public ZennoVik.Component.Base component {
			get {
				return _component;
			}
			set {
				// Assigning the same component again is a no-op, so repeated wiring from the
				// AddComponentTo helpers never rewrites the field.
				if(this._component != value) {
					this._component = value;
				}
			}
		}

	}

}
