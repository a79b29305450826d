/*
 * Builds a scene-level panel whose preparation waits, step by step, on the scene's Root: first for
 * its UI scale to be applied, then for nine screen anchors to be created and performed, then for
 * every listed atlas, texture and audio clip to be loaded. Anchors are kept in a map on the Root
 * component under a shared Root/Camera/Anchors object, so all containers in a scene share one
 * anchor per side. Children created through this container are bound to one of those anchors. When
 * the container is destroyed, its key event handlers are removed from the Root.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using ZennoVik.Tween;

namespace ZennoVik.Component {

public class Container : Panel, IInstantiatableInRoot {

    #region List of prepared resource

    /// <summary>
    /// Prepare atlas list.
    /// </summary>
    [HideInInspector]
    private List<string> _prepareAtlasList      = new List<string>();
    /// <summary>
    /// Atlas names awaited by the readiness step in Prepare; an empty list skips that check. The
    /// lambda reads this property when it runs, so replacing the list before that step runs changes
    /// what is awaited.
    /// </summary>
    public List<string> prepareAtlasList {
        get {
            return _prepareAtlasList;
        }
        set {
            _prepareAtlasList = value;
        }
    }

    /// <summary>
    /// Prepare texture list.
    /// </summary>
    [HideInInspector]
    private List<string> _prepareTextureList    = new List<string>();
    public List<string> prepareTextureList {
        get {
            return _prepareTextureList;
        }
        set {
            _prepareTextureList = value;
        }
    }

    /// <summary>
    /// Prepare audio clip BGM list.
    /// </summary>
    [HideInInspector]
    private List<string> _prepareAudioClipBGMList = new List<string>();
    /// <summary>
    /// Each of the four audio lists is checked separately with its own clip type, in the order BGM,
    /// SE, Voice, Custom.
    /// </summary>
    public List<string> prepareAudioClipBGMList {
        get {
            return _prepareAudioClipBGMList;
        }
        set {
            _prepareAudioClipBGMList = value;
        }
    }

    /// <summary>
    /// Prepare audio clip SE list.
    /// </summary>
    [HideInInspector]
    private List<string> _prepareAudioClipSEList = new List<string>();
    public List<string> prepareAudioClipSEList {
        get {
            return _prepareAudioClipSEList;
        }
        set {
            _prepareAudioClipSEList = value;
        }
    }

    /// <summary>
    /// Prepare audio clip Voice list.
    /// </summary>
    [HideInInspector]
    private List<string> _prepareAudioClipVoiceList = new List<string>();
    public List<string> prepareAudioClipVoiceList {
        get {
            return _prepareAudioClipVoiceList;
        }
        set {
            _prepareAudioClipVoiceList = value;
        }
    }

    /// <summary>
    /// Prepare audio clip Custom list.
    /// </summary>
    [HideInInspector]
    private List<string> _prepareAudioClipCustomList = new List<string>();
    public List<string> prepareAudioClipCustomList {
        get {
            return _prepareAudioClipCustomList;
        }
        set {
            _prepareAudioClipCustomList = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Prepare all resources of this scene.
    /// </summary>
    public override void Prepare()
    {
        // These delegates are added before base.Prepare, so these four steps come ahead of the
        // Panel step in the chain. Each step returns false while its condition is unmet and true
        // once it is met. This step waits for the Root's UIRootScale to exist and to report a
        // changed scale.
        prepareDelegate += () =>{
            Root root = GameObject.Find("Root").GetComponent<Root>();
            if (false == root.gameObject.HasComponent<UIRootScale>() || false == root.gameObject.GetComponent<UIRootScale>().hasChangedScale) {
                return false;
            }
            return true;
        };
        // Resets the transform to the origin and unit scale, which Perform later replaces with the
        // stored position and scale. Calling GetAnchor for all nine sides creates any anchor not
        // yet in the Root's map.
        prepareDelegate += () =>{
            transform.localPosition = Vector3.zero;
            transform.localScale    = Vector3.one;
            GetAnchor(Anchor.Side.BottomCenter);
            GetAnchor(Anchor.Side.BottomLeft);
            GetAnchor(Anchor.Side.BottomRight);
            GetAnchor(Anchor.Side.MiddleCenter);
            GetAnchor(Anchor.Side.MiddleLeft);
            GetAnchor(Anchor.Side.MiddleRight);
            GetAnchor(Anchor.Side.TopCenter);
            GetAnchor(Anchor.Side.TopLeft);
            GetAnchor(Anchor.Side.TopRight);
            return true;
        };
        // Must come after the previous step: it waits until every anchor in the shared map reports
        // performed, including anchors registered by other containers. An empty map passes at
        // once.
        prepareDelegate += () =>{
            Root root = GameObject.Find("Root").GetComponent<Root>();
            foreach (KeyValuePair<Anchor.Side, Anchor> keyValuePair in root.anchorMap) {
                if (false == keyValuePair.Value.performed) {
                    return false;
                }
            }
            return true;
        };
        // A list is checked only if it is non-empty, and the first resource kind that is not ready
        // returns false. For example, with both atlases loaded but one texture pending, the atlas
        // check passes and the texture check stops the step.
        prepareDelegate += () =>{
            if (0 < prepareAtlasList.Count) {
                if (false == ResourceLoader.instance.IsReadyAtlases(prepareAtlasList)) {
                    return false;
                }
            }
            if (0 < prepareTextureList.Count) {
                if (false == ResourceLoader.instance.IsReadyTextures(prepareTextureList)) {
                    return false;
                }
            }
            if (0 < prepareAudioClipBGMList.Count) {
                if (false == ResourceLoader.instance.IsReadyAudioClips(ResourceInformation.AudioClipType.BGM, prepareAudioClipBGMList)) {
                    return false;
                }
            }
            if (0 < prepareAudioClipSEList.Count) {
                if (false == ResourceLoader.instance.IsReadyAudioClips(ResourceInformation.AudioClipType.SE, prepareAudioClipSEList)) {
                    return false;
                }
            }
            if (0 < prepareAudioClipVoiceList.Count) {
                if (false == ResourceLoader.instance.IsReadyAudioClips(ResourceInformation.AudioClipType.Voice, prepareAudioClipVoiceList)) {
                    return false;
                }
            }
            if (0 < prepareAudioClipCustomList.Count) {
                if (false == ResourceLoader.instance.IsReadyAudioClips(ResourceInformation.AudioClipType.Custom, prepareAudioClipCustomList)) {
                    return false;
                }
            }
            return true;
        };
        base.Prepare();
    }

    /// <summary>
    /// Runs the inherited perform first, then applies the stored position and scale over the zero
    /// and one values set in Prepare.
    /// </summary>
    public override IEnumerator Perform()
    {
        yield return StartCoroutine(base.Perform());

        transform.localPosition     = position;
        transform.localScale        = scale;
    }

    public override void OnDestroy()
    {
        // Root may already be gone, for example while the scene is torn down, so both the object
        // and its Root component are checked before this container's key event handlers are
        // removed.
        if (null != GameObject.Find("Root") && null != GameObject.Find("Root").GetComponent<Root>()) {
            GameObject.Find("Root").GetComponent<Root>().keyEventManager.RemoveKeyEventHandlersByComponent(this);
        }
        base.OnDestroy();
    }

    #endregion

    #region Utility

    /// <summary>
    /// Returns the anchor for a side and creates it on first request. If the Anchors holder is
    /// missing, it is made under Root/Camera. Each new anchor is named after its side and records
    /// this container and the side. Later calls from any container get that same anchor, and its
    /// container field still points to the first caller.
    /// </summary>
    public Anchor GetAnchor(Anchor.Side anchorSide)
    {
        Root root = GameObject.Find("Root").GetComponent<Root>();

        GameObject anchors = GameObject.Find("Root/Camera/Anchors");
        if (null == anchors) {
            anchors                     = new GameObject("Anchors");
            anchors.transform.parent    = GameObject.Find("Root/Camera").transform;
            anchors.transform.localPosition = Vector3.zero;
            anchors.transform.localScale    = Vector3.one;
        }

        if (false == root.anchorMap.ContainsKey(anchorSide)) {
            GameObject gameObject       = new GameObject(anchorSide.ToString());
            gameObject.transform.parent             = anchors.transform;
            gameObject.transform.localPosition      = Vector3.zero;
            gameObject.transform.localScale         = Vector3.one;
            root.anchorMap[anchorSide]      = gameObject.AddComponentOnce<Anchor>();
            root.anchorMap[anchorSide].container    = this;
            root.anchorMap[anchorSide].side         = anchorSide;
        }

        return root.anchorMap[anchorSide];
    }
    public T Instantiate<T>() where T : ZennoVik.Component.Base {
        return Instantiate<T>(Anchor.Side.MiddleCenter);
    }
    /// <summary>
    /// The base instantiation builds the component first; its target anchor is set afterwards and
    /// is created on demand through GetAnchor.
    /// </summary>
    public T Instantiate<T>(Anchor.Side anchorSide) where T : ZennoVik.Component.Base {
        T t = base.Instantiate<T>();
        t.targetAnchor = GetAnchor(anchorSide);

        return t;
    }

    /// <summary>
    /// The topPanelType argument is ignored; both obsolete overloads forward to the anchor-based
    /// versions.
    /// </summary>
    [Obsolete("This method is obsoleted because the `TopPanel` has been discontinued.")]
    public T Instantiate<T>(TopPanel.Type topPanelType) where T : ZennoVik.Component.Base {
        return Instantiate<T>(Anchor.Side.MiddleCenter);
    }
    [Obsolete("This method is obsoleted because the `TopPanel` has been discontinued.")]
    public T Instantiate<T>(TopPanel.Type topPanelType, Anchor.Side anchorSide) where T : ZennoVik.Component.Base {
        return Instantiate<T>(anchorSide);
    }

    #endregion
}
}
