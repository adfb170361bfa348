// Stand-in for Unity's AudioClip: a blank clip with a name and a length in seconds.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        public float length { get; internal set; }
    }
}
