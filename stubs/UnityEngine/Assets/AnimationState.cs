// Stand-in for Unity's AnimationState: a clip's play state in an Animation; its time runs while it is enabled.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        private float _time;
        private float _since;
        private bool _enabled;

        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; }
        public string name => clip.name;
        public float length => clip.length;
        public float speed { get; set; } = 1f;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (value == _enabled) return;
                _time = time;
                _since = Time.time;
                _enabled = value;
            }
        }

        public float time
        {
            // Here time is reckoned from Time.time and speed while enabled; in Unity the Animation
            // component advances it each frame.
            get => _enabled ? _time + (Time.time - _since) * speed : _time;
            set { _time = value; _since = Time.time; }
        }

        public float normalizedTime
        {
            get => length > 0 ? time / length : 0f;
            set => time = value * length;
        }

        internal bool Playing => _enabled && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || time < length);
    }
}
