/*
 * Places a panel by order and runs CABase actions on it. Setup puts z at order times -2 and sets
 * depth to order. ExecAction starts a coroutine per action that calls ProcInit once, ProcDo each
 * frame until it returns false, then ProcEnd. It then removes the action from the list that
 * AbortAllActions walks.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;
using System.Collections.Generic;	// C#3.0

namespace Controller.Pavilion08 {
	/// <summary>
	/// パネル情報をまとめたクラスです。<br/> 
	/// 色んなところから呼べるようにPav08Wardrobeは使いません。<br/>
	/// </summary>
	public class Pav08Panel : Panel, IBase {
		
		readonly float ORDER_RATE = -2.0f;
		
	    public float PosX {
	        get { return this.transform.localPosition.x; }
	    }
	
	    public float PosY {
	        get { return this.transform.localPosition.y; }
	    }
		
		// アクションのリスト
		List<CABase> _execActionList = new List<CABase>();
	
	    public void Setup(float x, float y, int order) {
	        // Example: order 3 gives z -6.0 and depth 3.
	        SetPos(x, y, order * ORDER_RATE);
	        this.depth = order;
			this.transform.localScale = Vector3.one;
	    }
	
	    public void SetPos(float x, float y) {
	        // The two-argument form sets z to 0, dropping the order-based z from Setup.
	        // Pav08Sprite's version keeps the current z instead.
	        SetPos(x, y, 0.0f);
	    }
	
	    public void SetPos(float x, float y, float z) {
	        this.position = new Vector3(x, y, z);
	        this.transform.localPosition = this.position;
	    }
		
		public void ExecAction(CABase action) {
			_execActionList.Add(action);
			StartCoroutine("_ExecAction", action);
		}		
		
		private IEnumerator _ExecAction(object arg) {
			CABase action = arg as CABase;
			
			if (action != null) {
				while (true) {
					
					if (!action.IsStarted) {
						action.ProcInit(this.gameObject);
					}
					
					if (!action.ProcDo(this.gameObject)) {
						action.ProcEnd(this.gameObject);
						break;
					}
					
					yield return 0;
				}
				
				_execActionList.Remove(action);				
			}
		}
		
		public void AbortAllActions() {
			foreach (CABase action in _execActionList) {
				action.Abort(this.gameObject);
			}
		}
	}
}
