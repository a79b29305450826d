/*
 * Reveals or hides an image progressively by clipping it through a panel of its own.
 * AddComponentTo stores the direction, fill mode and optional clip size. Start wraps the image in
 * a new sibling object with a Panel, waits until that Panel's UIPanel exists, moves the image's
 * widget onto it with soft clipping, and sets up the clip once the image is loaded. Progress, with
 * a count or a duration, then feeds a fraction from 0 to 1 into ApplyClipRegion, which slides the
 * wrapping panel's clip region along the chosen direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ZennoVik.Component;
using ZennoVik.Tween;

namespace ZennoVik.Behaviour
{
	public class ProgressBar : Behaviour.Base
	{
		/// <summary>
		/// The clip region slides along x for the first two values and along y for the other two.
		/// </summary>
		public enum ProgressVector {
			LeftToRight = 1,
			RightToLeft,
			BottomToTop,
			TopToBottom
		}
		
		private Image _componentImage;

		private Panel panel;
		/// <summary>
		/// Zero means the image widget's own width and height are used as the clip size.
		/// </summary>
		private Vector2 clippingSize = Vector2.zero;
		/// <summary>
		/// Holds the x, y offset and the z, w size; z and w are set once in InitializeClip, and x
		/// or y change with progress.
		/// </summary>
		private Vector4 clipRegion = Vector4.zero;
		private ProgressVector progressVector;
		/// <summary>
		/// True fills from empty to full as progress goes from 0 to 1; false empties from full.
		/// </summary>
		private bool increase;
		
		#region Property
		
		public Image componentImage {
			get {
				return this._componentImage;
			}
			
			set {
				if(this._componentImage != value) {
					this._componentImage = value;
				}
			}
		}
		
		#endregion
		
		#region Public Method
		
		public static ProgressBar AddComponentTo(Component.Base component, ProgressBar.ProgressVector progressVector) {
			return ProgressBar.AddComponentTo(component, progressVector, true, Vector2.zero);
		}

		public static ProgressBar AddComponentTo(Component.Base component, ProgressBar.ProgressVector progressVector, bool increase) {
			return ProgressBar.AddComponentTo(component, progressVector, increase, Vector2.zero);
		}
		
		public static ProgressBar AddComponentTo(Component.Base component, ProgressBar.ProgressVector progressVector, bool increase, Vector2 clippingSize) {
			ProgressBar progressBar = component.gameObject.AddComponent<ProgressBar>();
			progressBar.component = component;
			progressBar.componentImage = component as Image;
			progressBar.progressVector = progressVector;
			progressBar.clippingSize = clippingSize;
			progressBar.increase = increase;
			return progressBar;
		}
		
		public IEnumerator Start() {
			// Named after the image without any (Clone) suffix plus Outer, e.g. Bar(Clone) becomes
			// BarOuter, and placed under the image's old parent so the image can be nested inside
			// it.
			GameObject outer = new GameObject(this.component.gameObject.name.Replace("(Clone)", string.Empty) + "Outer");
			outer.transform.parent = this.component.gameObject.transform.parent.gameObject.transform;
			this.panel = outer.AddComponentOnce<Panel>();
			this.panel.position = Vector3.zero;
			this.panel.rotation = Vector3.zero;
			this.panel.scale = Vector3.one;
			this.panel.depth = this.componentImage.depth + 1;
			this.component.targetAnchor = null;
			this.component.gameObject.transform.parent = outer.transform;
			// Transform values are written back after the reparent, so their setters run with
			// outer as the parent.
			this.component.position = this.component.position;
			this.component.rotation = this.component.rotation;
			this.component.scale = this.component.scale;
			// Waits one frame at a time until the Panel has created its UIPanel, which the
			// clipping calls below need.
			while(!outer.HasComponent<Panel>() || null == outer.GetComponent<Panel>().panel) {
				yield return 0;
			}
			this.panel.panel.clipping = UIDrawCall.Clipping.SoftClip;
			this.panel.panel.clipSoftness = Vector2.zero;
			// The widget is taken off the panel it was registered with and added to the new one,
			// so the new clipping applies to it.
			this.componentImage.GetComponent<UIWidget>().panel.RemoveWidget(this.componentImage.GetComponent<UIWidget>());
			this.panel.panel.AddWidget(this.componentImage.GetComponent<UIWidget>());
			// Placeholder region centred at 10000, 10000 with zero size, kept until InitializeClip
			// sets the real one.
			this.panel.panel.baseClipRegion = new Vector4(10000, 10000, 0, 0);
			this.panel.panel.SetDirty();
			// InitializeClip needs the widget's loaded size, so it waits for onCompleteLoadImage
			// if the image has not loaded yet.
			if(this.componentImage.hasLoadImage) {
				this.InitializeClip();
			} else {
				this.componentImage.onCompleteLoadImage = InitializeClip;
			}
			yield break;
		}
		
		/// <summary>
		/// Float ratio, e.g. 3 of 4 gives 0.75; until InitializeClip has run, the region size is
		/// zero, so the offset stays 0.
		/// </summary>
		public void Progress(int current, int total) {
			ApplyClipRegion((float)current / (float)total);
		}
		
		/// <summary>
		/// iTween tweens a value linearly from 0 to 1 over duration on this object, calling
		/// OnProgressUpdate with each value and the empty OnProgressComplete at the end.
		/// </summary>
		public void Progress(float duration) {
			Hashtable hashTable = new Hashtable();
			hashTable.Add("time", duration);
			hashTable.Add("easetype", iTween.EaseType.linear);
			hashTable.Add("looptype", iTween.LoopType.none);
			hashTable.Add("onupdate", "OnProgressUpdate");
			hashTable.Add("oncomplete", "OnProgressComplete");
			hashTable.Add("from", 0.0f);
			hashTable.Add("to", 1.0f);
			iTween.ValueTo(this.gameObject, hashTable);
		}
		
		#endregion
		
		#region Private Method
		
		private void OnProgressUpdate(float v) {
			this.ApplyClipRegion(v);
		}
		
		private void ApplyClipRegion(float v) {
			// For increase with LeftToRight and width 200, v 0.25 gives calc 0.75 and x -150, and
			// v 1 gives x 0. Without increase, v 0.5 gives calc -0.5 and x 100.
			float calc = this.increase ? (1 - v) : -v;
			switch(this.progressVector) {
				case ProgressBar.ProgressVector.LeftToRight:
					this.clipRegion.x = (-1) * calc * this.clipRegion.z;
					break;
				case ProgressBar.ProgressVector.RightToLeft:
					this.clipRegion.x = (1) * calc * this.clipRegion.z;
					break;
				case ProgressBar.ProgressVector.BottomToTop:
					this.clipRegion.y = (-1) * calc * this.clipRegion.w;
					break;
				case ProgressBar.ProgressVector.TopToBottom:
					this.clipRegion.y = (1) * calc * this.clipRegion.w;
					break;
			}
			// Written to the UIPanel on the parent, which is the Outer panel once Start has
			// reparented the image.
			this.transform.parent.gameObject.GetComponent<UIPanel>().baseClipRegion = this.clipRegion;
		}
		
		private void OnProgressComplete() {
		}
		
		private void InitializeClip() {
			UIPanel panel = this.transform.parent.gameObject.GetComponent<UIPanel>();
			this.clipRegion = Vector4.zero;
			if(Vector2.zero == this.clippingSize) {
				clipRegion.z = this.componentImage.GetComponent<UIWidget>().width;
				clipRegion.w = this.componentImage.GetComponent<UIWidget>().height;
			} else {
				clipRegion.z = this.clippingSize.x;
				clipRegion.w = this.clippingSize.y;
			}
			// The starting offset matches ApplyClipRegion at 0: with increase, LeftToRight and
			// width 200, x starts at -200, one full width aside. Without increase the region
			// starts at 0.
			if(this.increase) {
				switch(this.progressVector) {
					case ProgressBar.ProgressVector.LeftToRight:
						this.clipRegion.x = (-1) * this.clipRegion.z;
						break;
					case ProgressBar.ProgressVector.RightToLeft:
						this.clipRegion.x = (1) * this.clipRegion.z;
						break;
					case ProgressBar.ProgressVector.BottomToTop:
						this.clipRegion.y = (-1) * this.clipRegion.w;
						break;
					case ProgressBar.ProgressVector.TopToBottom:
						this.clipRegion.y = (1) * this.clipRegion.w;
						break;
				}
			}
			// The clip offset follows the image's position, so the region is measured around the
			// image.
			panel.clipOffset = new Vector2(this.component.position.x, this.component.position.y);
			panel.baseClipRegion = this.clipRegion;
		}
		
		#endregion
	}
}
