// Stand-in for the engine's VideoPlayer: there is no decoder, so a video file that exists "plays" for a fixed
// placeholder length and then fires loopPointReached; a missing file reports an error, as the engine does.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoAspectRatio
    {
        FitVertically,
        FitHorizontally
    }

    public sealed class VideoPlayer : Behaviour
    {
        // Placeholder length of every video, in seconds of the simulated clock.
        public const float PlaceholderLength = 3f;

        public delegate void EventHandler(VideoPlayer source);

        static readonly List<VideoPlayer> playing = new List<VideoPlayer>();
        float endsAt;

        public event EventHandler loopPointReached;

        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public ushort controlledAudioTrackCount { get; set; }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        public void Play()
        {
            string path = url != null && url.StartsWith("file://") ? url.Substring(7) : url;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("VideoPlayer cannot play url : " + url);
                return;
            }
            Debug.Log("[Video] plays " + url);
            endsAt = Time.time + PlaceholderLength;
            if (!playing.Contains(this))
            {
                playing.Add(this);
            }
        }


        internal static void Progress()
        {
            foreach (VideoPlayer vp in playing.ToArray())
            {
                if (!vp || !vp.gameObject.activeInHierarchy)
                {
                    playing.Remove(vp);
                    continue;
                }
                if (Time.time >= vp.endsAt)
                {
                    playing.Remove(vp);
                    if (vp.loopPointReached != null)
                    {
                        vp.loopPointReached(vp);
                    }
                }
            }
        }
    }
}
