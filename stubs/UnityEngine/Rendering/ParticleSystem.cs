// Stand-in for UnityEngine.ParticleSystem (Unity engine): play/stop state and the start size; no particles.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool playing;
        private MinMaxCurve startSize = 1f;

        public bool isPlaying => playing;

        public MainModule main => new MainModule(this);

        public void Play() => playing = true;

        public void Stop() => playing = false;

        // A view of the system's main settings: setting through it changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxCurve startSize
            {
                get => system.startSize;
                set => system.startSize = value;
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) => this.constant = constant;

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
