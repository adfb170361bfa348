// Stand-in for Unity's legacy Animation: clips by name and their play states.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing moves, but a state plays for its clip's length. On a placeholder (prefab content that is
    /// not written) a clip asked for by name is made blank.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        private AnimationClip _clip;
        private List<AnimationClip> _clips = new List<AnimationClip>();
        [NonSerialized] private List<AnimationState> _states = new List<AnimationState>();

        public AnimationClip clip
        {
            get
            {
                // On a placeholder with no clip set, the default clip becomes a blank one named
                // after this object, while Unity gives null.
                if (_clip == null && gameObject != null && gameObject.isPlaceholder) _clip = GetClip(name);
                return _clip;
            }
            set
            {
                _clip = value;
                if (value != null && !_clips.Contains(value)) _clips.Add(value);
            }
        }

        public bool isPlaying => _states.Exists(s => s.Playing);

        public AnimationState this[string name] => State(name);

        public AnimationClip GetClip(string name)
        {
            foreach (var c in _clips) if (c != null && c.name == name) return c;
            if (gameObject == null || !gameObject.isPlaceholder) return null;
            var blank = new AnimationClip { name = name };
            _clips.Add(blank);
            return blank;
        }

        private AnimationState State(string name)
        {
            foreach (var s in _states) if (s.name == name) return s;
            var c = GetClip(name);
            if (c == null) return null;
            var state = new AnimationState(c);
            _states.Add(state);
            return state;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            var state = State(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (var s in _states) if (s != state) { s.enabled = false; s.time = 0; }
            state.enabled = true;
            state.time = 0;
            return true;
        }

        public void Stop()
        {
            foreach (var s in _states) { s.enabled = false; s.time = 0; }
        }

        public void Stop(string name)
        {
            var s = State(name);
            if (s != null) { s.enabled = false; s.time = 0; }
        }

        public void Rewind()
        {
            foreach (var s in _states) s.time = 0;
        }

        public void Rewind(string name)
        {
            var s = State(name);
            if (s != null) s.time = 0;
        }

        /// <summary>Blank clips have no curves, so sampling changes nothing.</summary>
        public void Sample() { }
    }
}
