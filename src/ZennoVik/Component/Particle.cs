/*
 * Shows a particle prefab, loaded by name from Resources/Particles, as a child of this object. The
 * effect is replaced whenever the name changes or preparation runs.
 */
using UnityEngine;
using ZennoVik.Tween;

namespace ZennoVik.Component {
public class Particle : Rect {

    [SerializeField]
    private string _particleName        = string.Empty;
    private ParticleSystem _particle    = null;
    public string particleName {
        get {
            return _particleName;
        }
        set {
            if (_particleName != value) {
                // Reloads at once, even before Prepare has run.
                _particleName = value;
                LoadParticle();
            }
        }
    }
    public ParticleSystem particle {
        get {
            return _particle;
        }
        set {
            if (_particle != value) {
                _particle = value;
            }
        }
    }

    #region Unity event

    #endregion

    #region Methods

    /// <summary>
    /// Prepare this instance.
    /// </summary>
    public override void Prepare()
    {
        prepareDelegate += () =>{
            LoadParticle();
	        return true;
        };
        base.Prepare();
    }

    #endregion

    #region Utility

    /// <summary>
    /// An empty name keeps the current effect. Otherwise the old particle's object is destroyed,
    /// and the new instance is reset to the local origin with unit scale and no rotation. It is
    /// placed on the layer named by layerType, and sorting is flagged for update.
    /// </summary>
    public void LoadParticle()
    {
        if (string.IsNullOrEmpty(particleName)) { return; }

        if (null != particle) {
            Destroy(particle.gameObject);
        }
        GameObject gameObject = Instantiate(Resources.Load("Particles/" + particleName, typeof(GameObject))) as GameObject;
        gameObject.transform.parent         = transform;
        gameObject.transform.localPosition  = Vector3.zero;
        gameObject.transform.localScale     = Vector3.one;
        gameObject.transform.localRotation  = Quaternion.identity;
        gameObject.layer                    = LayerMask.NameToLayer(layerType.ToString());
        particle = gameObject.GetComponent<ParticleSystem>();
        updateSorting = true;
    }
    #endregion
}
}
