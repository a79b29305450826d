/*
 * Counts finished downloads for the progress bar. InitializeCount sets both total and remaining.
 * Each Proceed decrements remaining and passes both counts to ProgressMask to widen the visible
 * fill. hasFinished is true once remaining is zero or below. progressMask exists only after
 * Perform has instantiated it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_Download {
	public class Progress : ZennoVik.Component.Panel, IBase {
		public int countTotal = 0;
		public int countRemain = 0;
		public ProgressMask progressMask;
		public bool hasFinished {
			get {
				return countRemain <= 0;
			}
			private set {}
		}

		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());
			
			this.Instantiate<ProgressBackground>();
			progressMask = this.Instantiate<ProgressMask>();
		}

		public void InitializeCount(int count) {
			countTotal = count;
			countRemain = count;
		}

		public void Proceed() {
			countRemain--;
			progressMask.Proceed(countRemain, countTotal);
		}
	}
}
