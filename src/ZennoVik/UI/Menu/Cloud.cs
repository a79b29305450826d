/*
 * Drifting background cloud. generateType, and index for BeforeRender, must be set before the
 * prepare delegate runs; the delegate then places the cloud and picks a random size and speed.
 * Perform raises its draw depth by a speed-based amount, then starts a ping-pong scale pulse and a
 * leftward move that destroys the cloud at the end. ShufflePositionList reorders the shared start
 * positions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using global::ZennoVik.Tween;

namespace ZennoVik.UI.Menu
{
    public class Cloud : global::ZennoVik.Component.Sprite, IBase
    {
        const float MOVE_DURATION = 50f;

        /// <summary>
        /// These lists are static and shared by all clouds; BeforeRender reads entry index from
        /// each, so index must be 0 to 3, and the default of -1 would throw.
        /// </summary>
        static List<float> _initialPositionXList = new List<float>{ -700f, -300f, 250f, 800f};
        static List<float> _initialPositionYList = new List<float>{ 100f, 250f, 450f, 650f};

        int _index = -1;
        public int index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index != value)
                {
                    _index = value;
                }
            }
        }

        public enum GenerateType
        {
            None,
            BeforeRender,
            AfterRender
        }

        GenerateType _generateType;
        public GenerateType generateType
        {
            get
            {
                return _generateType;
            }
            set
            {
                if (_generateType != value)
                {
                    _generateType = value;
                }
            }
        }

        public Cloud() : base()
        {

        }

        float _speed = 1f;
        float _originalScaleRatio = 1f;

        override public void Prepare()
        {
            base.Prepare();

            prepareDelegate += delegate()
            {
                // With GenerateType.None the delegate returns false and the cloud keeps the
                // default speed 1 and scale ratio 1.
                if (generateType == GenerateType.None)
                {
                    return false;
                }

                switch (generateType)
                {
                    case GenerateType.BeforeRender:
                        this.position = new Vector2(_initialPositionXList[index], _initialPositionYList[index]);
                        break;

                    case GenerateType.AfterRender:
                        // AfterRender starts the cloud at x 1500, with y drawn between 100 and
                        // 650, the same span as the fixed y list.
                        this.position = new Vector2(1500f, UnityEngine.Random.Range(100f, 650f));
                        break;
                }

                // The ratio, between 0.5 and 1.5, is kept so Pump can scale relative to it.
                _originalScaleRatio = UnityEngine.Random.Range(0.5f, 1.5f);
                this.scale = Vector3.one * _originalScaleRatio;

                // Speed, between 0.75 and 1.25, multiplies the move duration, so a higher value
                // makes a slower cloud.
                _speed = UnityEngine.Random.Range(0.75f, 1.25f);
                return true;
            };
        }

        override public IEnumerator Perform()
        {
            yield return StartCoroutine(base.Perform());

            // Adds the last digit of speed times 100, 0 to 9; for example, speed 1.25 gives 125
            // and adds 5, spreading overlapping clouds across depths.
            this.sprite.depth += (int)(_speed * 100) % 10;

            Pump();
            Move();
        }

        void Pump()
        {
            // Grows to 1.2 times its own size over 2 s and back, repeating, so a 0.5 cloud pulses
            // up to 0.6.
            ScaleTo(_originalScaleRatio * 1.2f, _originalScaleRatio * 1.2f, 2f, EaseType.easeInOutSine, LoopType.pingPong);
        }

        void Move()
        {

            sequence.InitOrLoad("Move")
                    .Add(delegate()
            {
                // Moves 3000 units left over 50 × speed seconds, 37.5 to 62.5 s; the wait uses the
                // same duration, so the cloud is destroyed as the move ends.
                MoveByX(-3000, MOVE_DURATION * _speed, EaseType.linear);
            }).Wait(MOVE_DURATION * _speed).Add(delegate()
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }).Run();
        }

        /// <summary>
        /// X and Y lists are shuffled separately, so the pairing of x with y changes as well as the
        /// order, for every cloud placed afterwards.
        /// </summary>
        public static void ShufflePositionList()
        {
            _initialPositionXList.Shuffle();
            _initialPositionYList.Shuffle();
        }
    }
}
