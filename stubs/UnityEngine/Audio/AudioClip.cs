// Stand-in for UnityEngine.AudioClip (Unity engine): a named length of silence.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int samples;
        private int frequency;

        private AudioClip()
        {
        }

        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The channel count is dropped here, unlike Unity, whose clip keeps it.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }
}
