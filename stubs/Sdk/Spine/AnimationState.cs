// Stand-in for spine-csharp's AnimationState: tracks of animations moved on by time, with the Complete event.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = _data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new System.ArgumentException("Animation not found: " + animationName, "animationName");
            }
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            // The new entry replaces the old at once; spine-csharp mixes from the old entry and
            // raises Interrupt and End events, which this stub does not have.
            _tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public void Update(float deltaTime)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry entry = _tracks[i];
                if (entry != null && entry.Advance(deltaTime) && Complete != null)
                {
                    Complete(entry);
                }
            }
        }
    }
}
