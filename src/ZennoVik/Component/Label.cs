/*
 * Text widget that wraps an NGUI UILabel. It stores font size, text and effect settings, and
 * copies them into the UILabel during preparation. The label stays invisible until its draw call
 * exists.
 */
using UnityEngine;
using ZennoVik.Tween;

namespace ZennoVik.Component {
public class Label : ZennoVik.Component.Widget, IInstantiatableInWidget {
    private const string FONT_NAME = "rounded-w9";

    #region Properties

    [SerializeField]
    private int _fontSize           = 120;

    [SerializeField]
    private string _text            = string.Empty;

    [SerializeField]
    private UILabel.Effect _effectType      = UILabel.Effect.None;

    [SerializeField]
    private Color _effectColor      = Color.white;

    [SerializeField]
    private Vector2 _effectSize     = Vector2.zero;

    private UILabel _label;

    public int fontSize {
        get {
            return _fontSize;
        }
        set {
            if (_fontSize != value) {
                _fontSize = value;
            }
        }
    }

    /// <summary>
    /// Text is pushed to the UILabel at once, while font size and the effect settings take effect
    /// only when Prepare copies them.
    /// </summary>
    public string text {
        get {
            return _text;
        }
        set {
            if (_text != value) {
                _text = value;
                label.text = value;
            }
        }
    }

    public UILabel.Effect effectType {
        get {
            return _effectType;
        }
        set {
            if (_effectType != value) {
                _effectType = value;
            }
        }
    }

    public Color effectColor {
        get {
            return _effectColor;
        }
        set {
            if (_effectColor != value) {
                _effectColor = value;
            }
        }
    }

    public Vector2 effectSize {
        get {
            return _effectSize;
        }
        set {
            if (_effectSize != value) {
                _effectSize = value;
            }
        }
    }

    /// <summary>
    /// overwrite method in Rect class
    /// </summary>
    public UILabel label {
        // The UILabel is added on first access and then cached; the private setter ignores its
        // value.
        get {
            if (null == _label) {
                _label = gameObject.AddComponentOnce<UILabel>();
            }
            return _label;
        }
        private set {
            ;
        }
    }

    #endregion

    #region Unity event

    #endregion

    #region Methods

    public override void Prepare()
    {
        // Alpha starts at zero so nothing shows before the second step. Depth adds the container
        // and parent offsets. When the local z is exactly 0, it is set to minus that depth, so
        // depth 16 gives z = -16; a nonzero z is left as placed.
        prepareDelegate += () =>{
            label.alpha                 = 0f;
            // The font is loaded from Resources under Fonts on every Prepare, and ResizeFreely
            // lets the label grow to fit its text.
            label.trueTypeFont          = Resources.Load("Fonts/{0}".Sprintf(FONT_NAME), typeof(Font)) as Font;
            label.overflowMethod        = UILabel.Overflow.ResizeFreely;
            label.fontSize              = this.fontSize;
            label.depth                 = CalculateDepth(depth);
            if (0 == gameObject.transform.localPosition.z) {
                if (label.depth * -1 != gameObject.transform.localPosition.z) {
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, label.depth * -1);
                }
            }
            label.effectColor           = effectColor;
            label.effectDistance        = effectSize;
            label.effectStyle           = effectType;
            label.color                 = color;
            label.text                  = text;
            return true;
        };
        // Waits until NGUI has assigned a draw call with a Renderer, then restores the stored
        // alpha and flags sorting for update.
        prepareDelegate += () =>{
            if (null == label.drawCall || null == label.drawCall.GetComponent<Renderer>()) {
                return false;
            }
            label.alpha                 = this.alpha;
            updateSorting               = true;
            return true;
        };
        base.Prepare();
    }
    #endregion
}
}
