/*
 * Holds the child-timer screen state: whether it is shown to lock play or to set the allowed time,
 * plus the chosen play duration, which defaults to 30 minutes. Message and Title read mode while
 * they prepare to pick their text.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildTimer
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		public		enum		Mode
		{
								Lock		= 1,
								Setting		= 2,
		}
		/// <summary>
		/// Mode has no zero member, so until it is set the field holds 0. Neither Message nor Title
		/// then matches a case, and their text stays unchanged.
		/// </summary>
		private		Mode		_mode;
		public		Mode		mode
		{
			get
			{
				return _mode;
			}

			set
			{
				if (_mode != value)
				{
					_mode = value;
				}
			}
		}

		public		enum		Duration
		{
								Infinity		= 1,
								Minute15		= 2,
								Minute30		= 3,
								Minute60		= 4,
		}
		private		Duration	_duration		= Duration.Minute30;
		public		Duration	duration
		{
			get
			{
				return _duration;
			}

			set
			{
				if (_duration != value)
				{
					_duration = value;
				}
			}
		}

		// MARK - Initialization

		public override void Prepare()
		{
			prepareDelegate	+= () => true;

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());
		}
	}
}
