/*
 * Runs several child UIAnimations as one. Showing activates this object, starts every listed child
 * with its own delay, and returns their tasks combined in a MultiCombSyncTask. Hiding runs a
 * coroutine that starts the children's hides, waits for all of them, and then deactivates or
 * destroys this object before finishing its own task. When the hide list is empty, the show list's
 * children are hidden instead, with no delays.
 */
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Common
{
    public class UIGroupAnimation : UIAnimation
    {
        [System.Serializable]
        public class AnimationItem
        {
            public UIAnimation uiAnimation;
            public float delayTime;
        }

        [SerializeField]
        public List<AnimationItem> _showAnimationGroup = new List<AnimationItem>();
        [SerializeField]
        public List<AnimationItem> _hideAnimationGroup = new List<AnimationItem>();

        /// <summary>
        /// Only the per-item delays apply; this method's delayTime argument is not used. A child
        /// that returns null contributes a null task to Add.
        /// </summary>
        public override CoroutineSynTask ShowAnimation(float delayTime = 0)
        {
            this.gameObject.SetActive(true);

            MultiCombSyncTask task = MultiCombSyncTask.Create();
            for (int i = 0; i < _showAnimationGroup.Count; i++)
            {
                AnimationItem item = _showAnimationGroup[i];
                task.Add(item.uiAnimation.ShowAnimation(item.delayTime));
            }

            return task;
        }

        /// <summary>
        /// Returns null when this object is already inactive. The delayTime argument is ignored,
        /// and the work runs in HideComboAnimation.
        /// </summary>
        public override CoroutineSynTask HideAnimation(float delayTime = 0, bool isNeedDestroy = false)
        {
            if (this.gameObject.activeInHierarchy == false)
            {
                return null;
            }

            CoroutineSynTask task = CoroutineSynTask.Create();
            StartCoroutine(HideComboAnimation(task, isNeedDestroy));

            return task;
        }

        /// <summary>
        /// Returns the longest delay plus duration across the show list: items of 0.2 s + 0.5 s and
        /// 0 s + 0.6 s give 0.7 s.
        /// </summary>
        public override float GetDurationTime()
        {
            float maxTime = 0f;
            for (int i = 0; i < _showAnimationGroup.Count; i++)
            {
                AnimationItem item = _showAnimationGroup[i];
                float temp = item.delayTime + item.uiAnimation.GetDurationTime();
                if (temp > maxTime)
                {
                    maxTime = temp;
                }
            }

            return maxTime;
        }

        private IEnumerator HideComboAnimation(CoroutineSynTask task, bool isNeedDestory)
        {
            MultiCombSyncTask waitTask = MultiCombSyncTask.Create();

            if (_hideAnimationGroup.Count > 0)
            {
                for (int i = 0; i < _hideAnimationGroup.Count; i++)
                {
                    AnimationItem item = _hideAnimationGroup[i];
                    waitTask.Add(item.uiAnimation.HideAnimation(item.delayTime, isNeedDestory));
                }
            }
            else
            {
                for (int i = 0; i < _showAnimationGroup.Count; i++)
                {
                    AnimationItem item = _showAnimationGroup[i];
                    // The fallback passes isNeedDestory to every child, so destroying the group
                    // destroys those children too.
                    waitTask.Add(item.uiAnimation.HideAnimation(isNeedDestory));
                }
            }

            // Waits here until the combined child task reports completion.
            yield return waitTask;

            if (isNeedDestory == true)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }

            task.Finish();
        }
    }
}
