/*
 * Builds a row or column of page pointers for a Pager and switches which one is lit as the page
 * changes. AddComponentTo attaches the behaviour, stores pager, component and setting, and creates
 * one Pointer child per page. It then registers itself on the pager, whose finished transitions
 * call SwitchPointer with the new index. Pointer placement and the starting images are fixed at
 * creation from the setting and the pager's current index.
 */
using UnityEngine;
using System.Collections.Generic;

using ZennoVik.Component;
using ZennoVik.UI.Pager;

namespace ZennoVik.Behaviour
{
	public class PageControl : Behaviour.Base
	{
		public Pager pager;
		/// <summary>
		/// Number of pointers built; set once in AddComponentTo and also used to centre the row.
		/// </summary>
		public int pageCount;
		public Setting setting;
		private List<Pointer> pointerList = new List<Pointer> ();
		private int _currentPage;
		
		public int currentPage {
			get {
				return this._currentPage;
			}
			
			set {
				if(this._currentPage != value) {
					this._currentPage = value;
				}
			}
		}
		
		/// <summary>
		/// Layout and rendering values copied onto each pointer as it is created, so changing them
		/// afterwards does not alter pointers that already exist.
		/// </summary>
		public class Setting {
			public Pager.Axis axis;
			public string atlasName = "Pager";
			public string imageNamePrefix = "pointer_";
			/// <summary>
			/// Spacing between neighbouring pointer centres, in the component's local units.
			/// </summary>
			public float pointerDistance = 100;
			public ZennoVik.Component.LayerType pointerLayerType;
			public ZennoVik.Component.SortingLayerType pointerSortingLayerType = ZennoVik.Component.SortingLayerType.Default;
			public int pointerSortingOrder;
			public int pointerDepth;
		}
		
		#region Public Method
		
		public static PageControl AddComponentTo(ZennoVik.Component.Base component, Pager pager) {
			return PageControl.AddComponentTo(component, pager, -1);
		}

		public static PageControl AddComponentTo(ZennoVik.Component.Base component, Pager pager, int pageCount) {
			return PageControl.AddComponentTo(component, pager, pageCount, new PageControl.Setting());
		}
		
		public static PageControl AddComponentTo(ZennoVik.Component.Base component, Pager pager, int pageCount, PageControl.Setting setting) {
			PageControl pageControl = component.gameObject.AddComponent<PageControl>();
			pageControl.pager = pager;
			pageControl.component = component;
			pageControl.setting = setting;
			// -1 means one pointer per page already added to the pager, so pages must be added
			// before this call; an empty pager gives no pointers.
			if(pageCount == -1) {
				pageControl.pageCount = pager.pageList.Count;
			} else {
				pageControl.pageCount = pageCount;
			}
			
			// Runs only after pager, component and setting are assigned, because CreatePointer
			// reads all three.
			pageControl.InitializePointers();
			
			// Linked last, so the pager's transitions can only call SwitchPointer once the pointer
			// list is filled.
			pageControl.pager.pageControl = pageControl;
			return pageControl;
		}
		
		/// <summary>
		/// Turns every pointer off, then the one at index on; index comes from the pager's
		/// currentIndex and must be below pageCount.
		/// </summary>
		public void SwitchPointer(int index) {
			foreach(Pointer pointer in this.pointerList) {
				pointer.Off();
			}

			this.pointerList[index].On();
		}
		
		#endregion
		
		#region Private Method

		private void InitializePointers() {
			for(int _i=0; _i<this.pageCount; _i++) {
				this.pointerList.Add(this.CreatePointer(_i));
			}
		}

		private Pointer CreatePointer(int index) {
			// Each pointer is a child of the component with an identity local transform, so its
			// position is relative to the component.
			GameObject gameObject = new GameObject("Pointer");
			gameObject.transform.parent = this.component.gameObject.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			Pointer pointer = gameObject.AddComponent<Pointer>();
            pointer.index = index;
			pointer.position = this.CalculatePointerPosition(index);				
			pointer.depth = this.setting.pointerDepth;	
			pointer.layerType = this.setting.pointerLayerType;
			pointer.sortingLayerType = this.setting.pointerSortingLayerType;
			pointer.sortingOrder = this.setting.pointerSortingOrder;	
			pointer.atlasName = this.setting.atlasName;
			
			// The image name is the prefix followed by on for the pager's current page and off for
			// the rest, e.g. pointer_on.
			pointer.imageName = "{0}{1}".Sprintf(
				new object[] { 
			        this.setting.imageNamePrefix,
			        (index == this.pager.currentIndex ? "on" : "off")
				}
			);
			
			return pointer;
		}

		/// <summary>
		/// Spaces pointers evenly along the axis, centred on zero: with distance 100 and 3 pages
		/// totalSpace is 200, giving -100, 0 and 100. Axis Both matches no case, so every pointer
		/// stays at zero.
		/// </summary>
		private Vector3 CalculatePointerPosition(int index) {
			float totalSpace = this.setting.pointerDistance * (this.pageCount - 1);
			Vector3 position = Vector3.zero;
			switch(this.setting.axis) {
				case Pager.Axis.Horizontal:
					position.x = (index * this.setting.pointerDistance) - (totalSpace / 2);
					break;
				case Pager.Axis.Vertical:
					position.y = (index * this.setting.pointerDistance) - (totalSpace / 2);
					break;
			}
			
			return position;
		}
		
		#endregion
	}
}
