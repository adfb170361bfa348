/*
 * Base type for show and hide animations that return a CoroutineSynTask callers can wait on. The
 * default implementations return null and a duration of zero, and subclasses override them with
 * real runs.
 */
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Common
{
    public class UIAnimation : MonoBehaviour
    {
        public virtual CoroutineSynTask ShowAnimation(float delayTime = 0)
        {
            return null;
        }
        
        public virtual CoroutineSynTask HideAnimation(float delayTime = 0, bool isNeedDestroy = false)
        {
            return null;
        }

        /// <summary>
        /// Hides with no delay by forwarding to the two-argument overload.
        /// </summary>
        public virtual CoroutineSynTask HideAnimation(bool isNeedDestroy)
        {
            return HideAnimation(0f, isNeedDestroy);
        }

        public virtual float GetDurationTime()
        {
            return 0f;
        }

        /// <summary>
        /// Stops every coroutine started by this component when it is destroyed, including runs
        /// started by subclasses.
        /// </summary>
        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
