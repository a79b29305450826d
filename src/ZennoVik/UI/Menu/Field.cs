/*
 * Slides the menu's ground sprite one slot width opposite to each carousel step, and snaps it back
 * to x 0 whenever its step count is even.
 */
using System.Collections;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace ZennoVik.UI.Menu
{
    public class Field : ZennoVik.Component.Sprite, IBase
    {
        // Field移動回数
        private int _moveCounter = 0;

        #region Property
        public int moveCounter
        {
            get
            {
                return _moveCounter;
            }
            set
            {
                if (_moveCounter != value)
                {
                    _moveCounter = value;
                }
                ResetPositionIfNeeded();
            }
        }
        #endregion

        #region Public method
        // Prepare
        public override void Prepare()
        {
            // Field has no data to wait for, so its check always passes.
            prepareDelegate += () => {
                return true;
            };
            base.Prepare();
        }

        // Perform
        public override IEnumerator Perform()
        {
            // Perform親
            yield return StartCoroutine(base.Perform());
        }

        public void Move(Container.MoveDirection moveDirection)
        {
            sequence.InitOrLoad("Move").
                Add(
                    () =>
                    {
                        // 400 units is the slot width Item uses; a Right move gives -400.
                        MoveByX(400.0f * (float)-(int)moveDirection, Container.MOVE_DURATION, EaseType.linear);
                    }
            ).
                Wait(0.5f).
                Add(
                    () =>
                    {
                        moveCounter += (int)moveDirection;
                    }
            ).
                Run();
        }
        #endregion

        #region Private Function
        private void ResetPositionIfNeeded()
        {
            // C# % keeps the sign, so -2 snaps back but -1 does not. Example: two Right moves give
            // 1, then 2, which resets x from -800 after the tween has ended.
            if (_moveCounter % 2 == 0)
            {
                position = new UnityEngine.Vector3(0, position.y, position.z);
            }
        }
        #endregion
    }
}
