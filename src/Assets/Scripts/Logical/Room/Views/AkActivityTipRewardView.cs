/*
 * Shows up to two reward slots, plays a sound and the appear animation, then hides itself when the
 * clip ends. Init must run first, because it caches the slot objects, texts and icons that
 * RefreshRewardContent fills, and it leaves the view hidden. Each refresh restarts the
 * ShowAnimation coroutine, so only the newest call decides when the view hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 房间活动领奖成功的奖励飘出提示(最多两个奖励)
    public class AkActivityTipRewardView : MonoBehaviour
    {
        private const int C_MAX_REWARD = 2;
        private const string C_PATH_ITEM = "Panel/Item_Prize{0}";

        private GameObject[] _items;
        private Text[] _texts;
        private Image[] _icons;
        private Animation _aniAppear;
        private Coroutine _animCoroutine;

        public void Init()
        {
            _items = new GameObject[C_MAX_REWARD];
            _texts = new Text[C_MAX_REWARD];
            _icons = new Image[C_MAX_REWARD];
            for (int i = 0; i < C_MAX_REWARD; i++)
            {
                // Slot names start at 1, so index 0 looks up Item_Prize1 and index 1 looks up
                // Item_Prize2. A missing slot leaves nulls that the later steps check for.
                Transform tfItem = transform.Find(string.Format(C_PATH_ITEM, i + 1));
                if (null == tfItem)
                {
                    continue;
                }
                _items[i] = tfItem.gameObject;
                Transform tfText = tfItem.Find("Text_Chip");
                _texts[i] = null != tfText ? tfText.GetComponent<Text>() : null;
                Transform tfIcon = tfItem.Find("Image_Icon");
                _icons[i] = null != tfIcon ? tfIcon.GetComponent<Image>() : null;
            }
            _aniAppear = GetComponent<Animation>();
            if (null != _aniAppear)
            {
                _aniAppear.Stop();
            }
            gameObject.SetActive(false);
        }

        public void RefreshRewardContent(List<CommonRewardInfo> rewards)
        {
            if (null == rewards || rewards.Count == 0)
            {
                Debug.LogError("AkActivityTipRewardView.RefreshRewardContent failed!");
                return;
            }
            for (int i = 0; i < C_MAX_REWARD; i++)
            {
                // Rewards beyond C_MAX_REWARD are ignored. With one reward, slot 1 is shown and
                // slot 2 is hidden.
                bool bShow = i < rewards.Count;
                if (null != _items[i])
                {
                    _items[i].SetActive(bShow);
                }
                if (!bShow)
                {
                    continue;
                }
                if (null != _texts[i])
                {
                    _texts[i].text = rewards[i].m_desc;
                }
                if (null != _icons[i] && !string.IsNullOrEmpty(rewards[i].m_url))
                {
                    LocalImageLoader.GetInstance().LoadImageTexture(_icons[i], rewards[i].m_url, EM_LocalLoaderType.ItemImg);
                }
            }

            // The object is activated before StartCoroutine because Unity cannot start a coroutine
            // on an inactive GameObject.
            gameObject.SetActive(true);
            SoundManager.Instance().PlayActionSound("Common_EffectReward");
            // Stopping the earlier coroutine keeps its timer from hiding this newer popup too
            // soon.
            if (null != _animCoroutine)
            {
                StopCoroutine(_animCoroutine);
            }
            _animCoroutine = StartCoroutine(ShowAnimation());
        }

        private IEnumerator ShowAnimation()
        {
            // Without an Animation component or clip, the view stays up for one second.
            float showTime = 1f;
            if (null != _aniAppear && null != _aniAppear.clip)
            {
                _aniAppear.Stop();
                // Rewind sends the clip back to its start, so a repeated show plays from the
                // beginning.
                _aniAppear.Rewind();
                _aniAppear.Play();
                showTime = _aniAppear.clip.length;
            }
            yield return Yielders.GetWaitForSeconds(showTime);
            _animCoroutine = null;
            gameObject.SetActive(false);
        }
    }
}
