/*
 * Runs a child-lock gate shown as a container. Preparation fails unless an onUnlock callback was
 * assigned; otherwise it picks a random target star colour from a shared list. Perform then adds
 * the background and content children. When correctCount reaches the threshold, DidUnlock logs the
 * event and runs a sequence that waits, calls onUnlock and hides the container. Escape hides the
 * container without unlocking.
 */
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildLock
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		/// <summary>
		/// Number of correct answers at which the correctCount setter unlocks.
		/// </summary>
		private	const	int			CORRECT_COUNT_THRESHOLD	= 3;

		public delegate void OnShowDelegate				();
		public delegate void OnUnlockDelegate			();
		public delegate void OnHideDelegate				();

		public				OnShowDelegate				onShow;
		public				OnUnlockDelegate			onUnlock;
		public				OnHideDelegate				onHide;

		private				int							_correctCount;
		public				int							correctCount
		{
			get
			{
				return _correctCount;
			}

			set
			{
				_correctCount	= value;

				// The test is >=, so any later set to 3 or more calls DidUnlock again.
				if (CORRECT_COUNT_THRESHOLD <= _correctCount)
				{
					DidUnlock();
				}
			}
		}

		public		enum		StarColor
		{
								None		= 0,
								Pink		= 1,
								Blue		= 2,
								Yellow		= 3,
		}
		public				StarColor					starColor;
		/// <summary>
		/// Static, so it is shared by every instance. DeterminateStarColor reorders and samples it,
		/// and Content creates one star button per entry in its current order.
		/// </summary>
		public	static		List<StarColor>				starColorList	= new List<StarColor>
																		  {
																				StarColor.Pink,
																				StarColor.Blue,
																				StarColor.Yellow,
																		  };

		public override void Prepare()
		{
			this.Root().keyEventManager.RegisterKeyUpEvent(this, UnityEngine.KeyCode.Escape, () =>
			{
				this.Root().HideContainer<Container>();
				return true;
			});

			prepareDelegate	+= () =>
							   {
									// With no unlock callback there is nothing to run on success,
									// so preparation reports failure.
									if (onUnlock == null)
									{
										return false;
									}

									DeterminateStarColor();

									return true;
							   };

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());

			this.Instantiate<Background>();
			this.Instantiate<Content>();
		}

		public void DidUnlock()
		{
			FlurryManager.logEvent("ChildLock:Correct");

			// The 0.5 s wait comes before onUnlock, and the container hides itself only after the
			// callback returns.
			sequence.InitOrLoad("Unlock")
					.Wait(0.5f)
					.Add(() => onUnlock())
					.Add(() => this.Root().HideContainer<Container>())
					.Run();
		}

		private void DeterminateStarColor()
		{
			starColorList.Shuffle();
			starColor = starColorList.GetRandom();
		}
	}
}
