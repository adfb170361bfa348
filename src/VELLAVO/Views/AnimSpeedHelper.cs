/*
 * Collects Animation components from its own object, its children or both, then sets the speed or
 * the normalized position of each one's default clip, or reports the length of the first such
 * clip. Init must run first, because until then the list is empty: the setters do nothing and the
 * length is 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Views
{
    // 调整节点上动画的播放速度和进度（如倒计时圈按剩余时间播放）
    public class AnimSpeedHelper : MonoBehaviour
    {
        public enum EM_ComponentStyle
        {
            SelfOnly,
            ChildOnly,
            SelfAndChild,
        }

        private readonly List<Animation> _anims = new List<Animation>();

        /// <summary>
        /// Rebuilds the list from scratch on each call. Children are searched including inactive
        /// ones, and an Animation on this object itself is skipped there, so SelfAndChild never
        /// lists it twice.
        /// </summary>
        public void Init(EM_ComponentStyle style)
        {
            _anims.Clear();
            if (style != EM_ComponentStyle.ChildOnly)
            {
                Animation self = GetComponent<Animation>();
                if (null != self)
                {
                    _anims.Add(self);
                }
            }
            if (style != EM_ComponentStyle.SelfOnly)
            {
                foreach (Animation anim in GetComponentsInChildren<Animation>(true))
                {
                    if (anim.gameObject != gameObject)
                    {
                        _anims.Add(anim);
                    }
                }
            }
        }

        // 动画片段的时长(取第一个)
        public float GetAnimClipSecs()
        {
            foreach (Animation anim in _anims)
            {
                if (null != anim && null != anim.clip)
                {
                    return anim.clip.length;
                }
            }
            return 0f;
        }

        public void SetSpeed(float speed)
        {
            foreach (Animation anim in _anims)
            {
                if (null != anim && null != anim.clip)
                {
                    // Only the state of the default clip changes. For example, a 2 s clip at speed
                    // 0.2 plays over 10 s.
                    anim[anim.clip.name].speed = speed;
                }
            }
        }

        // 跳到进度 pos(0~1)
        public void SetAniPlayState(float pos)
        {
            foreach (Animation anim in _anims)
            {
                if (null != anim && null != anim.clip)
                {
                    anim[anim.clip.name].normalizedTime = pos;
                }
            }
        }
    }
}
