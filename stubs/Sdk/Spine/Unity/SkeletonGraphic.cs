// Stand-in for spine-unity's SkeletonGraphic: plays its blank skeleton's animations by time and raises Complete.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        /// <summary>
        /// Ignored in this stub; spine-unity flips the skeleton by it when initialising.
        /// </summary>
        public bool initialFlipX;

        private SkeletonData _skeletonData;
        private Spine.AnimationState _state;

        public SkeletonData SkeletonData
        {
            get { return _skeletonData; }
        }

        public Spine.AnimationState AnimationState
        {
            get { return _state; }
        }

        private void Awake()
        {
            if (_state == null)
            {
                Initialize(false);
            }
        }

        public void Initialize(bool overwrite)
        {
            if (_state != null && !overwrite)
            {
                return;
            }
            if (skeletonDataAsset == null)
            {
                // The skeleton art is scene content, not written: a blank asset stands in for it.
                skeletonDataAsset = new SkeletonDataAsset { name = name };
            }
            _skeletonData = skeletonDataAsset.GetSkeletonData(false);
            _state = new Spine.AnimationState(_skeletonData);
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                _state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        public void Update()
        {
            if (_state != null)
            {
                // Only the state advances here; spine-unity scales the time by its timeScale and
                // also rebuilds the mesh.
                _state.Update(Time.deltaTime);
            }
        }
    }
}
