using UnityEngine;
using System.Collections.Generic;	// C#3.0

namespace Controller.Pavilion08 {
	// ActionクラスのWrapper
	public class CASpawn : CABase {
		
		// 並列させるアクションのリスト
		private List<CABase> _actionList = new List<CABase>();
		// 終了処理を済ませたアクションのリスト
		private List<CABase> _endedList = new List<CABase>();
		
	    public CASpawn() : base() {
	    }
		
		// 実行させる子供のActionを追加する
		public void Add(CABase action) {
			_actionList.Add(action);
		}
		
		public override void Reset(GameObject gameObject) {
			base.Reset(gameObject);
			foreach (CABase action in _actionList) {
				action.Reset(gameObject);				
			}			
			_endedList.Clear();
		}
		
		public override void ProcInit(GameObject gameObject) {
			base.ProcInit(gameObject);
		}
		
		public override bool ProcDo(GameObject gameObject) {
			
			// 中止命令を受けてたら中止する
			if (IsAborted) {
				return false;
			}	
			
			// Actionを１つも持っていないなら終了
			if (_actionList.Count == 0) {
				return false;
			}
			
			// Actionを１つずつ実行する
			int finishedActionCount = 0;
			// Children run side by side each frame; a child whose ProcDo has returned false is not
			// stepped again, and its ProcEnd runs once.
			foreach (CABase action in _actionList) {
				
				// 初期化していなければ、初期化メソッドを呼び出す
				if (!action.IsStarted) {
					action.ProcInit(gameObject);
				}
				
				// Actionを実行する（終了処理を済ませたActionは実行しない）
				if (!_endedList.Contains(action) && !action.ProcDo(gameObject)) {
					// Actionが終わったら終了メソッドを呼び出す
					action.ProcEnd(gameObject);
					_endedList.Add(action);
				}
			
				// Only IsFinished is counted, so a child that returns false without setting it
				// keeps the group running.
				if (action.IsFinished) {
					finishedActionCount++;
				}
			}
			
			// すべてのアクションが終了するまでループ
			return finishedActionCount == _actionList.Count ? false : true;
		}
		
		/// <summary>
		/// Aborting marks every child too, so the next ProcDo returns false at once.
		/// </summary>
		public override void Abort(GameObject gameObject) {
			foreach (CABase action in _actionList) {
				action.Abort(gameObject);
			}
			
			IsAborted = true;
		}
	}
}
