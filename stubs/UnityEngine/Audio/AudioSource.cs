// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its settings and whether it is playing; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        // Unscaled times at which the clip started by Play and the last PlayOneShot end.
        private bool playing;
        private float playEnd;
        private float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public float spatialBlend { get; set; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        // True from Play until the clip's length (at this pitch) has passed, for ever when looping, until Stop.
        public bool isPlaying =>
            playing && (loop || Time.unscaledTime < playEnd) || Time.unscaledTime < oneShotEnd;

        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            playEnd = Time.unscaledTime + Duration(clip);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + Duration(clip));
        }

        private float Duration(AudioClip played) => pitch == 0f ? float.PositiveInfinity : played.length / Mathf.Abs(pitch);
    }
}
