/*
 * Agreement container with no preparation or performance of its own, plus extensions that find the
 * Root and agreement container by scene path.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;
using ZennoVik.Behaviour;

namespace ZennoVik.UI.Agreement {
	public class Container : ZennoVik.Component.Container, IBase {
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

	public interface IBase {
	}

	public static class IBaseExtensions {
		/// <summary>
		/// Each call searches the scene by name, so results are not cached.
		/// </summary>
		public static ZennoVik.Component.Root Root (this IBase self) {
			return GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>();
		}

		public static Container Container (this IBase self) {
			return GameObject.Find("Root/Camera/ContainerAgreement").GetComponent<Container>();
		}
	}
}
