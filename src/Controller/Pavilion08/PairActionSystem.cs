/*
 * Defines small composable actions that drive a GameObject through one protocol: ProcInit starts
 * the action, ProcDo is polled until it returns false, and ProcEnd closes it. Reset lets an action
 * run again, and Abort stops it. The alpha, fade, move, rotate and scale actions add a tween
 * component that destroys itself and set IsFinished from its completion callback. The timer
 * actions compare Time.time with a start time. CASequence and CARepeat hold other actions and
 * drive them with the same calls, so actions can be chained or looped. CAPlace, CAInvoke and
 * CASound do their work at start and then finish at once or after a wait.
 */
using UnityEngine;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Tween;

namespace Controller.Pavilion08
{
    /** 随意に切り替える可能性がある動作 */
    /** アルファを変更する動作 */
    public class CAAlpha : CABase
    {
        /// <summary>
        /// Target alpha, tween length and easing, copied into a new Alpha tween each time ProcInit
        /// runs.
        /// </summary>
        float _duration;
        EaseType _easeType;
        float _alpha;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="alpha">きまる透明度</param>
        /// <param name="duration">Tweenの長さ</param>
        public CAAlpha(float alpha, float duration){
            _duration = duration;
            _easeType = EaseType.linear;
            _alpha = alpha;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="alpha">きまる透明度</param>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="easeType">Tweenの形式</param>
        public CAAlpha(float alpha, float duration, EaseType easeType){
            _duration = duration;
            _easeType = easeType;
            _alpha = alpha;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            // Only to is set here, unlike CAFadeIn, which also forces from. destroyOnComplete
            // removes the component when the tween ends, and OnEndTween sets IsFinished so the
            // next ProcDo returns false.
            Alpha tween = gameObject.AddComponent<Alpha>();
            tween.to = _alpha;
            tween.duration = _duration;
            tween.destroyOnComplete = true;
            tween.easeType = _easeType;
            tween.onCompleteCallback = OnEndTween;
            tween.Run();
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            // Stays true while the tween runs; either the completion callback or Abort ends it.
            return !IsFinished && !IsAborted;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            // Abort removes the Alpha tween and sets IsAborted; IsFinished is left as it is.
            gameObject.RemoveComponent<Alpha>();
            IsAborted = true;
        }

        // Callback
        void OnEndTween()
        {
            IsFinished = true;
        }
    }

    /// <summary>
    /// Base of every action. It holds the three flags that the composites read and supplies
    /// flag-only or empty defaults. A subclass that does not override ProcDo ends on its first
    /// poll, because the default returns false.
    /// </summary>
    public abstract class CABase
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public CABase(){
            IsStarted = false;
            IsAborted = false;
        }

        /// <summary>
        /// 開始したか
        /// </summary>
        public bool IsStarted     { get; protected set; }
        /// <summary>
        /// 終了したか
        /// </summary>
        public bool IsFinished    { get; protected set; }
        /// <summary>
        /// 中止されたか
        /// </summary>
        public bool IsAborted     { get; protected set; }
        /// <summary>
        /// リセット
        /// </summary>
        /// <param name="gameObject"></param>
        public virtual void Reset(GameObject gameObject) {
            // Clearing IsStarted makes a composite call ProcInit again on its next pass, which is
            // how CARepeat reruns its child. IsAborted is not cleared, so an aborted action stays
            // aborted after Reset.
            IsStarted = false;
            IsFinished = false;
        }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="gameObject"></param>
        public virtual void ProcInit(GameObject gameObject){
            // Every override calls this first, so IsStarted is set before the subclass starts its
            // own work.
            IsStarted = true;
            IsFinished = false;
        }
        /// <summary>
        /// 毎回の処理
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns>動作進行中か</returns>
        public virtual bool ProcDo(GameObject gameObject) {
            // Default: the action reports that it is done on the first poll.
            return false;
        }
        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="gameObject"></param>
        public virtual void ProcEnd(GameObject gameObject){
        }
        /// <summary>
        /// 処理中止
        /// </summary>
        /// <param name="gameObject"></param>
        public virtual void Abort(GameObject gameObject) {
            // Flag only; subclasses that own a tween or a child also remove or abort it.
            IsAborted = true;
        }
    }

    /// <summary>
    /// キャラクタが生きてる時間（経過時間）
    /// </summary>
    public class CADelayTime : CABase {
        /// <summary>
        /// Duration to wait, and the Time.time value recorded when the action started.
        /// </summary>
        float _duration;
        float _timeStarted;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="duration">生きてる時間（経過時間）</param>
        public CADelayTime(float duration) {
            _duration = duration;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            // Time.time is scaled game time, so the wait follows Time.timeScale.
            _timeStarted = Time.time;
        }

        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            float lifeTime = Time.time - _timeStarted;
            // The test is strict. With duration 2 and a start at 10.0, a poll at exactly 12.0
            // still returns true. Even with duration 0, a poll in the same frame as ProcInit sees
            // lifeTime 0 and returns true once.
            if (_duration < lifeTime){
                IsFinished = true;
                return false;
            }
            return true;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            // Abort sets IsFinished rather than IsAborted, and zeroing _duration makes the next
            // poll with any elapsed time return false.
            _duration = 0f;
            IsFinished = true;
        }
    }

    /// <summary>
    /// ゲームオブジェクトの破滅
    /// </summary>
    public class CADestroy : CABase {
        float _duration;
        float _timeStarted;

        /// <summary>
        /// Default Init
        /// </summary>
        public CADestroy() {
            // Default lifetime of 1 before the object is destroyed.
            _duration = 1f;
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="duration">生きてる時間（経過時間）</param>
        public CADestroy(float duration) {
            _duration = duration;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            _timeStarted = Time.time;
        }

        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            float lifeTime = Time.time - _timeStarted;
            if (_duration < lifeTime){
                IsFinished = true;
                // DestroyImmediate removes the object inside this call rather than at the end of
                // the frame. A composite then still calls ProcEnd with this reference before it
                // moves on.
                GameObject.DestroyImmediate(gameObject);
                return false;
            }
            return true;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            // As in CADelayTime, abort is reported through IsFinished and a zero duration, so the
            // object is destroyed on the next poll that sees elapsed time.
            _duration = 0f;
            IsFinished = true;
        }
    }

    /// <summary>
    /// 出現アニメーション
    /// </summary>
    public class CAFadeIn : CABase
    {
        float _duration;
        EaseType _easeType;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="duration">Tweenの長さ</param>
        public CAFadeIn(float duration){
            _duration = duration;
            _easeType = EaseType.linear;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="easeType">Tweenの形式</param>
        public CAFadeIn(float duration, EaseType easeType){
            _duration = duration;
            _easeType = easeType;
        }
        
        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            Alpha tween = gameObject.AddComponent<Alpha>();
            // Setting from to 0 makes the object jump to fully transparent before it fades to 1,
            // whatever alpha it had.
            tween.from = 0f;
            tween.to = 1.0f;
            tween.duration = _duration;
            tween.destroyOnComplete = true;
            tween.easeType = _easeType;
            tween.onCompleteCallback = OnEndTween;
            tween.Run();
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            return !IsFinished && !IsAborted;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            gameObject.RemoveComponent<Alpha>();
            IsAborted = true;
        }
        // Callback
        void OnEndTween()
        {
            IsFinished = true;
        }
    }

    /// <summary>
    /// 消える動作
    /// </summary>
    public class CAFadeOut : CABase
    {
        float _duration;
        EaseType _easeType;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="duration">Tweenの長さ</param>
        public CAFadeOut(float duration){
            _duration = duration;
            _easeType = EaseType.linear;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="easeType">Tweenの形式</param>
        public CAFadeOut(float duration, EaseType easeType){
            _duration = duration;
            _easeType = easeType;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            Alpha tween = gameObject.AddComponent<Alpha>();
            // Only the target of 0 is set, so the fade starts from the object's current alpha.
            tween.to = 0f;
            tween.duration = _duration;
            tween.destroyOnComplete = true;
            tween.easeType = _easeType;
            tween.onCompleteCallback = OnEndTween;
            tween.Run();
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            return !IsFinished && !IsAborted;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            gameObject.RemoveComponent<Alpha>();
            IsAborted = true;
        }
        // Callback
        void OnEndTween()
        {
            IsFinished = true;
        }
    }

    /// <summary>
    /// 好きなメソッドを実行できる
    /// </summary>
    public class CAInvoke : CABase {
        /// <summary>
        /// The method invoker.
        /// </summary>
        public delegate void MethodInvoker();
        /// <summary>
        /// The method invoker with game object.
        /// </summary>
        public delegate void MethodInvokerWithGameObject(GameObject gameObject);
        /// <summary>
        /// Each constructor sets only one of these two delegates, and ProcInit calls whichever is
        /// non-null.
        /// </summary>
        MethodInvoker             _method;
        MethodInvokerWithGameObject _methodWithGameObject;
        float                       _duration;
        float                       _timeStarted;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="method">実行させたいメソッド</param>
        /// <param name="duration">生きてる時間（経過時間）</param>
        public CAInvoke(MethodInvoker method, float duration){
            _method = method;
            _duration = duration;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="methodWithGameObject">実行させたいメソッド（ゲームオブジェクト付き）</param>
        /// <param name="duration">生きてる時間（経過時間）</param>
        public CAInvoke(MethodInvokerWithGameObject methodWithGameObject, float duration){
            _methodWithGameObject = methodWithGameObject;
            _duration = duration;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            // The delegate runs once, at start and before the timer begins. The action then waits
            // _duration, so with duration 0 the call still takes at least one poll to finish.
            if (_method != null)
            {
                _method();
            }
            if (_methodWithGameObject != null)
            {
                _methodWithGameObject(gameObject);
            }
            _timeStarted = Time.time;
        }

        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            float lifeTime = Time.time - _timeStarted;
            if (_duration < lifeTime){
                IsFinished = true;
                return false;
            }
            return true;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            // Zeroing _duration makes ProcDo finish on its next poll with elapsed time, because
            // ProcDo checks only the timer.
            _duration = 0f;
            IsAborted = true;
        }
    }

    /// <summary>
    /// 長方形を移動させる
    /// </summary>
    public class CAMoveTo : CABase {
        float _duration;
        EaseType _easeType;

        float _x;
        float _y;
        /// <summary>
        /// Holds the Position tween added by the latest ProcInit.
        /// </summary>
        Position _t;

        /// <summary>
        /// 決まるX Y座標に移動させる
        /// </summary>
        /// <param name="x">決まるX座標</param>
        /// <param name="y">決まるY座標</param>
        /// <param name="duration">Tweenの長さ</param>
        public CAMoveTo(float x, float y, float duration) {
            _duration = duration;
            _easeType = EaseType.linear;
            _x = x;
            _y = y;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="x">決まるX座標</param>
        /// <param name="y">決まるY座標</param>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="easeType">Tweenの形式</param>
        public CAMoveTo(float x, float y, float duration, EaseType easeType) {
            _duration = duration;
            _easeType = easeType;
            _x = x;
            _y = y;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            _t = gameObject.AddComponent<Position>();
            // z is copied from localPosition, so only x and y change, and the target is given in
            // the same local space.
            _t.to = new Vector3(_x, _y, gameObject.transform.localPosition.z);
            _t.duration = _duration;
            _t.destroyOnComplete = true;
            _t.easeType = _easeType;
            _t.onCompleteCallback = OnEndTween;
            _t.Run();
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            return !IsFinished && !IsAborted;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            // Removes the Position tween and marks the action aborted; IsFinished is left as it
            // is.
            gameObject.RemoveComponent<Position>();
            IsAborted = true;
        }
        // Callback
        void OnEndTween()
        {
            IsFinished = true;
        }
    }

    /// <summary>
    /// X Y座標を即に決まられる
    /// </summary>
    public class CAPlace : CABase {
        float _x;
        float _y;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="x">置ける X座標</param>
        /// <param name="y">置ける Y座標</param>
        public CAPlace(float x, float y) {
            _x = x;
            _y = y;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            // Instant placement keeps z and finishes inside ProcInit, so ProcDo always returns
            // false. It goes through the component, so that a following move starts from here.
            gameObject.GetComponent<ZennoVik.Component.Base>().SetLocalPosition(new Vector3(_x, _y, gameObject.transform.localPosition.z));
            IsFinished = true;
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            return false;
        }
    }

    /// <summary>
    /// 何回も同じ動作を再生できる
    /// </summary>
    public class CARepeat : CABase {
        /// <summary>
        /// A single child instance runs again and again; between runs it is Reset so that IsStarted
        /// is false once more.
        /// </summary>
        CABase _repeatAction;
        // 0 以下なら無限にリピートする
        int    _numRepeat;
        /// <summary>
        /// Number of completed child runs since ProcInit or Reset.
        /// </summary>
        int    _curRepeat;

        public CARepeat(CABase repeatAction, int numRepeat) {
            _repeatAction = repeatAction;
            _numRepeat = numRepeat;
        }
        
        // リセット
        public override void Reset(GameObject gameObject) {
            base.Reset(gameObject);
            _curRepeat = 0;
        }
        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            _curRepeat = 0;
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            if (IsAborted){
                return false;
            }

            // The child is started lazily here, so the first run begins on the first poll rather
            // than in this action's ProcInit.
            if (!_repeatAction.IsStarted){
                _repeatAction.ProcInit(gameObject);
            }

            if (!_repeatAction.ProcDo(gameObject)){
                _repeatAction.ProcEnd(gameObject);
                // With _numRepeat 3, the third time the child ends _curRepeat becomes 3, and 3 <=
                // 3 finishes the repeat.
                ++_curRepeat;
                // 規定回数に達していたら繰り返しを終了
                if (0 < _numRepeat && _numRepeat <= _curRepeat){
                    IsFinished = true;
                }
                // The child is reset even after the last run, so it is ready to start again if
                // this repeat is itself rerun.
                _repeatAction.Reset(gameObject);
            }
            // Returns false on the same poll in which the final run completes.
            return !IsFinished;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            // The abort goes to the child first, so its tween or timer stops along with the
            // repeat.
            _repeatAction.Abort(gameObject);
            IsAborted = true;
        }
    }

    /// <summary>
    /// 長方形を回転させられる
    /// </summary>
    public class CARotate : CABase {
        float _duration;
        EaseType _easeType;

        float _deg;
        Position _t;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="deg">Rotation Z軸　度</param>
        /// <param name="duration">Tweenの長さ</param>
        public CARotate(float deg, float duration) {
            _duration = duration;
            _easeType = EaseType.linear;
            _deg = deg;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="deg">Rotation Z軸　度</param>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="easeType">Tweenの形式</param>
        public CARotate(float deg, float duration, EaseType easeType) {
            _duration = duration;
            _easeType = easeType;
            _deg = deg;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            // Adds a RotationZ tween toward _deg on the z axis; only the target is set, so it
            // starts from the current angle.
            var t = gameObject.AddComponent<RotationZ>();
            t.to = _deg;
            t.duration = _duration;
            t.destroyOnComplete = true;
            t.easeType = _easeType;
            t.onCompleteCallback = OnEndTween;
            t.Run();
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            return !IsFinished && !IsAborted;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            gameObject.RemoveComponent<RotationZ>();
            IsAborted = true;
        }
        // Callback
        void OnEndTween()
        {
            IsFinished = true;
        }
    }

    /// <summary>
    /// ゲームオブジェクトの大きさを変えられる
    /// </summary>
    public class CAScale : CABase {
        float _x;
        float _y;

        float _duration;
        EaseType _easeType;

        bool _isFinished;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="x">決まるXの大きさ</param>
        /// <param name="y">決まるYの大きさ</param>
        /// <param name="duration">Tweenの長さ</param>
        public CAScale(float x, float y, float duration){
            _x = x;
            _y = y;
            _duration = duration;
            _easeType = EaseType.linear;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="rateX">決まるXの比率</param>
        /// <param name="rateY">決まるYの比率</param>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="vecOrigScale">初期のスケール</param>
        public CAScale(float rateX, float rateY, float duration, Vector3 vecOrigScale){
            // The ratio constructors turn rates into absolute targets at construction. Rates 2 and
            // 0.5 with an original scale of (100, 100, 1) give a target of 200 by 50.
            _x = vecOrigScale.x * rateX;
            _y = vecOrigScale.y * rateY;
            _duration = duration;
            _easeType = EaseType.linear;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="x">決まるXの大きさ</param>
        /// <param name="y">決まるYの大きさ</param>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="easeType">Tweenの形式</param>
        public CAScale(float x, float y, float duration, EaseType easeType){
            _x = x;
            _y = y;
            _duration = duration;
            _easeType = easeType;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="rateX">決まるXの比率</param>
        /// <param name="rateY">決まるYの比率</param>
        /// <param name="duration">Tweenの長さ</param>
        /// <param name="easeType">Tweenの形式</param>
        /// <param name="vecOrigScale">初期のスケール</param>
        public CAScale(float rateX, float rateY, float duration, EaseType easeType, Vector3 vecOrigScale){
            _x = vecOrigScale.x * rateX;
            _y = vecOrigScale.y * rateY;
            _duration = duration;
            _easeType = easeType;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            Scale tween = gameObject.AddComponent<Scale>();
            // from is read from localScale at start and z is kept, so only x and y are tweened.
            tween.from = gameObject.transform.localScale;
            tween.to = new Vector3(_x, _y, gameObject.transform.localScale.z);
            tween.duration = _duration;
            tween.easeType = _easeType;
            tween.destroyOnComplete = true;
            tween.onCompleteCallback = OnEndTween;
            tween.Run();
        }
        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            return !IsFinished && !IsAborted;
        }
        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            gameObject.RemoveComponent<Scale>();
            IsAborted = true;
        }
        // Callback
        void OnEndTween()
        {
            IsFinished = true;
        }
    }

    /// <summary>
    /// 何回もアクションが実行できる SEQUENCE
    /// </summary>
    public class CASequence : CABase {
        /// <summary>
        /// Children in run order; Add appends, and nothing removes them.
        /// </summary>
        List<CABase> _actionList = new List<CABase>();
        /// <summary>
        /// Index of the child currently running; it reaches Count once every child has ended.
        /// </summary>
        int _indexCur;

        public CASequence() {
        }
        public CASequence(CABase action1, CABase action2) {
            Add(action1);
            Add(action2);
        }
        public CASequence(CABase action1, CABase action2, CABase action3) {
            Add(action1);
            Add(action2);
            Add(action3);
        }

        public void Add(CABase action) {
            _actionList.Add(action);
        }

        // リセット
        public override void Reset(GameObject gameObject) {
            base.Reset(gameObject);
            // Every child is reset along with the index, so a rerun replays the whole list from
            // the first child.
            foreach (var action in _actionList){
                action.Reset(gameObject);
            }
            _indexCur = 0;
        }

        public override void ProcInit(GameObject gameObject)
        {
            // No child is started here; the first ProcDo starts the current one.
            base.ProcInit(gameObject);
        }

        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            if (IsAborted){
                return false;
            }
            // An empty sequence returns false at once and never sets IsFinished.
            if (_actionList.Count == 0){
                return false;
            }
            // This is where the sequence reports completion. With two children, the poll in which
            // the second ends sets _indexCur to 2 and IsFinished but still returns true. The next
            // poll reaches this check and returns false.
            if (_actionList.Count <= _indexCur){
                return false;
            }

            if (!_actionList[_indexCur].IsStarted){
                _actionList[_indexCur].ProcInit(gameObject);
            }
            if (!_actionList[_indexCur].ProcDo(gameObject)){
                _actionList[_indexCur].ProcEnd(gameObject);
                ++_indexCur;
                if (_actionList.Count <= _indexCur){
                    IsFinished = true;
                } else if (!_actionList[_indexCur].IsStarted){
                    _actionList[_indexCur].ProcInit(gameObject);
                }
            }
            return true;
        }

        // 動作中止
        public override void Abort(GameObject gameObject)
        {
            // Every child is aborted, including ones that have finished or never started.
            foreach (var action in _actionList){
                action.Abort(gameObject);
            }
            IsAborted = true;
        }
    }

    /// <summary>
    /// 音を発することができる
    /// </summary>
    public class CASound : CABase {
        /// <summary>
        /// タイプ
        /// </summary>
        public enum TypeEnum
        {
            #region 音の種類

            /// <summary>
            /// SE
            /// </summary>
            SE,

            /// <summary>
            /// OneShotSE
            /// </summary>
            OneShotSE,

            /// <summary>
            /// Voice
            /// </summary>
            Voice,

            /// <summary>
            /// OneShotVoice
            /// </summary>
            OneShotVoice,
            #endregion
        }

        TypeEnum _type;
        string   _audioClipName;
        /// <summary>
        /// When false, the action ends on its first poll while the sound keeps playing.
        /// </summary>
        bool     _wait;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="type">Sound種類</param>
        /// <param name="audioClipName">再生させたいAudioClipのパス</param>
        /// <param name="wait">再生が終わるまでWaitするかどうか</param>
        public CASound(TypeEnum type, string audioClipName, bool wait) {
            _type = type;
            _audioClipName = audioClipName;
            _wait = wait;
        }

        // 動作初期化
        public override void ProcInit(GameObject gameObject)
        {
            base.ProcInit(gameObject);
            // Playback starts in ProcInit; any enum value not listed here would play nothing.
            switch (_type){
            case TypeEnum.SE:
                Pav08Sound.PlaySE(_audioClipName);
                break;
            case TypeEnum.OneShotSE:
                Pav08Sound.PlayOneShotSE(_audioClipName);
                break;
            case TypeEnum.Voice:
                Pav08Sound.PlayVoice(_audioClipName);
                break;
            case TypeEnum.OneShotVoice:
                Pav08Sound.PlayOneShotVoice(_audioClipName);
                break;
            }
        }

        // 毎回の動作
        public override bool ProcDo(GameObject gameObject)
        {
            // 待たないで
            if (!_wait){
                IsFinished = true;
                return false;
            }
            // OneShot は待つときは CASoundではなく、ゲームオブジェクトの方で待つ
            if (_type == TypeEnum.OneShotSE || _type == TypeEnum.OneShotVoice){
                IsFinished = true;
                return false;
            }
            // そうでなければ該当が再生終わるまで待つ
            if (_type == TypeEnum.SE){
                // IsPlayingSE takes no clip name, so the wait ends when that check reports no SE
                // playing, whichever clip it was.
                if (!Pav08Sound.IsPlayingSE()){
                    IsFinished = true;
                    return false;
                }
            } else if (_type == TypeEnum.Voice){
                if (!Pav08Sound.IsPlayingVoice()){
                    IsFinished = true;
                    return false;
                }
            }
            return true;
        }
    }
}
