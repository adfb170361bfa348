// Stand-in for Unity's AudioSource: holds its settings and plays nothing.
namespace UnityEngine
{
    /// <summary>
    /// It counts as playing from Play until Stop, Pause or the end of its clip (a looping clip plays on).
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private float _startedAt = -1;
        private bool _paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => _startedAt >= 0 && !_paused && clip != null && (loop || Time.unscaledTime - _startedAt < clip.length);

        public void Play()
        {
            if (clip == null) return;
            _startedAt = Time.unscaledTime;
            _paused = false;
        }

        public void Stop()
        {
            _startedAt = -1;
            _paused = false;
        }

        public void Pause() { _paused = true; }
    }
}
