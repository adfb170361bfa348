// Stand-in for spine-csharp's TrackEntry: one animation playing on one track.
namespace Spine
{
    public class TrackEntry
    {
        // Animation time at the last update; below zero before the first.
        internal float _animationLast = -1f;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            AnimationStart = 0f;
            AnimationEnd = animation.duration;
        }

        public int TrackIndex { get; private set; }

        public Animation Animation { get; private set; }

        public bool Loop { get; set; }

        public float TrackTime { get; set; }

        public float AnimationStart { get; set; }

        public float AnimationEnd { get; set; }

        // True when this step reached the end of the animation (each pass, if it loops).
        internal bool Advance(float deltaTime)
        {
            float length = AnimationEnd - AnimationStart;
            float last = _animationLast;
            TrackTime += deltaTime;
            _animationLast = TrackTime;
            if (!Loop)
            {
                return TrackTime >= length && last < length;
            }
            if (length <= 0f)
            {
                return true;
            }
            if (last < 0f)
            {
                return TrackTime >= length;
            }
            return System.Math.Floor(TrackTime / length) > System.Math.Floor(last / length);
        }

        public override string ToString()
        {
            return Animation == null ? "<none>" : Animation.Name;
        }
    }
}
