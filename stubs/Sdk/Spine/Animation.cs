// Stand-in for spine-csharp's Animation: a name and a duration; the blank skeletons here have no keys.
namespace Spine
{
    public class Animation
    {
        public float duration;

        /// <summary>
        /// Accepts a null name, unlike spine-csharp, which throws.
        /// </summary>
        public Animation(string name, float duration)
        {
            Name = name;
            this.duration = duration;
        }

        public string Name { get; private set; }
    }
}
