// Stand-in for the engine's renderer, audio and particle components (no drawing, no sound: the state the
// scripts read back; an AudioSource plays a clip for its length).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material material
        {
            get { return mat ?? (mat = new Material((Shader)null)); }
            set { mat = value; }
        }

        public Material sharedMaterial
        {
            get { return mat; }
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

        // Host side: every clip that was started, for a reader of the run.
        public static readonly List<string> played = new List<string>();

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
                played.Add(clip.name);
                Debug.Log("[Audio] " + gameObject.name + " plays " + clip.name + (loop ? " (loop)" : ""));
            }
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
            {
                played.Add(oneShot.name);
                Debug.Log("[Audio] " + gameObject.name + " plays " + oneShot.name);
            }
        }

        public void Stop() { startedAt = -1f; }
        public void Pause() { startedAt = -1f; }
    }
}
