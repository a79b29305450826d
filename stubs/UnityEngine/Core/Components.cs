// Stand-in for the engine's renderer, audio and particle components (no drawing, no sound: the state the
// scripts read back; an AudioSource plays a clip for its length).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }

        public void SetPropertyBlock(MaterialPropertyBlock block) { }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class ParticleSystem : Component
    {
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
        public float volume { get; set; }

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
    }
}
