/*
 * Drives one seat's role-skill widgets: the icon, a pooled skill-description panel, the settlement
 * text and the Animation clips for skill gain, success and failure. Init must run first to find
 * the child parts by path; later calls check each part for null and do nothing for one that was
 * not found. Reset stops pending delayed animations, hides the description and clears the
 * settlement text, so a seat can be reused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 座位上的角色技能：技能图标、技能描述面板(AkSkillDescPanel)、结算时技能生效/失败的动画
    public class AKSeatUISkillPart : MonoBehaviour
    {
        private const string C_PATH_ICON = "Image_Icon/Image";
        private const string C_PATH_ACCOUNT_TEXT = "Settlement_Skill/Text";
        private const string C_RES_DESC_PANEL = "AkSkillDescPanel";

        private const string C_ANIM_GAINING = "Skill_Gaining";
        private const string C_ANIM_GAINING_CRIT = "Skill_Gaining_Crit";
        private const string C_ANIM_SUCCESS = "Skill_Success";
        private const string C_ANIM_FAILURE = "Skill_Failure";

        private Image _imgIcon;
        private Text _textAccount;
        private Animation _anim;
        private AKSeatUISkillDescPart _descPart;

        public void Init(int seatIndex)
        {
            Transform tfIcon = transform.Find(C_PATH_ICON);
            _imgIcon = null != tfIcon ? tfIcon.GetComponent<Image>() : null;
            Transform tfAccount = transform.Find(C_PATH_ACCOUNT_TEXT);
            _textAccount = null != tfAccount ? tfAccount.GetComponent<Text>() : null;
            _anim = GetComponent<Animation>();

            // The description panel is created only on the first Init, so calling Init again on a
            // reused seat adds no extra panel; its seat index is set only then.
            if (null == _descPart)
            {
                GameObject goDesc = GameObjectPool.CreateChildObj(C_RES_DESC_PANEL, transform);
                if (null != goDesc)
                {
                    _descPart = goDesc.GetComponent<AKSeatUISkillDescPart>();
                    if (null == _descPart)
                    {
                        // Added at runtime when the pooled object lacks the component.
                        _descPart = goDesc.AddComponent<AKSeatUISkillDescPart>();
                    }
                    _descPart.Init(seatIndex);
                    goDesc.SetActive(false);
                }
            }
        }

        public void Reset()
        {
            StopAllCoroutines();
            SetSkillDescStatus(false);
            if (null != _textAccount)
            {
                _textAccount.text = string.Empty;
            }
        }

        // 显示/隐藏技能描述面板
        public void SetSkillDescStatus(bool bShow)
        {
            // Returns early when the panel is already in the requested state, so Show or Hide runs
            // only on a real change.
            if (null == _descPart || _descPart.gameObject.activeSelf == bShow)
            {
                return;
            }
            if (bShow)
            {
                _descPart.Show();
            }
            else
            {
                _descPart.Hide();
            }
        }

        public void InitSkillInfo(string skillName, string skillIconUrl, int starLevel, int level, AkSkillDescDetailApi descDetail)
        {
            // An empty URL keeps the current icon instead of clearing it.
            if (null != _imgIcon && !string.IsNullOrEmpty(skillIconUrl))
            {
                LocalImageLoader.GetInstance().LoadImageTexture(_imgIcon, skillIconUrl, EM_LocalLoaderType.ItemImg);
            }
            if (null != _descPart)
            {
                _descPart.SetSkillInfo(skillName, starLevel, level, descDetail);
            }
        }

        public void RefreshSkillInfo(AkSkillDescApi info)
        {
            if (null != info && null != _descPart)
            {
                _descPart.RefreshSkillDesc(info.v_SkillDescDetail);
            }
        }

        // 结算时的技能结果说明
        public void SetAccountSkillInfo(AkSkillResultDetail info)
        {
            if (null != info && null != _textAccount)
            {
                _textAccount.text = info.v_SkillInfoDesc;
            }
        }

        public void PlayGainingAnim(bool isCrit)
        {
            PlayAnim(isCrit ? C_ANIM_GAINING_CRIT : C_ANIM_GAINING);
        }

        public void DelayPlaySkillSuccessAnim(float delayTime)
        {
            // Plays at once when there is no delay or the object is inactive, because a coroutine
            // cannot start on an inactive object.
            if (delayTime <= 0 || !gameObject.activeInHierarchy)
            {
                PlayAnim(C_ANIM_SUCCESS);
                return;
            }
            // Reset's StopAllCoroutines cancels this pending play.
            StartCoroutine(DelayPlayAnim(C_ANIM_SUCCESS, delayTime));
        }

        public void PlaySkillFailureAnim()
        {
            PlayAnim(C_ANIM_FAILURE);
        }

        private IEnumerator DelayPlayAnim(string clipName, float delayTime)
        {
            yield return Yielders.GetWaitForSeconds(delayTime);
            PlayAnim(clipName);
        }

        private void PlayAnim(string clipName)
        {
            if (null != _anim)
            {
                // Play with the default mode stops other clips in the same layer, so the new clip
                // replaces the one running.
                _anim.Play(clipName);
            }
        }
    }
}
