// Stand-in for spine-unity's SkeletonDataAsset: the asset of a skeleton, here always blank.
using Spine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        private SkeletonData _skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                _skeletonData = new SkeletonData { Name = name };
            }
            return _skeletonData;
        }
    }
}
