/*
 * Base for image widgets whose picture is named by a string and drawn with an optional shader;
 * subclasses supply ChangeImage to swap the displayed image.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Tween;

namespace ZennoVik.Component {

public abstract class Image : ZennoVik.Component.Widget {
    public delegate void OnCompleteLoadImage();
    public OnCompleteLoadImage onCompleteLoadImage;

    [SerializeField]
    private string _imageName           = string.Empty;

    [SerializeField]
    private Shader _shader              = null;

    [HideInInspector]
    public bool hasLoadImage            = false;

    [HideInInspector]
    public bool hasInvokedLoadImage     = false;

    public Shader shader {
        get {
            return _shader;
        }
        set {
            if (_shader != value) {
                _shader = value;
            }
        }
    }
    /// <summary>
    /// Until hasLoadImage is set, a new name is only stored for the first load to use. After that,
    /// a changed name calls ChangeImage at once, and assigning the same name does nothing.
    /// </summary>
    public string imageName {
        get {
            return _imageName;
        }
        set {
            if (value != _imageName) {
                _imageName = value;
                if (true == hasLoadImage) {
                    ChangeImage();
                }
            }
        }
    }

    public override IEnumerator Perform()
    {
        yield return StartCoroutine(base.Perform());
    }

    protected abstract void ChangeImage ();
}
}
