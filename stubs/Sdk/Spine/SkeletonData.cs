// Stand-in for spine-csharp's SkeletonData: skeleton art is not written, so an animation asked for is made blank (no keys, no length).
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        private readonly Dictionary<string, Animation> _animations = new Dictionary<string, Animation>();

        public string Name { get; set; }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new System.ArgumentNullException("animationName");
            }
            Animation animation;
            if (!_animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, 0f);
                _animations.Add(animationName, animation);
            }
            return animation;
        }
    }
}
