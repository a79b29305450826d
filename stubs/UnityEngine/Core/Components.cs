// Stand-in for the engine's renderer, audio and particle components (no drawing, no sound: the state the
// scripts read back; an AudioSource plays a clip for its length).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material material
        {
            get { return mat ?? (mat = new Material((Shader)null)); }
            set { mat = value; }
        }

        internal MaterialPropertyBlock propertyBlock;

        public void SetPropertyBlock(MaterialPropertyBlock block) { propertyBlock = block; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    // The renderer the engine keeps beside every ParticleSystem (a particle prefab holds both).
    public class ParticleSystemRenderer : Renderer
    {
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        float delay;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get
            {
                if (startedAt < 0f || clip == null || destroyed)
                {
                    return false;
                }
                return loop || Time.time < startedAt + delay + clip.length;
            }
        }

        public float time { get { return startedAt < 0f ? 0f : Time.time - startedAt - delay; } }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float seconds)
        {
            startedAt = Time.time;
            delay = seconds;
            if (clip != null)
            {
                Debug.Log("[Audio] " + gameObject.name + " plays " + clip.name + (loop ? " (loop)" : ""));
            }
        }

        public void Stop() { startedAt = -1f; }
        public void Pause() { startedAt = -1f; }
    }
}
