// Stand-in for Unity's ParticleSystem: plays nothing; holds whether it plays and its main module's start colour.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool _playing;
        private MinMaxGradient _startColor = Color.white;

        public bool isPlaying => _playing;

        public MainModule main => new MainModule(this);

        public void Play() { _playing = true; }

        public void Stop() { _playing = false; }

        /// <summary>As in Unity, a view of its system's settings: setting a member through a copy changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public MinMaxGradient startColor
            {
                get => _system._startColor;
                set => _system._startColor = value;
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
