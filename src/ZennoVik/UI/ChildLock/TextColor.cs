using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildLock
{
	/// <summary>
	/// Shows which colour to tap. The image name is built from the enum name, for example Blue
	/// gives "text_blue".
	/// </summary>
	public class TextColor : ZennoVik.Component.Sprite, IBase
	{
		public	Container.StarColor starColor;

		// MARK - Initialization

		public override void Prepare()
		{
			prepareDelegate	+= () =>
							   {
									// None means no colour was set yet, so preparation fails
									// instead of loading a missing image.
									if (starColor == Container.StarColor.None)
									{
										return false;
									}

									imageName	= "text_{0}".Sprintf(starColor.ToString().ToLower());

									return true;
							   };

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());
		}
	}
}
