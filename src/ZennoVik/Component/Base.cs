/*
 * Serves as the abstract MonoBehaviour base for scene objects. It holds serialized position,
 * rotation, scale, collider, layer and sorting values and pushes them onto the transform,
 * colliders and renderers. Unity's Start coroutine calls Prepare to register prepare steps, then
 * polls each step frame by frame until it returns true. Only after that does it start Perform,
 * which may attach colliders and a rigidbody. Sorting changes are only flagged by the setters and
 * applied in LateUpdate, through a coroutine that waits for the subclass's renderer or widget.
 * Tween helpers forward to Utility.Tween, and the DidTapInternal-style entry points route input
 * either to this object alone or, when Root's IsPenetrable allows it, to each Base under the touch
 * in hit order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using ZennoVik;
using ZennoVik.Setting;
using ZennoVik.Tween;
using ZennoVik.Utility;

namespace ZennoVik.Component
{
    /// <summary>
    /// Abstract, so it reaches a GameObject only through a subclass. Subclasses extend the
    /// lifecycle by overriding Awake, Start, Prepare, Perform, LateUpdate, OnValidate and
    /// OnDestroy. An override that skips the base call loses that base behavior, such as the
    /// prepared flag or the cleanup in OnDestroy.
    /// </summary>
    public abstract class Base : MonoBehaviour
    {
        /// <summary>
        /// Last parent the position getter saw. It starts null, so the first read on a parented
        /// object takes the reload branch. By then the first-read step has just written _position
        /// into localPosition, so the reload gives back the same value.
        /// </summary>
        private Transform originalParent = null;
        [SerializeField]
        private DimensionMode _dimensionMode = DimensionMode.Automatic;
        [SerializeField]
        private LayerType _layerType;
        [SerializeField]
        private SortingLayerType _sortingLayerType = SortingLayerType.Default;
        [SerializeField]
        private int _sortingOrder;
        [SerializeField]
        public Vector3 _position = Vector3.zero;
        /// <summary>
        /// Set by the first position read, so the serialized value is pushed into the transform
        /// once. Later reads leave the transform alone unless the parent changed.
        /// </summary>
        private bool hasGetPosition = false;
        [SerializeField]
        private Vector3 _rotation = Vector3.zero;
        /// <summary>
        /// First-read flag for rotation, like hasGetPosition. The setter does not set it, so a read
        /// after a set rewrites the transform with the value just set, which changes nothing.
        /// </summary>
        private bool hasGetRotation = false;
        [SerializeField]
        private Vector3 _scale = Vector3.one;
        private bool hasGetScale = false;
        /// <summary>
        /// Optional anchor whose transform localPosition is added when position is written to the
        /// transform. SetWorldPosition, SetLocalPosition and CalculatePositionReverse subtract it.
        /// With null, position and localPosition agree apart from the Rect depth that
        /// CalculatePosition adds.
        /// </summary>
        public Anchor targetAnchor = null;
        /// <summary>
        /// Read once in Perform, after all prepare steps, so setting it later does not add a
        /// collider.
        /// </summary>
        public bool autoAttachBoxColliderOnPerform = false;
        /// <summary>
        /// Read once in Perform, like the collider flag. The rigidbody is added with default
        /// settings.
        /// </summary>
        public bool autoAttachRigidbodyOnPerform = false;
        /// <summary>
        /// Cache of the box collider size. A zero size means not yet known, which lets the getter
        /// copy it from an existing collider.
        /// </summary>
        [SerializeField]
        private Vector3 _boxColliderSize = Vector3.zero;
        /// <summary>
        /// Cache of the box center (BoxCollider2D offset in 2D mode), with the same
        /// zero-means-unknown rule.
        /// </summary>
        [SerializeField]
        private Vector3 _boxColliderCenter = Vector3.zero;
        /// <summary>
        /// Cache of the sphere or circle radius. The getter refreshes it from the collider whenever
        /// the two differ.
        /// </summary>
        [SerializeField]
        private float _sphereColliderRadius = 0f;
        /// <summary>
        /// Trigger flag applied by the parameterless collider adders, and so by Perform's automatic
        /// box collider. Changing it does not touch colliders that already exist.
        /// </summary>
        [SerializeField]
        private bool _colliderIsTrigger = false;
        private bool _initialTweenFinished = false;
        private bool _waitingTweenRun = false;
        /// <summary>
        /// Per-instance prefab cache keyed by the path under Resources/Prefabs. Two instances
        /// loading the same path each hold their own entry.
        /// </summary>
        private Dictionary<string, GameObject> prefabMap = new Dictionary<string, GameObject>();
        /// <summary>
        /// Subclasses can clear these before the first prepare step runs. The transform then keeps
        /// its current values instead of being overwritten from the stored position, scale and
        /// rotation.
        /// </summary>
        protected bool resetPositionOnPrepare = true;
        protected bool resetScaleOnPrepare = true;
        protected bool resetRotationOnPrepare = true;
        /// <summary>
        /// Backing field for the lazily created Sequence. OnDestroy cleans it up only if something
        /// has read sequence.
        /// </summary>
        private Sequence _sequence = null;
        /// <summary>
        /// Set true by the last base prepare step. Nothing in this class sets it back.
        /// </summary>
        private bool _prepared = false;
        private bool _performed = false;
        /// <summary>
        /// Dirty flag that LateUpdate consumes and clears.
        /// </summary>
        private bool _updateSorting = false;
        protected const float DEFAULT_SWELL_SCALE_RATIO = 1.15f;
        /// <summary>
        /// Time.time of the previous tap, starting at 0. The first tap after more than half a
        /// second of play therefore counts as a single tap.
        /// </summary>
        private float lastTapTime = 0f;
        /// <summary>
        /// Taps counted since the last double tap.
        /// </summary>
        private int tapCount = 0;
        /// <summary>
        /// Maximum gap in seconds between taps for a double tap. Being protected, subclasses can
        /// change it.
        /// </summary>
        protected float doubleTapThreshold = 0.5f;

        /// <summary>
        /// Changing the mode affects only later reads and calls. Colliders and rigidbodies already
        /// added by Perform stay as they are.
        /// </summary>
        public DimensionMode dimensionMode
        {
            get
            {
                return _dimensionMode;
            }
            set
            {
                if (_dimensionMode != value)
                {
                    _dimensionMode = value;
                }
            }
        }

        /// <summary>
        /// Unlike sorting, the layer change is applied at once. LateUpdate applies it again the
        /// next time sorting is marked dirty.
        /// </summary>
        public LayerType layerType
        {
            get
            {
                return _layerType;
            }
            set
            {
                if (_layerType != value)
                {
                    _layerType = value;
                    // Setting the layer type also moves the GameObject to the Unity layer with the
                    // same name.
                    gameObject.layer = LayerMask.NameToLayer(value.ToString());
                }
            }
        }

        public SortingLayerType sortingLayerType
        {
            get
            {
                return _sortingLayerType;
            }
            set
            {
                if (_sortingLayerType != value)
                {
                    _sortingLayerType = value;
                    // Sorting changes are applied later, in LateUpdate.
                    updateSorting = true;
                }
            }
        }

        /// <summary>
        /// Thanks to the equality check, assigning the same value again does not mark sorting
        /// dirty.
        /// </summary>
        public int sortingOrder
        {
            get
            {
                return _sortingOrder;
            }
            set
            {
                if (_sortingOrder != value)
                {
                    _sortingOrder = value;
                    updateSorting = true;
                }
            }
        }

        /// <summary>
        /// position is held relative to targetAnchor's local position. The stored value, not the
        /// transform, is what the getter returns.
        /// </summary>
        public Vector3 position
        {
            get
            {
                // On first read the serialized value is pushed into the transform. The anchor
                // offset is not added here.
                if (!hasGetPosition)
                {
                    transform.localPosition = _position;
                    hasGetPosition = true;
                }
                // After a reparent the stored value is reloaded from the transform's
                // localPosition, which includes any anchor offset.
                if (transform.parent != originalParent)
                {
                    // The comparison runs on every read. A parent change made by the parent
                    // setter, by Instantiate or by other code is therefore picked up by the next
                    // read of position, including the reads done by MoveBy and the prepare step.
                    originalParent = transform.parent;
                    _position = transform.localPosition;
                }
                return _position;
            }
            set
            {
                _position = value;
                Vector3 calculatePosition = value;
                if (null != targetAnchor)
                {
                    // Example: value (10,0,0) with an anchor at (5,2,0) puts the transform at
                    // (15,2,0), while position still reads (10,0,0).
                    calculatePosition = new Vector3(calculatePosition.x + targetAnchor.gameObject.transform.localPosition.x, calculatePosition.y + targetAnchor.gameObject.transform.localPosition.y, calculatePosition.z + targetAnchor.gameObject.transform.localPosition.z);
                }
                // The transform gets only the anchor offset. The Rect depth that CalculatePosition
                // puts into a zero z is not applied here.
                transform.localPosition = calculatePosition;
            }
        }

        /// <summary>
        /// Euler angles in degrees, kept as given. Reads never derive them from the transform's
        /// quaternion, so anything that rotates the transform directly leaves this value unchanged.
        /// </summary>
        public Vector3 rotation
        {
            get
            {
                // Only the first read copies the serialized rotation into the transform. After
                // that the stored value is returned without looking at the transform.
                if (!hasGetRotation)
                {
                    transform.localRotation = Quaternion.Euler(_rotation);
                    hasGetRotation = true;
                }
                return _rotation;
            }
            set
            {
                transform.localRotation = Quaternion.Euler(value);
                _rotation = value;
            }
        }

        public Vector3 scale
        {
            get
            {
                // The same first-read rule applies to scale. Tweens that change localScale
                // directly are not reflected in the stored value.
                if (!hasGetScale)
                {
                    transform.localScale = _scale;
                    hasGetScale = true;
                }
                return _scale;
            }
            set
            {
                // Setting scale writes both the transform and the stored value, so the scale reset
                // in the prepare step keeps it.
                transform.localScale = value;
                _scale = value;
            }
        }

        /// <summary>
        /// Returns the Base on the immediate parent only. It returns null when there is no parent
        /// or the parent has no Base.
        /// </summary>
        public Base parent
        {
            get
            {
                if (null == gameObject.transform.parent)
                {
                    return null;
                }
                else
                {
                    return gameObject.transform.parent.gameObject.GetComponent<Base>();
                }
            }
            set
            {
                // value must not be null, because it is dereferenced before the comparison.
                if (gameObject.transform.parent != value.gameObject.transform)
                {
                    // Assigning Transform.parent keeps the world position, so localPosition
                    // changes. The stored position is refreshed on the next position read because
                    // originalParent no longer matches.
                    gameObject.transform.parent = value.gameObject.transform;
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass override replaces both the cache rules and the collider write
        /// below. The 2D branch compares only x and y, and the 3D branch compares all three
        /// components.
        /// </summary>
        public virtual Vector3 boxColliderSize
        {
            get
            {
                if (dimensionMode == DimensionMode.Unity2D)
                {
                    // The stored size is filled from an existing BoxCollider2D only while its x
                    // and y are still zero. Once set, it is not refreshed from the collider.
                    if (Vector2.zero == (Vector2)_boxColliderSize && gameObject.HasComponent<BoxCollider2D>() && (Vector2)_boxColliderSize != gameObject.GetComponent<BoxCollider2D>().size)
                    {
                        _boxColliderSize = gameObject.GetComponent<BoxCollider2D>().size;
                    }
                }
                else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
                {
                    // Example: with a stored size of zero and a BoxCollider of size (2,3,1), the
                    // first read stores and returns (2,3,1). If the collider is later resized to
                    // (4,4,1), reads still return (2,3,1).
                    if (Vector3.zero == _boxColliderSize && gameObject.HasComponent<BoxCollider>() && _boxColliderSize != gameObject.GetComponent<BoxCollider>().size)
                    {
                        _boxColliderSize = gameObject.GetComponent<BoxCollider>().size;
                    }
                }
                return _boxColliderSize;
            }
            set
            {
                if (dimensionMode == DimensionMode.Unity2D)
                {
                    // This checks for any Collider2D but writes to BoxCollider2D, so the object
                    // must have a box collider when this branch runs.
                    if (null != gameObject.GetComponent<Collider2D>())
                    {
                        // The Vector3 value is narrowed to Vector2 for BoxCollider2D.size, which
                        // drops z. _boxColliderSize below keeps all three components.
                        gameObject.GetComponent<BoxCollider2D>().size = value;
                    }
                }
                else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
                {
                    // The 3D branch has the same rule: any Collider passes the check, but a
                    // BoxCollider must exist.
                    if (null != gameObject.GetComponent<Collider>())
                    {
                        gameObject.GetComponent<BoxCollider>().size = value;
                    }
                }
                // The cache is written even when no collider exists. A collider added later is
                // then not read by the getter unless the value set was zero.
                _boxColliderSize = value;
            }
        }

        /// <summary>
        /// Mirrors boxColliderSize. In 2D the center maps to BoxCollider2D.offset and in 3D to
        /// BoxCollider.center, and a zero cache is filled from the collider on read.
        /// </summary>
        public Vector3 boxColliderCenter
        {
            get
            {
                if (dimensionMode == DimensionMode.Unity2D)
                {
                    if (Vector2.zero == (Vector2)_boxColliderCenter && gameObject.HasComponent<BoxCollider2D>() && (Vector2)_boxColliderCenter != gameObject.GetComponent<BoxCollider2D>().offset)
                    {
                        _boxColliderCenter = gameObject.GetComponent<BoxCollider2D>().offset;
                    }
                }
                else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
                {
                    if (Vector3.zero == _boxColliderCenter && gameObject.HasComponent<BoxCollider>() && _boxColliderCenter != gameObject.GetComponent<BoxCollider>().center)
                    {
                        _boxColliderCenter = gameObject.GetComponent<BoxCollider>().center;
                    }
                }
                return _boxColliderCenter;
            }
            set
            {
                if (dimensionMode == DimensionMode.Unity2D)
                {
                    if (null != gameObject.GetComponent<Collider2D>())
                    {
                        // Only x and y reach the 2D offset, while z stays in the cache.
                        gameObject.GetComponent<BoxCollider2D>().offset = value;
                    }
                }
                else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
                {
                    if (null != gameObject.GetComponent<Collider>())
                    {
                        gameObject.GetComponent<BoxCollider>().center = value;
                    }
                }
                _boxColliderCenter = value;
            }
        }

        /// <summary>
        /// Reads use CircleCollider2D in 2D mode and SphereCollider otherwise. With no such
        /// collider, the last cached or set value is returned.
        /// </summary>
        public float sphereColliderRadius
        {
            get
            {
                if (dimensionMode == DimensionMode.Unity2D)
                {
                    // Unlike box size, the radius is always refreshed from the collider when one
                    // exists.
                    if (gameObject.HasComponent<CircleCollider2D>() && _sphereColliderRadius != gameObject.GetComponent<CircleCollider2D>().radius)
                    {
                        _sphereColliderRadius = gameObject.GetComponent<CircleCollider2D>().radius;
                    }
                }
                else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
                {
                    if (gameObject.HasComponent<SphereCollider>() && _sphereColliderRadius != gameObject.GetComponent<SphereCollider>().radius)
                    {
                        _sphereColliderRadius = gameObject.GetComponent<SphereCollider>().radius;
                    }
                }
                return _sphereColliderRadius;
            }
            set
            {
                // Always writes to SphereCollider whatever the dimension mode, so a SphereCollider
                // must be present.
                gameObject.GetComponent<SphereCollider>().radius = value;
                _sphereColliderRadius = value;
            }
        }

        /// <summary>
        /// Only stored here. It takes effect when a collider is added through the parameterless
        /// adders.
        /// </summary>
        public bool colliderIsTrigger
        {
            get
            {
                return _colliderIsTrigger;
            }
            set
            {
                _colliderIsTrigger = value;
            }
        }

        public bool initialTweenFinished
        {
            get
            {
                return _initialTweenFinished;
            }
            set
            {
                _initialTweenFinished = value;
            }
        }

        public bool waitingTweenRun
        {
            get
            {
                return _waitingTweenRun;
            }
            set
            {
                if (_waitingTweenRun != value)
                {
                    _waitingTweenRun = value;
                }
            }
        }

        public bool tweening
        {
            get
            {
                var itweens = gameObject.GetComponents<iTween>();
                // The piece counts as tweening while any iTween component on it is running;
                // finished components left on the object do not count.
                if (null != itweens && 0 < itweens.Length)
                {
                    foreach (var tween in itweens)
                    {
                        if (tween.isRunning)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            private set
            {
            }
        }

        public Sequence sequence
        {
            get
            {
                if (null == _sequence)
                {
                    // Created on first use and cached, so reading this property can add a Sequence
                    // component.
                    _sequence = gameObject.AddComponentOnce<Sequence>();
                }
                return _sequence;
            }
            private set
            {
            }
        }

        public bool prepared
        {
            get
            {
                return _prepared;
            }
            set
            {
                _prepared = value;
            }
        }

        public bool performed
        {
            get
            {
                return _performed;
            }
            set
            {
                _performed = value;
            }
        }

        public bool grounded
        {
            get
            {
                // Uses Physics2D whatever the dimension mode. Reading boxColliderSize below may
                // also fill the size cache.
                Vector2 start = transform.position;
                // Casts from the object down past the bottom of its box collider to find a
                // collider tagged "Ground". The size is divided by the local y scale, and the
                // extra 10 units allow for a small gap. The vector is transformed with
                // MultiplyVector, so translation is ignored.
                Vector2 end = transform.localToWorldMatrix.MultiplyVector(new Vector2(transform.localPosition.x, transform.localPosition.y - boxColliderSize.y / 2 / transform.localScale.y - 10));
                // Example: with identity transforms, local position (0,0), box height 20 and y
                // scale 1, the line runs from (0,0) to (0,-20). LinecastAll checks the default
                // raycast layers, and a hit on this object's own collider counts only if that
                // object is tagged Ground.
                var raycastHits = Physics2D.LinecastAll(start, end);
                foreach (var hit in raycastHits)
                {
                    if (null != hit.transform && "Ground" == hit.transform.gameObject.tag)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Setting it true from outside makes the next LateUpdate re-apply the layer and sorting.
        /// </summary>
        public bool updateSorting
        {
            get
            {
                return _updateSorting;
            }
            set
            {
                if (_updateSorting != value)
                {
                    _updateSorting = value;
                }
            }
        }

        /// <summary>
        /// One delegate type per gesture or finger event. Each takes the event object that was
        /// routed to the receiving piece.
        /// </summary>
        public delegate void DidTapDelegate(TapGesture ge);
        public delegate void DidSingleTapDelegate(TapGesture ge);
        public delegate void DidDoubleTapDelegate(TapGesture ge);
        public delegate void DidDragDelegate(DragGesture ge);
        public delegate void DidLongPressDelegate(LongPressGesture ge);
        public delegate void DidPinchDelegate(PinchGesture ge);
        public delegate void DidSwipeDelegate(SwipeGesture ge);
        public delegate void DidTwistDelegate(TwistGesture ge);
        public delegate void DidFingerDownDelegate(FingerDownEvent ev);
        public delegate void DidFingerUpDelegate(FingerUpEvent ev);
        public delegate void DidFingerHoverDelegate(FingerHoverEvent ev);
        public delegate void DidFingerMoveDelegate(FingerMotionEvent ev);
        public delegate void DidFingerStationaryDelegate(FingerMotionEvent ev);

        /// <summary>
        /// Raised by the matching DidXxxInternal method. When IsPenetrable allows the event
        /// through, that method raises the event on each Base hit up to the first non-trigger
        /// collider, not only on the Base whose method was called.
        /// </summary>
        public event DidFingerDownDelegate didFingerDownDelegate;
        public event DidFingerUpDelegate didFingerUpDelegate;
        public event DidFingerHoverDelegate didFingerHoverDelegate;
        public event DidFingerMoveDelegate didFingerMoveDelegate;
        public event DidFingerStationaryDelegate didFingerStationaryDelegate;
        /// <summary>
        /// didTapDelegate fires for every tap, before the single or double tap event for the same
        /// tap.
        /// </summary>
        public event DidTapDelegate didTapDelegate;
        public event DidSingleTapDelegate didSingleTapDelegate;
        public event DidDoubleTapDelegate didDoubleTapDelegate;
        public event DidDragDelegate didDragDelegate;
        public event DidLongPressDelegate didLongPressDelegate;
        public event DidPinchDelegate didPinchDelegate;
        public event DidSwipeDelegate didSwipeDelegate;
        public event DidTwistDelegate didTwistDelegate;

        /// <summary>
        /// A prepare step returns false to be polled again on the next frame, and true once it is
        /// done.
        /// </summary>
        protected delegate bool PrepareDelegate();
        protected event PrepareDelegate prepareDelegate;

        public bool HasPrepared()
        {
            return prepared;
        }

        public bool HasPerformed()
        {
            return performed;
        }

        /// <summary>
        /// An override that skips base.Awake leaves the layer as placed in the scene until
        /// layerType is set or sorting becomes dirty.
        /// </summary>
        public virtual void Awake()
        {
            // The serialized layer type may not match the object's layer in the scene, so it is
            // applied on wake.
            gameObject.layer = LayerMask.NameToLayer(layerType.ToString());
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so the prepare steps may span many
        /// frames. Meanwhile prepared stays false and Perform does not run.
        /// </summary>
        public virtual IEnumerator Start()
        {
            Prepare();
            // Throws when no handler is registered; the base Prepare always adds two, so an
            // override that skips base.Prepare() must add its own before this runs.
            var d_list = prepareDelegate.GetInvocationList();
            // Each prepare step is polled once per frame until it returns true, in registration
            // order, so a later step never starts before an earlier one finishes.
            foreach (PrepareDelegate d in d_list)
            {
                // A step that never returns true blocks every later step, the prepared flag and
                // Perform.
                while (!d())
                {
                    // Yielding 0 waits one frame, the same as yielding null.
                    yield return 0;
                }
            }
            // Perform starts only after every prepare step, including the one that sets prepared,
            // has returned true.
            StartCoroutine(Perform());
            yield break;
        }

        public virtual void OnDestroy()
        {
            // Each sequence entry is stopped, then the Sequence's coroutines are halted and its
            // map cleared. Only after that are this component's own coroutines stopped, such as a
            // waiting Start or SetSortingLayer.
            if (null != _sequence)
            {
                foreach (var item in _sequence.sequenceMap)
                {
                    item.Value.StopImmediately();
                }
                _sequence.StopAllCoroutines();
                _sequence.Clear();
            }
            StopAllCoroutines();
            // Stops the iTween tweens on this GameObject, which the tweening property inspects.
            iTween.Stop(gameObject);
            // Clearing drops this instance's prefab references. The unload that follows covers
            // every unused loaded asset, not only these, and runs once for each destroyed Base.
            prefabMap.Clear();
            // Cached prefabs are released from the map first, so the unload can free them.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Unity calls this in the editor when the script loads or an inspector value changes.
        /// Either event can change the serialized sorting fields without going through the setters.
        /// </summary>
        public virtual void OnValidate()
        {
            // Inspector edits mark sorting as dirty, so LateUpdate applies them on the next frame.
            _updateSorting = true;
        }

        /// <summary>
        /// Runs after every Update in the frame, so several sorting changes made in one frame start
        /// a single SetSortingLayer coroutine.
        /// </summary>
        public virtual void LateUpdate()
        {
            // The object's layer is set again here because the layer setter applies it only when
            // the value changes.
            if (_updateSorting)
            {
                gameObject.layer = LayerMask.NameToLayer(_layerType.ToString());
                // Runs as a coroutine because the renderer or widget may not exist yet. Each
                // branch waits until its target appears.
                StartCoroutine(SetSortingLayer());
                // Cleared right after the coroutine starts, not when it finishes. A change made
                // while a coroutine waits starts a second one on a later frame, and each reads the
                // current fields when it resumes.
                _updateSorting = false;
            }
        }

        /// <summary>
        /// Only registers steps, and Start runs them. Steps run in the order they are added. A
        /// subclass that adds steps after calling base.Prepare() gets them polled after prepared is
        /// already true, while steps added before the base call run before the transform reset.
        /// </summary>
        public virtual void Prepare()
        {
            // 次元数の設定
            prepareDelegate += () =>
            {
                // Automatic mode defers to the project-wide default when that default is concrete.
                if (dimensionMode == DimensionMode.Automatic && ZennoVik.Setting.MiscSetting.instance.defaultDimensionMode != DimensionMode.Automatic)
                {
                    dimensionMode = ZennoVik.Setting.MiscSetting.instance.defaultDimensionMode;
                }
                if (resetPositionOnPrepare)
                {
                    // CalculatePosition adds the anchor offset and, when z is 0, the Rect depth.
                    transform.localPosition = CalculatePosition(position);
                }
                if (resetScaleOnPrepare)
                {
                    // Like the position reset, this overwrites any scale the prefab or scene gave
                    // the transform with the stored scale.
                    transform.localScale = scale;
                }
                if (resetRotationOnPrepare)
                {
                    transform.localRotation = Quaternion.Euler(rotation);
                }
                return true;
            };

            // 準備完了フラグ
            prepareDelegate += () =>
            {
                // Registered last, so prepared is set only after every earlier step has returned
                // true.
                prepared = true;
                return true;
            };
        }

        /// <summary>
        /// Started once by Start after all prepare steps. An override that skips base.Perform loses
        /// the automatic collider and rigidbody.
        /// </summary>
        public virtual IEnumerator Perform()
        {
            // Colliders and rigidbodies are added only if missing. Automatic mode is treated as
            // 3D.
            if (autoAttachBoxColliderOnPerform)
            {
                // 次元数の設定
                if (dimensionMode == DimensionMode.Unity2D)
                {
                    if (!gameObject.HasComponent<BoxCollider2D>())
                    {
                        // The new collider takes colliderIsTrigger as its trigger flag.
                        this.AddBoxCollider2D();
                    }
                }
                else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
                {
                    if (!gameObject.HasComponent<BoxCollider>())
                    {
                        this.AddBoxCollider();
                    }
                }
            }
            if (autoAttachRigidbodyOnPerform)
            {
                // 次元数の設定
                if (dimensionMode == DimensionMode.Unity2D)
                {
                    if (!gameObject.HasComponent<Rigidbody2D>())
                    {
                        this.AddRigidbody2D();
                    }
                }
                else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
                {
                    if (!gameObject.HasComponent<Rigidbody>())
                    {
                        this.AddRigidbody();
                    }
                }
            }
            yield break;
        }

        public T Instantiate<T>() where T : Base
        {
            // Derives the prefab path from the type name. For example, ZennoVik.Component.Foo
            // becomes Component/Foo, loaded from Resources/Prefabs.
            var componentName = Regex.Replace(Regex.Replace(typeof(T).FullName, @"^(Controller|ZennoVik)\.", string.Empty), @"\.", "/");
            // Only one leading Controller. or ZennoVik. is stripped; for example,
            // Controller.Title.Menu maps to Title/Menu. The prefab is loaded through this
            // instance's cache.
            var obj = GameObject.Instantiate(GetPrefab(componentName));
            // Unity appends (Clone) to instantiated names. Removing it restores the prefab's own
            // name, which the Outer wrapper name below is built from.
            obj.name = obj.name.Replace("(Clone)", string.Empty);
            // The exact type must match; a prefab carrying a subclass of T is rejected.
            if (null == obj.GetComponent<T>() || typeof(T) != obj.GetComponent<T>().GetType())
            {
                throw new ZennoVikException("\"Assets/Resources/Prefabs/{0}\" does not include \"{1}\".".Sprintf(componentName, typeof(T).FullName));
            }
            var component = obj.GetComponent<T>();
            // The exemption uses exact type equality, so subclasses of Container still go through
            // the layer check.
            if (typeof(T) != typeof(Container))
            {
                // If the new object's layer differs from the enclosing Panel or container, it is
                // wrapped in a Panel on its own layer so it can render apart. Container instances
                // skip this check.
                if ((null != gameObject.GetComponentInParents<Panel>() && gameObject.GetComponentInParents<Panel>().gameObject.layer != obj.layer) || (null != gameObject.GetContainerInParents() && gameObject.GetContainerInParents().gameObject.layer != obj.layer))
                {
                    // The wrapper is a new empty GameObject named after the instance plus Outer,
                    // such as MenuOuter for Menu.
                    GameObject parentObj = new GameObject(obj.name + "Outer");
                    Panel parentComponent = parentObj.AddComponentOnce<Panel>();
                    // The wrapper takes the new component's layer type, so the wrapper and its
                    // child share one layer type.
                    parentComponent.layerType = component.layerType;
                    parentObj.transform.parent = this.transform;
                    if (component is Rect)
                    {
                        // The wrapper's depth copies the Rect's depth. Other component types leave
                        // the Panel's depth unchanged.
                        parentComponent.depth = (component as Rect).depth;
                    }
                    obj.transform.parent = parentObj.transform;
                }
                else
                {
                    // When the layers match, or there is no Panel or container above, the instance
                    // goes directly under this object.
                    obj.transform.parent = this.transform;
                }
            }
            else
            {
                obj.transform.parent = this.transform;
            }
            return component;
        }

        public T FindComponentInChildren<T>() where T : Base
        {
            // Unity's GetComponentInChildren searches this object too and skips inactive children.
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] FindComponentsInChildren<T>() where T : Base
        {
            // Also includes this object, and leaves out inactive objects.
            return gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// The path is relative to Resources/Prefabs and has no extension. A failed load throws and
        /// is not cached, so the next call tries again.
        /// </summary>
        public GameObject GetPrefab(string prefabPath)
        {
            // Prefabs are loaded once per path for each instance and cached until OnDestroy.
            if (!prefabMap.ContainsKey(prefabPath))
            {
                GameObject obj = Resources.Load(@"Prefabs/{0}".Sprintf(prefabPath), typeof(GameObject)) as GameObject;
                if (null == obj)
                {
                    throw new ZennoVikException(@"Could not load Prefab from ""Assets/Resources/{0}""".Sprintf(prefabPath));
                }
                prefabMap[prefabPath] = obj;
                obj = null;
            }
            return prefabMap[prefabPath];
        }

        // Collider
        public BoxCollider AddBoxCollider()
        {
            return AddBoxCollider(colliderIsTrigger);
        }

        public BoxCollider AddBoxCollider(bool isTrigger)
        {
            var collider = gameObject.AddComponentOnce<BoxCollider>();
            // The trigger flag is written, on every call, to the collider that AddComponentOnce
            // returns.
            collider.isTrigger = isTrigger;
            return collider;
        }

        public BoxCollider2D AddBoxCollider2D()
        {
            return AddBoxCollider2D(colliderIsTrigger);
        }

        public BoxCollider2D AddBoxCollider2D(bool isTrigger)
        {
            var collider = gameObject.AddComponentOnce<BoxCollider2D>();
            collider.isTrigger = isTrigger;
            return collider;
        }

        public SphereCollider AddSphereCollider()
        {
            return AddSphereCollider(colliderIsTrigger);
        }
        public SphereCollider AddSphereCollider(bool isTrigger)
        {
            var collider = gameObject.AddComponentOnce<SphereCollider>();
            collider.isTrigger = isTrigger;
            return collider;
        }

        public CircleCollider2D AddCircleCollider2D()
        {
            return AddCircleCollider2D(colliderIsTrigger);
        }
        public CircleCollider2D AddCircleCollider2D(bool isTrigger)
        {
            var collider = gameObject.AddComponentOnce<CircleCollider2D>();
            collider.isTrigger = isTrigger;
            return collider;
        }

        public void RemoveBoxCollider()
        {
            // Each single remove works on one collider type, whatever the dimension mode.
            gameObject.RemoveComponent<BoxCollider>();
        }
        public void RemoveSphereCollider()
        {
            gameObject.RemoveComponent<SphereCollider>();
        }
        public void RemoveBoxCollider2D()
        {
            gameObject.RemoveComponent<BoxCollider2D>();
        }
        public void RemoveCircleCollider2D()
        {
            gameObject.RemoveComponent<CircleCollider2D>();
        }
        /// <summary>
        /// Only box and sphere or circle colliders are removed. Other collider types, and colliders
        /// of the other dimension, stay.
        /// </summary>
        public void RemoveAllCollider()
        {
            // Automatic mode removes the 3D colliders, the same as Unity3D.
            if (dimensionMode == DimensionMode.Unity2D)
            {
                gameObject.RemoveComponent<BoxCollider2D>();
                gameObject.RemoveComponent<CircleCollider2D>();
            }
            else if (dimensionMode == DimensionMode.Unity3D)
            {
                gameObject.RemoveComponent<BoxCollider>();
                gameObject.RemoveComponent<SphereCollider>();
            }
            else if (dimensionMode == DimensionMode.Automatic)
            {
                gameObject.RemoveComponent<BoxCollider>();
                gameObject.RemoveComponent<SphereCollider>();
            }
        }

        // Rigidbody
        public Rigidbody AddRigidbody()
        {
            // Rigidbody settings stay at Unity's defaults, so the piece falls under gravity unless
            // they are changed.
            return gameObject.AddComponentOnce<Rigidbody>();
        }

        public Rigidbody2D AddRigidbody2D()
        {
            // Same for 2D: Unity's default dynamic body with a gravity scale of 1.
            return gameObject.AddComponentOnce<Rigidbody2D>();
        }

        protected IEnumerator SetSortingLayer()
        {
            // Chooses one branch by the runtime type of this component, checked in the order
            // Anime, Particle, Widget. Any other subclass finishes at once, so only the layer set
            // in LateUpdate applies.
            if (this is ZennoVik.Component.Anime)
            {
                // This waits each frame until the sprite view's renderer exists, then copies the
                // sorting layer and order onto it.
                yield return new WaitWhile(() => null == gameObject.GetComponent<ZennoVik.Component.Anime>() || null == gameObject.GetComponent<ZennoVik.Component.Anime>().ssDrawManagerView || null == gameObject.GetComponent<ZennoVik.Component.Anime>().ssDrawManagerView.GetComponent<Renderer>());
                gameObject.GetComponent<ZennoVik.Component.Anime>().ssDrawManagerView.GetComponent<Renderer>().sortingLayerName = gameObject.GetComponent<ZennoVik.Component.Anime>().sortingLayerType.ToString();
                gameObject.GetComponent<ZennoVik.Component.Anime>().ssDrawManagerView.GetComponent<Renderer>().sortingOrder = gameObject.GetComponent<ZennoVik.Component.Anime>().sortingOrder;
            }
            else if (this is ZennoVik.Component.Particle)
            {
                // Same wait, for the particle object's renderer. The layer name and order are then
                // copied from the current fields, not from their values when the coroutine
                // started.
                yield return new WaitWhile(() => null == gameObject.GetComponent<ZennoVik.Component.Particle>() || null == gameObject.GetComponent<ZennoVik.Component.Particle>().particle || null == gameObject.GetComponent<ZennoVik.Component.Particle>().particle.GetComponent<Renderer>());
                gameObject.GetComponent<ZennoVik.Component.Particle>().particle.GetComponent<Renderer>().sortingLayerName = gameObject.GetComponent<ZennoVik.Component.Particle>().sortingLayerType.ToString();
                gameObject.GetComponent<ZennoVik.Component.Particle>().particle.GetComponent<Renderer>().sortingOrder = gameObject.GetComponent<ZennoVik.Component.Particle>().sortingOrder;
            }
            else if (this is ZennoVik.Component.Widget)
            {
                // Waits until the widget exists and has been given a panel, because the panel is
                // needed for the re-sort below.
                yield return new WaitWhile(() => null == gameObject.GetComponent<ZennoVik.Component.Widget>() || null == gameObject.GetComponent<ZennoVik.Component.Widget>().widget || null == gameObject.GetComponent<ZennoVik.Component.Widget>().widget.panel);
                // The new Sorting object bundles the widget, the sorting layer name and the order,
                // and replaces whatever sorting the widget had.
                gameObject.GetComponent<ZennoVik.Component.Widget>().widget.sorting = new UIWidget.Sorting(gameObject.GetComponent<ZennoVik.Component.Widget>().widget, gameObject.GetComponent<ZennoVik.Component.Widget>().sortingLayerType.ToString(), gameObject.GetComponent<ZennoVik.Component.Widget>().sortingOrder);
                // The panel must re-sort and rebuild its draw calls before the new widget order
                // shows on screen.
                gameObject.GetComponent<ZennoVik.Component.Widget>().widget.panel.SortWidgets();
                gameObject.GetComponent<ZennoVik.Component.Widget>().widget.panel.SetDirty();
                gameObject.GetComponent<ZennoVik.Component.Widget>().widget.panel.RebuildAllDrawCalls();
            }
            yield break;
        }

        protected Vector3 CalculatePosition(Vector3 value)
        {
            // Example: value (10,0,0) with an anchor at (5,2,0) and Rect depth 3 gives (15,2,-3).
            // With an anchor z of 1 the sum is (15,2,1), and the depth is not applied because z is
            // no longer 0.
            float calX = value.x;
            float calY = value.y;
            float calZ = value.z;
            if (null != targetAnchor)
            {
                calX += targetAnchor.gameObject.transform.localPosition.x;
                calY += targetAnchor.gameObject.transform.localPosition.y;
                calZ += targetAnchor.gameObject.transform.localPosition.z;
            }
            // A z of exactly 0 means the Rect depth is used instead. Example: depth 3 with z 0
            // gives z = -3, so greater depth sits nearer to the camera.
            if (calZ == 0f && gameObject.HasComponent<Rect>())
            {
                calZ += gameObject.GetComponent<Rect>().depth * -1;
            }
            return new Vector3(calX, calY, calZ);
        }

        protected Vector3 CalculatePositionReverse(Vector3 value)
        {
            // Example with the same anchor (5,2,0) and Rect depth 3: input (15,2,0) gives
            // (10,0,3). Input (15,2,-3) gives (10,0,-3), because its z is not 0 after the anchor
            // is taken off.
            float calX = value.x;
            float calY = value.y;
            float calZ = value.z;
            if (null != targetAnchor)
            {
                calX -= targetAnchor.gameObject.transform.localPosition.x;
                calY -= targetAnchor.gameObject.transform.localPosition.y;
                calZ -= targetAnchor.gameObject.transform.localPosition.z;
            }
            if (calZ == 0f && gameObject.HasComponent<Rect>())
            {
                // This undoes CalculatePosition, but only when the incoming z is 0.
                calZ -= gameObject.GetComponent<Rect>().depth * -1;
            }
            return new Vector3(calX, calY, calZ);
        }

        // 移動
        public void Move(Vector3 from, Vector3 to, float duration)
        {
            // The plain Move defaults to easeInOutSine, while MoveTo, MoveBy and their axis
            // variants default to easeOutSine.
            Move(from, to, duration, EaseType.easeInOutSine);
        }
        public void Move(Vector3 from, Vector3 to, float duration, EaseType easeType)
        {
            Move(from, to, duration, easeType, LoopType.none);
        }
        public void Move(Vector3 from, Vector3 to, float duration, EaseType easeType, LoopType loopType)
        {
            // Jumps to the start point through the position setter, so the anchor offset is
            // applied, then tweens to the target.
            position = from;
            // The target goes to MoveTo as a Vector3, which passes on only its x and y.
            MoveTo(to, duration, easeType, loopType);
        }

        // 指定ポイントまで移動
        public void MoveTo(float x, float y, float duration)
        {
            MoveTo(x, y, duration, EaseType.easeOutSine);
        }

        public void MoveTo(float x, float y, float duration, EaseType easeType)
        {
            MoveTo(x, y, duration, easeType, LoopType.none);
        }

        public void MoveTo(float x, float y, float duration, EaseType easeType, LoopType loopType)
        {
            // Utility.Tween does the tweening. These overloads only fill in the defaults,
            // easeOutSine and no loop.
            Utility.Tween.MoveTo(this, x, y, duration, easeType, loopType);
        }

        // 指定ポイントまで移動
        public void MoveTo(Vector3 vector, float duration)
        {
            MoveTo(vector, duration, EaseType.easeOutSine);
        }

        public void MoveTo(Vector3 vector, float duration, EaseType easeType)
        {
            MoveTo(vector, duration, easeType, LoopType.none);
        }

        public void MoveTo(Vector3 vector, float duration, EaseType easeType, LoopType loopType)
        {
            // Only x and y are forwarded, so the vector's z has no effect here.
            Utility.Tween.MoveTo(this, vector.x, vector.y, duration, easeType, loopType);
        }

        // X軸の指定ポイントまで移動
        public void MoveToX(float x, float duration)
        {
            MoveToX(x, duration, EaseType.easeOutSine);
        }

        public void MoveToX(float x, float duration, EaseType easeType)
        {
            MoveToX(x, duration, easeType, LoopType.none);
        }

        public void MoveToX(float x, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.MoveToX(this, x, duration, easeType, loopType);
        }

        // Y軸の指定ポイントまで移動
        public void MoveToY(float y, float duration)
        {
            MoveToY(y, duration, EaseType.easeOutSine);
        }

        public void MoveToY(float y, float duration, EaseType easeType)
        {
            MoveToY(y, duration, easeType, LoopType.none);
        }

        public void MoveToY(float y, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.MoveToY(this, y, duration, easeType, loopType);
        }

        // 指定ポイントだけ移動
        public void MoveBy(float deltaX, float deltaY, float duration)
        {
            MoveBy(deltaX, deltaY, duration, EaseType.easeOutSine);
        }

        public void MoveBy(float deltaX, float deltaY, float duration, EaseType easeType)
        {
            MoveBy(deltaX, deltaY, duration, easeType, LoopType.none);
        }

        public void MoveBy(float deltaX, float deltaY, float duration, EaseType easeType, LoopType loopType)
        {
            // The delta is added to the stored position, not to the transform, so a running tween
            // does not shift the target.
            Utility.Tween.MoveTo(this, position.x + deltaX, position.y + deltaY, duration, easeType, loopType);
        }

        // 指定ポイントだけ移動
        public void MoveBy(Vector3 vector, float duration)
        {
            // Unlike the other MoveBy overloads, this one goes through MoveTo, but the result is
            // the same.
            MoveTo(position.x + vector.x, position.y + vector.y, duration, EaseType.easeOutSine);
        }

        public void MoveBy(Vector3 vector, float duration, EaseType easeType)
        {
            MoveBy(vector, duration, easeType, LoopType.none);
        }

        public void MoveBy(Vector3 vector, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.MoveTo(this, position.x + vector.x, position.y + vector.y, duration, easeType, loopType);
        }

        // X軸の指定ポイントだけ移動
        public void MoveByX(float deltaX, float duration)
        {
            MoveByX(deltaX, duration, EaseType.easeOutSine);
        }

        public void MoveByX(float deltaX, float duration, EaseType easeType)
        {
            MoveByX(deltaX, duration, easeType, LoopType.none);
        }

        public void MoveByX(float deltaX, float duration, EaseType easeType, LoopType loopType)
        {
            // Example: with position.x at 10, MoveByX(5, 1) tweens x to 15 with a duration of 1.
            // The base is the stored position, not the transform.
            Utility.Tween.MoveToX(this, position.x + deltaX, duration, easeType, loopType);
        }

        // Y軸の指定ポイントだけ移動
        public void MoveByY(float deltaY, float duration)
        {
            MoveByY(deltaY, duration, EaseType.easeOutSine);
        }

        public void MoveByY(float deltaY, float duration, EaseType easeType)
        {
            MoveByY(deltaY, duration, easeType, LoopType.none);
        }

        public void MoveByY(float deltaY, float duration, EaseType easeType, LoopType loopType)
        {
            // Same rule on the y axis: the target is the stored y plus deltaY.
            Utility.Tween.MoveToY(this, position.y + deltaY, duration, easeType, loopType);
        }

        // 指定サイズまでスケール変化(徐々に)
        public void ScaleTo(float x, float y, float duration)
        {
            // Scale tweens default to linear easing, unlike the moves.
            ScaleTo(x, y, duration, EaseType.linear);
        }

        public void ScaleTo(float x, float y, float duration, EaseType easeType)
        {
            ScaleTo(x, y, duration, easeType, LoopType.none);
        }

        public void ScaleTo(float x, float y, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.ScaleTo(this, x, y, duration, easeType, loopType);
        }

        // 指定サイズまでスケール変化(徐々に)
        public void ScaleTo(Vector3 vector, float duration)
        {
            ScaleTo(vector, duration, EaseType.linear);
        }

        public void ScaleTo(Vector3 vector, float duration, EaseType easeType)
        {
            ScaleTo(vector, duration, easeType, LoopType.none);
        }

        public void ScaleTo(Vector3 vector, float duration, EaseType easeType, LoopType loopType)
        {
            // Only x and y reach the tween, and the vector's z is dropped.
            Utility.Tween.ScaleTo(this, vector.x, vector.y, duration, easeType, loopType);
        }

        // X軸の指定サイズまでスケール変化(徐々に)

        public void ScaleToX(float x, float duration)
        {
            ScaleToX(x, duration, EaseType.linear);
        }

        public void ScaleToX(float x, float duration, EaseType easeType)
        {
            ScaleToX(x, duration, easeType, LoopType.none);
        }

        public void ScaleToX(float x, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.ScaleToX(this, x, duration, easeType, loopType);
        }

        // Y軸の指定サイズまでスケール変化(徐々に)
        public void ScaleToY(float y, float duration)
        {
            ScaleToY(y, duration, EaseType.linear);
        }

        public void ScaleToY(float y, float duration, EaseType easeType)
        {
            ScaleToY(y, duration, easeType, LoopType.none);
        }

        public void ScaleToY(float y, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.ScaleToY(this, y, duration, easeType, loopType);
        }

        // X軸の指定角度まで回転
        public void RotateToX(float angle, float duration)
        {
            // Rotations also default to linear easing. The angle is passed to Utility.Tween
            // unchanged.
            RotateToX(angle, duration, EaseType.linear);
        }

        public void RotateToX(float angle, float duration, EaseType easeType)
        {
            RotateToX(angle, duration, easeType, LoopType.none);
        }

        public void RotateToX(float angle, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.RotateToX(this, angle, duration, easeType, loopType);
        }

        // Y軸の指定角度まで回転
        public void RotateToY(float angle, float duration)
        {
            RotateToY(angle, duration, EaseType.linear);
        }

        public void RotateToY(float angle, float duration, EaseType easeType)
        {
            RotateToY(angle, duration, easeType, LoopType.none);
        }

        public void RotateToY(float angle, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.RotateToY(this, angle, duration, easeType, loopType);
        }

        // Z軸の指定角度まで回転
        public void RotateToZ(float angle, float duration)
        {
            RotateToZ(angle, duration, EaseType.linear);
        }

        public void RotateToZ(float angle, float duration, EaseType easeType)
        {
            RotateToZ(angle, duration, easeType, LoopType.none);
        }

        public void RotateToZ(float angle, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.RotateToZ(this, angle, duration, easeType, loopType);
        }

        public void DepthTo(int to, float duration)
        {
            // Depth tweens take an integer target and default to easeInOutSine.
            DepthTo(to, duration, EaseType.easeInOutSine);
        }

        public void DepthTo(int to, float duration, EaseType easeType)
        {
            DepthTo(to, duration, easeType, LoopType.none);
        }

        public void DepthTo(int to, float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.DepthTo(this, to, duration, easeType, loopType);
        }

        public void ExpandWithBack(float duration)
        {
            // easeOutBack overshoots the end value and then settles back, which gives the expand a
            // bounce at its end.
            Expand(duration, EaseType.easeOutBack);
        }

        public void Expand(float duration, EaseType easeType)
        {
            Expand(duration, easeType, LoopType.none);
        }

        public void Expand(float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.Expand(this, duration, easeType, loopType);
        }

        public void ShrinkWithBack(float duration)
        {
            // easeInBack first moves slightly the other way before heading for the end value.
            Shrink(duration, EaseType.easeInBack);
        }

        public void Shrink(float duration, EaseType easeType)
        {
            Shrink(duration, easeType, LoopType.none);
        }

        public void Shrink(float duration, EaseType easeType, LoopType loopType)
        {
            Utility.Tween.Shrink(this, duration, easeType, loopType);
        }

        public void Swell(float pumpScale, float duration)
        {
            Swell(pumpScale, duration, EaseType.easeInOutSine);
        }

        public void Swell(float pumpScale, float duration, EaseType easeType)
        {
            Swell(pumpScale, duration, easeType, LoopType.none);
        }

        public void Swell(float pumpScale, float duration, EaseType easeType, LoopType loopType)
        {
            // pumpScale is passed to Utility.Tween.Scale unchanged. Pump passes values such as
            // baseScale * 1.1 here.
            Utility.Tween.Scale(this, pumpScale, duration, easeType, loopType);
        }

        public void Pump(float durationForward, EaseType easeTypeForward, float durationBack, EaseType easeTypeBack, float waitBefore)
        {
            // This overload pumps around a base scale of 1.
            Pump(durationForward, easeTypeForward, durationBack, easeTypeBack, waitBefore, 1.0f);
        }

        /// <summary>
        /// Example: baseScale 2 grows to 2.2 over durationForward, then returns to 2.0 over
        /// durationBack, after the initial wait of waitBefore.
        /// </summary>
        public void Pump(float durationForward, EaseType easeTypeForward, float durationBack, EaseType easeTypeBack, float waitBefore, float baseScale)
        {
            // Only one looping pump can run at a time, so repeated calls while it runs are
            // ignored.
            if (sequence.Exists("Base:Pump"))
            {
                return;
            }
            // The same name is passed to Init here and to Exists above.
            sequence.Init("Base:Pump", true).Wait(waitBefore).Add(delegate
            {
                // Grows to 110% of baseScale, then returns to baseScale. Each step waits for its
                // tween to finish.
                Swell(baseScale * 1.1f, durationForward, easeTypeForward);
            }).WaitForFinishTween().Add(delegate
            {
                Swell(baseScale * 1.0f, durationBack, easeTypeBack);
            }).WaitForFinishTween().Run();
        }

        public void PumpOnce(float durationForward, EaseType easeTypeForward, float durationBack, EaseType easeTypeBack, float waitBefore)
        {
            // PumpOnce uses a name of its own, separate from Pump's, for both the Exists check and
            // Init.
            if (sequence.Exists("Base:Pump:Once"))
            {
                return;
            }
            // The one-shot pump always scales relative to 1.0 and does not wait for the shrink to
            // finish.
            sequence.Init("Base:Pump:Once", false).Wait(waitBefore).Add(delegate
            {
                Swell(1.1f, durationForward, easeTypeForward);
            }).WaitForFinishTween().Add(delegate
            {
                Swell(1.0f, durationBack, easeTypeBack);
            }).Run();
        }

        /// <summary>
        /// Called once for each Base that receives the event. That is this one when the event does
        /// not pass through, or each hit piece otherwise.
        /// </summary>
        private delegate void RaycastCallback(Base component);

        /// <summary>
        /// Entry point for a tap. It routes the plain, single and double tap events through
        /// RaycastGesture, in that order.
        /// </summary>
        public void DidTapInternal(TapGesture ge)
        {
            // Counted before the checks, so the current tap is included in the double-tap count.
            tapCount++;
            RaycastGesture("DidTap", ge, component =>
            {
                if (null != component.didTapDelegate)
                {
                    component.didTapDelegate(ge);
                }
            });
            // A single tap fires only when more than doubleTapThreshold seconds have passed since
            // the previous tap. For example, with the default 0.5, taps at 1.0 s and 1.3 s give a
            // single tap and then a double tap.
            if (doubleTapThreshold < Time.time - lastTapTime)
            {
                RaycastGesture("DidSingleTap", ge, component =>
                {
                    if (null != component.didSingleTapDelegate)
                    {
                        component.didSingleTapDelegate(ge);
                    }
                });
            }
            // A double tap needs at least two counted taps, the last within the threshold.
            // tapCount is reset only here, so taps that never pair stay counted and can pair with
            // a later quick tap.
            if (2 <= tapCount && doubleTapThreshold >= Time.time - lastTapTime)
            {
                // Example: taps at 1.0, 2.0 and 2.3 s give single taps at 1.0 and 2.0 and a double
                // tap at 2.3, where tapCount goes from 3 back to 0.
                tapCount = 0;
                RaycastGesture("DidDoubleTap", ge, component =>
                {
                    if (null != component.didDoubleTapDelegate)
                    {
                        component.didDoubleTapDelegate(ge);
                    }
                });
            }
            // This is updated after both checks, so each check compares against the previous tap
            // rather than the current one.
            lastTapTime = Time.time;
        }

        /// <summary>
        /// Long press, swipe, drag, pinch and twist follow the pattern of the plain tap, without
        /// any counting.
        /// </summary>
        public void DidLongPressInternal(LongPressGesture ge)
        {
            RaycastGesture("DidLongPress", ge, component =>
            {
                if (null != component.didLongPressDelegate)
                {
                    component.didLongPressDelegate(ge);
                }
            });
        }

        public void DidSwipeInternal(SwipeGesture ge)
        {
            RaycastGesture("DidSwipe", ge, component =>
            {
                if (null != component.didSwipeDelegate)
                {
                    component.didSwipeDelegate(ge);
                }
            });
        }

        public void DidDragInternal(DragGesture ge)
        {
            // Each drag call is raycast again, so the pieces that receive a drag can change as the
            // finger crosses different colliders.
            RaycastGesture("DidDrag", ge, component =>
            {
                if (null != component.didDragDelegate)
                {
                    component.didDragDelegate(ge);
                }
            });
        }


        public void DidPinchInternal(PinchGesture ge)
        {
            // The pinch's screen Position decides which pieces receive it.
            RaycastGesture("DidPinch", ge, component =>
            {
                if (null != component.didPinchDelegate)
                {
                    component.didPinchDelegate(ge);
                }
            });
        }

        public void DidTwistInternal(TwistGesture ge)
        {
            RaycastGesture("DidTwist", ge, component =>
            {
                if (null != component.didTwistDelegate)
                {
                    component.didTwistDelegate(ge);
                }
            });
        }

        public void DidFingerDownInternal(FingerDownEvent ev)
        {
            // Finger events go through RaycastFingerEvent, which also handles the hover exit case.
            RaycastFingerEvent("DidFingerDown", ev, component =>
            {
                if (null != component.didFingerDownDelegate)
                {
                    component.didFingerDownDelegate(ev);
                }
            });
        }

        public void DidFingerUpInternal(FingerUpEvent ev)
        {
            RaycastFingerEvent("DidFingerUp", ev, component =>
            {
                if (null != component.didFingerUpDelegate)
                {
                    component.didFingerUpDelegate(ev);
                }
            });
        }

        public void DidFingerHoverInternal(FingerHoverEvent ev)
        {
            RaycastFingerEvent("DidFingerHover", ev, component =>
            {
                if (null != component.didFingerHoverDelegate)
                {
                    component.didFingerHoverDelegate(ev);
                }
            });
        }

        public void DidFingerMoveInternal(FingerMotionEvent ev)
        {
            // Move events are raycast at the finger's current position, so the receiver changes as
            // the finger crosses colliders.
            RaycastFingerEvent("DidFingerMove", ev, component =>
            {
                if (null != component.didFingerMoveDelegate)
                {
                    component.didFingerMoveDelegate(ev);
                }
            });
        }

        public void DidFingerStationaryInternal(FingerMotionEvent ev)
        {
            RaycastFingerEvent("DidFingerStationary", ev, component =>
            {
                if (null != component.didFingerStationaryDelegate)
                {
                    component.didFingerStationaryDelegate(ev);
                }
            });
        }

        /// <summary>
        /// Orders 3D hits nearest first. List.Sort is not stable, so hits at exactly the same
        /// distance have no fixed order.
        /// </summary>
        private class RaycastHitComparer : Comparer<RaycastHit>
        {
            public override int Compare(RaycastHit x, RaycastHit y)
            {
                if (x.distance > y.distance)
                    return 1;
                if (x.distance < y.distance)
                    return -1;
                return 0;
            }
        }

        /// <summary>
        /// Since CalculatePosition turns Rect depth 3 into z -3, under parents that add no z a Rect
        /// with greater depth comes earlier in this order.
        /// </summary>
        private class RaycastHit2DComparer : Comparer<RaycastHit2D>
        {
            public override int Compare(RaycastHit2D x, RaycastHit2D y)
            {
                // Orders hits by the hit transform's world z, ascending, so lower z comes first.
                if (x.transform.position.z > y.transform.position.z)
                    return 1;
                if (x.transform.position.z < y.transform.position.z)
                    return -1;
                return 0;
            }
        }

        private void RaycastGesture(string methodName, Gesture ge, RaycastCallback raycastCallback)
        {
            // GameObject.Find returns null when no active object named Root exists, and the
            // chained GetComponent call then throws. The lookup runs again for every gesture.
            Root root = GameObject.Find("Root").GetComponent<Root>();
            // When the root does not let this event pass through, only this object receives it and
            // nothing is raycast.
            if (!root.IsPenetrable(methodName))
            {
                // RequireReceiver makes Unity log an error when no script on the object has a
                // method with this name.
                gameObject.SendMessage(methodName, ge, SendMessageOptions.RequireReceiver);
                raycastCallback(this);
                return;
            }

            // The ray starts from the gesture's screen position on the camera at Root/Camera. This
            // component's dimension mode, not that of the hit pieces, chooses between 2D and 3D
            // physics.
            Ray ray = GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenPointToRay(ge.Position);
            if (dimensionMode == DimensionMode.Unity2D)
            {
                // A linecast from the ray origin to itself amounts to a point test across a depth
                // range of -10000 to 10000, hitting every 2D collider under the touch.
                RaycastHit2D[] hit2ds = Physics2D.LinecastAll(ray.origin, ray.origin, ~0, -10000f, 10000f);
                List<RaycastHit2D> hit2dList = new List<RaycastHit2D>();
                foreach (var hit2d in hit2ds)
                {
                    hit2dList.Add(hit2d);
                }
                // 2D hits are ordered by the hit object's world z, lowest first, since a point
                // test gives no useful distance.
                hit2dList.Sort(new RaycastHit2DComparer());
                foreach (var hit2d in hit2dList)
                {
                    // Each hit object gets the Unity message first and the C# event second.
                    // SendMessage calls the matching method on every script on that object.
                    hit2d.transform.gameObject.SendMessage(methodName, ge, SendMessageOptions.RequireReceiver);
                    // A hit object without a Base, such as a plain background collider, gets
                    // the message but no callback.
                    Base hitComponent = hit2d.transform.gameObject.GetComponent<Base>();
                    if (null != hitComponent)
                    {
                        raycastCallback(hitComponent);
                    }
                    // Delivery goes down the sorted hits and stops at the first non-trigger
                    // collider, so triggers let the event reach objects behind them.
                    if (null != hit2d.collider && !hit2d.collider.isTrigger)
                    {
                        // コライダー情報が取れて、かつ物理演算の計算に含めるコライダーならここでやめる
                        break;
                    }
                }
            }
            else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
            {
                // 3D hits are limited to 2000 units along the ray and sorted nearest first.
                RaycastHit[] hits = Physics.RaycastAll(ray, 2000f);
                List<RaycastHit> hitList = new List<RaycastHit>();
                foreach (var hit in hits)
                {
                    hitList.Add(hit);
                }
                hitList.Sort(new RaycastHitComparer());
                // Same delivery order as the 2D branch: the message, then the event, stopping at
                // the first non-trigger hit.
                foreach (var hit in hitList)
                {
                    hit.transform.gameObject.SendMessage(methodName, ge, SendMessageOptions.RequireReceiver);
                    Base hitComponent = hit.transform.gameObject.GetComponent<Base>();
                    if (null != hitComponent)
                    {
                        raycastCallback(hitComponent);
                    }
                    if (null != hit.collider && !hit.collider.isTrigger)
                    {
                        // コライダー情報が取れて、かつ物理演算の計算に含めるコライダーならここでやめる
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same routing as RaycastGesture, but for finger events. The position comes from
        /// ev.Finger.Position, the 2D depth range is narrower, and a hover exit is delivered
        /// without any raycast.
        /// </summary>
        private void RaycastFingerEvent(string methodName, FingerEvent ev, RaycastCallback raycastCallback)
        {
            Root root = GameObject.Find("Root").GetComponent<Root>();
            if (!root.IsPenetrable(methodName))
            {
                gameObject.SendMessage(methodName, ev, SendMessageOptions.RequireReceiver);
                raycastCallback(this);
                return;
            }

            // A hover exit goes to the object that was being hovered (ev.Selection), not to
            // whatever lies under the finger now.
            if (ev is FingerHoverEvent && (ev as FingerHoverEvent).Phase == FingerHoverPhase.Exit)
            {
                ev.Selection.SendMessage(methodName, ev, SendMessageOptions.RequireReceiver);
                // The callback gets this component, not the selection, so this object's hover
                // delegate fires.
                raycastCallback(this);
                return;
            }

            Ray ray = GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenPointToRay(ev.Finger.Position);
            if (dimensionMode == DimensionMode.Unity2D)
            {
                // Same point test as for gestures, but over a narrower depth range of -1000 to
                // 1000.
                RaycastHit2D[] hit2ds = Physics2D.LinecastAll(ray.origin, ray.origin, ~0, -1000f, 1000f);
                List<RaycastHit2D> hit2dList = new List<RaycastHit2D>();
                foreach (var hit2d in hit2ds)
                {
                    hit2dList.Add(hit2d);
                }
                hit2dList.Sort(new RaycastHit2DComparer());
                foreach (var hit2d in hit2dList)
                {
                    hit2d.transform.gameObject.SendMessage(methodName, ev, SendMessageOptions.RequireReceiver);
                    Base hitComponent = hit2d.transform.gameObject.GetComponent<Base>();
                    if (null != hitComponent)
                    {
                        raycastCallback(hitComponent);
                    }
                    if (null != hit2d.collider && !hit2d.collider.isTrigger)
                    {
                        // コライダー情報が取れて、かつ物理演算の計算に含めるコライダーならここでやめる
                        break;
                    }
                }
            }
            else if (dimensionMode == DimensionMode.Unity3D || dimensionMode == DimensionMode.Automatic)
            {
                RaycastHit[] hits = Physics.RaycastAll(ray, 2000f);
                List<RaycastHit> hitList = new List<RaycastHit>();
                foreach (var hit in hits)
                {
                    hitList.Add(hit);
                }
                hitList.Sort(new RaycastHitComparer());
                foreach (var hit in hitList)
                {
                    hit.transform.gameObject.SendMessage(methodName, ev, SendMessageOptions.RequireReceiver);
                    Base hitComponent = hit.transform.gameObject.GetComponent<Base>();
                    if (null != hitComponent)
                    {
                        raycastCallback(hitComponent);
                    }
                    if (null != hit.collider && !hit.collider.isTrigger)
                    {
                        // コライダー情報が取れて、かつ物理演算の計算に含めるコライダーならここでやめる
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Camera.ScreenToWorldPoint treats the input z as the distance in front of the camera.
        /// With a perspective camera, a z of 0 therefore gives the camera position for every pixel.
        /// </summary>
        public Vector3 ScreenPointToLocalPoint(Vector3 screenPosition)
        {
            return ScreenPointToLocalPoint(screenPosition, null);
        }

        public Vector3 ScreenPointToLocalPoint(Vector3 screenPosition, float? z)
        {
            // InverseTransformPoint uses this object's own transform, so the result is relative to
            // this object, not to its parent, and is not in the same space as localPosition.
            var localPos = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(screenPosition));
            // If z is given it replaces the local z, which keeps dragged pieces on a fixed depth.
            return new Vector3(localPos.x, localPos.y, (z.HasValue) ? z.Value : localPos.z);
        }

        public Vector3 WorldPointToLocalPoint(Vector3 worldPosition)
        {
            return WorldPointToLocalPoint(worldPosition, null);
        }

        /// <summary>
        /// Example: with this object at world (5,0,0), unrotated and unscaled, world (8,1,2) gives
        /// (3,1,2), or (3,1,0) when z is 0.
        /// </summary>
        public Vector3 WorldPointToLocalPoint(Vector3 worldPosition, float? z)
        {
            var localPos = gameObject.transform.InverseTransformPoint(worldPosition);
            return new Vector3(localPos.x, localPos.y, (z.HasValue) ? z.Value : localPos.z);
        }

        public Vector3 WorldPointToLocalPoint(FingerEvent ev)
        {
            return WorldPointToLocalPoint(ev, null);
        }

        /// <summary>
        /// Converts ev.Position as a screen point through the Root/Camera camera, as
        /// ScreenPointToLocalPoint does, not as a world point.
        /// </summary>
        public Vector3 WorldPointToLocalPoint(FingerEvent ev, float? z)
        {
            var localPos = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position));
            return new Vector3(localPos.x, localPos.y, (z.HasValue) ? z.Value : localPos.z);
        }

        public Vector3 WorldPointToLocalPoint(Gesture gesture)
        {
            return WorldPointToLocalPoint(gesture, null);
        }

        /// <summary>
        /// Same screen-point conversion, applied to the gesture's Position.
        /// </summary>
        public Vector3 WorldPointToLocalPoint(Gesture gesture, float? z)
        {
            var localPos = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(gesture.Position));
            return new Vector3(localPos.x, localPos.y, (z.HasValue) ? z.Value : localPos.z);
        }

        public void SetWorldPosition(Vector3 worldPosition)
        {
            // Sets the world position, then stores the local position minus the anchor offset, so
            // the position getter matches.
            transform.position = worldPosition;
            if (null != targetAnchor)
            {
                _position = new Vector3(transform.localPosition.x - targetAnchor.gameObject.transform.localPosition.x, transform.localPosition.y - targetAnchor.gameObject.transform.localPosition.y, transform.localPosition.z - targetAnchor.gameObject.transform.localPosition.z);
            }
            else
            {
                _position = transform.localPosition;
            }
        }

        /// <summary>
        /// Takes a localPosition that already includes the anchor offset. Example: with an anchor
        /// at (5,2,0), SetLocalPosition((15,2,0)) leaves position reading (10,0,0), the same as
        /// setting position to (10,0,0).
        /// </summary>
        public void SetLocalPosition(Vector3 localPosition)
        {
            transform.localPosition = localPosition;
            if (null != targetAnchor)
            {
                _position = new Vector3(transform.localPosition.x - targetAnchor.gameObject.transform.localPosition.x, transform.localPosition.y - targetAnchor.gameObject.transform.localPosition.y, transform.localPosition.z - targetAnchor.gameObject.transform.localPosition.z);
            }
            else
            {
                _position = transform.localPosition;
            }
        }
    }
}
