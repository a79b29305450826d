/*
 * Pager dot sprite whose on/off state is held only in the _on or _off suffix of its image name; On
 * and Off rewrite that suffix with a regex, and Toggle flips it.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

namespace ZennoVik.UI.Pager
{
	public class Pointer : ZennoVik.Component.Sprite
	{
		/// インデックス
		public int index = 0;
		
		/// ON
		public void On()
		{
			// Only a trailing _on or _off is replaced, so "dot_off" becomes "dot_on"; a name with
			// neither suffix stays unchanged.
			this.imageName = Regex.Replace(this.imageName, "_(off|on)$", "_on");
		}

		/// OFF
		public void Off()
		{
			this.imageName = Regex.Replace(this.imageName, "_(off|on)$", "_off");
		}
		
		/// ON/OFF交互
		public void Toggle()
		{
			if (Regex.IsMatch(this.imageName, "_off$")) {
				this.On();
			} else if (Regex.IsMatch(this.imageName, "_on$")) {
				this.Off();
			}
		}
	}
}
