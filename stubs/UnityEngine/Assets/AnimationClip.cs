// Stand-in for Unity's AnimationClip: a blank clip (no curves) with a name, a length and a wrap mode.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; internal set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>A blank clip has no curves, so sampling changes nothing.</summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
