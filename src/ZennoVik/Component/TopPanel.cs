/*
 * Panel that, during Prepare, marks its NGUI panel's widgets static for Fixed and non-static for
 * Fluid.
 */
using UnityEngine;

namespace ZennoVik.Component {
	public class TopPanel : Panel, IInstantiatableInAnchor {
		public enum Type {Fixed, Fluid};
		public Type type;

		public override void Prepare () {
			prepareDelegate += () => {
				panel.widgetsAreStatic = (type == Type.Fixed);
				return true;
			};
			base.Prepare ();
		}
	}
}
