/*
 * Shows a reward popup. Init caches the text label and the Animation and hides the object.
 * PlayAnimation fills in the reward text, shows the object, plays a sound and starts a coroutine
 * that plays the clip once and hides the object afterwards. It returns the clip length so callers
 * can wait for it. StopAnimation cancels that coroutine and hides the popup at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    public class SignInAwardTipsRewardView : MonoBehaviour
    {
        private Text _awardText;
        public Animation m_aniAppear;
        private Coroutine _animCoroutine;

        public void Init()
        {
            _awardText = transform.Find("Panel/Item_Prize1/Text_Chip").GetComponent<Text>();
            m_aniAppear = GetComponent<Animation>();
            if (null != m_aniAppear)
            {
                m_aniAppear.Stop();
            }
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns 0.01 without showing anything when info is null or its description is empty.
        /// Otherwise it returns the clip length.
        /// </summary>
        public float PlayAnimation(CommonRewardInfo info)
        {
            float duration = 0.01f;
            if (null == info || string.IsNullOrEmpty(info.m_desc))
            {
                Debug.LogError("AkActivityTipRewardView.RefreshRewardContent failed!");
                return duration;
            }
            if (_awardText != null)
            {
                _awardText.text = info.m_desc;
            }

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            SoundManager.Instance().PlayActionSound("Common_EffectReward");

            _animCoroutine = StartCoroutine(ShowAnimation_i());
            duration = m_aniAppear.clip.length;
            return duration;
        }

        private IEnumerator ShowAnimation_i()
        {
            if (null == m_aniAppear)
            {
                yield break;
            }
            m_aniAppear.Stop();
            m_aniAppear.Rewind();
            m_aniAppear.Play();
            // The object is deactivated only after waiting the full clip length.
            yield return Yielders.GetWaitForSeconds(m_aniAppear.clip.length);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps the object hidden and the animation rewound to its start, so the next
        /// PlayAnimation begins from the first frame.
        /// </summary>
        public void StopAnimation()
        {
            if (null != _animCoroutine)
            {
                StopCoroutine(_animCoroutine);
                _animCoroutine = null;
            }
            if (null != m_aniAppear)
            {
                m_aniAppear.Stop();
                m_aniAppear.Rewind();
            }
            gameObject.SetActive(false);
        }
    }
}
