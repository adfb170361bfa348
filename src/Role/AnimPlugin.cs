/*
 * Plays animation states on a role model's Animator, using the EM_RoleAnimType names as state
 * names, and tracks the current state and when it should end from the length of the clip with the
 * same name. Update switches back to the configured idle state once a non-idle animation's time is
 * up. Init must be called with the model first, because without an Animator every play call is
 * ignored. An idle animation counts as playing for as long as it stays current.
 */
using UnityEngine;
using VELLAVO.Manager;

namespace VELLAVO.Role
{
    // 角色模型的动作播放：动作播完后自动回到当前的Idle动作
    public class AnimPlugin : MonoBehaviour
    {
        /// <summary>
        /// Blend time in seconds used by CrossFade in PlayAnimation.
        /// </summary>
        private const float C_CROSS_FADE_TIME = 0.1f;

        private string m_ModelID = string.Empty;
        private Animator m_Animator;
        private EM_RoleAnimType m_IdleAnim = EM_RoleAnimType.Idle;
        private EM_RoleAnimType m_CurAnim = EM_RoleAnimType.None;
        /// <summary>
        /// The Time.time at which m_CurAnim counts as finished. It is set by SetCurrent.
        /// </summary>
        private float m_CurAnimEndTime = 0f;

        public void Init(string pModelID, GameObject pModelObject)
        {
            m_ModelID = pModelID;
            // A null model or a model with no Animator in its children leaves m_Animator null, and
            // the error is logged below.
            m_Animator = pModelObject != null ? pModelObject.GetComponentInChildren<Animator>() : null;
            if (m_Animator == null)
            {
                Debug.LogErrorFormat("AnimPlugin | no Animator on model: {0}", pModelID);
            }
            // None keeps Update doing nothing until something is played.
            m_CurAnim = EM_RoleAnimType.None;
        }

        public void Clear()
        {
            m_Animator = null;
            m_ModelID = string.Empty;
            m_IdleAnim = EM_RoleAnimType.Idle;
            m_CurAnim = EM_RoleAnimType.None;
        }

        public void SetIdleAnim(EM_RoleAnimType pType)
        {
            m_IdleAnim = pType;
        }

        public void PlayIdleAnim(EM_RoleAnimType pType)
        {
            // The idle type is set before playing so that Update treats the new animation as idle
            // and does not replace it.
            SetIdleAnim(pType);
            PlayAnimation(pType);
        }

        public bool IsPlayingIdleAnim()
        {
            return m_CurAnim == m_IdleAnim;
        }

        public void ForceToRoomIdleType()
        {
            m_IdleAnim = EM_RoleAnimType.Idle;
            // Play with normalized time 0 on layer 0 restarts Idle at once, without blending.
            PlayAnimationImmediately(EM_RoleAnimType.Idle);
        }

        // 过渡到该动作
        public void PlayAnimation(EM_RoleAnimType pType)
        {
            if (m_Animator == null)
            {
                return;
            }
            // The Animator looks the state up by name, so each enum name must match a state in the
            // controller.
            m_Animator.CrossFade(pType.ToString(), C_CROSS_FADE_TIME);
            SetCurrent(pType);
        }

        // 立即切到该动作
        public void PlayAnimationImmediately(EM_RoleAnimType pType)
        {
            if (m_Animator == null)
            {
                return;
            }
            m_Animator.Play(pType.ToString(), 0, 0f);
            SetCurrent(pType);
        }

        /// <summary>
        /// Returns the length of the first controller clip whose name equals the enum name. It
        /// returns 0 when there is no Animator, no controller or no match.
        /// </summary>
        public float GetClipLength(EM_RoleAnimType pType)
        {
            if (m_Animator == null || m_Animator.runtimeAnimatorController == null)
            {
                return 0f;
            }
            string clipName = pType.ToString();
            AnimationClip[] clips = m_Animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i] != null && clips[i].name == clipName)
                {
                    return clips[i].length;
                }
            }
            return 0f;
        }

        public bool GetIfPlayingAnim(EM_RoleAnimType pType)
        {
            if (m_CurAnim != pType)
            {
                return false;
            }
            // A non-idle animation counts as playing only until its end time; the idle one counts
            // as long as it is current.
            return pType == m_IdleAnim || Time.time < m_CurAnimEndTime;
        }

        private void SetCurrent(EM_RoleAnimType pType)
        {
            m_CurAnim = pType;
            // Example: a 1.5 s clip started at Time.time 10 ends at 11.5. A clip with length 0
            // ends at once, so the next Update returns to idle.
            m_CurAnimEndTime = Time.time + GetClipLength(pType);
        }

        private void Update()
        {
            // Nothing happens without an Animator, while idle is current, or before anything has
            // been played.
            if (m_Animator == null || m_CurAnim == m_IdleAnim || m_CurAnim == EM_RoleAnimType.None)
            {
                return;
            }
            if (Time.time >= m_CurAnimEndTime)
            {
                // PlayAnimation makes idle current, so this runs once for each finished animation.
                PlayAnimation(m_IdleAnim);
            }
        }
    }
}
