/*
 * Shows an award built from a day count and a coin count. SetAwardInfo fills the description, the
 * count and the icon from a RecallAwardInfo and keeps that info. The receive button then passes
 * the stored info to a reward view by dispatching "ShowReceiveRewardView". Init must run first,
 * because it caches the child widgets and wires both buttons that the other methods use. Closing
 * this window, or confirming in the dispatched reward view, fades this window out.
 */
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    public class RecallAwardWindow : UIView
    {
        private Button _closeBtn;
        private Text _descText;
        private Text _childCountText;
        private Button _receiveBtn;
        private Image _iconImg;

        /// <summary>
        /// Set only by SetAwardInfo with non-null input; until then the receive button does nothing
        /// beyond playing its sound.
        /// </summary>
        private RecallAwardInfo _recallAwardInfo;

        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _closeBtn = GetChildUIButton("Panel/Button_Close");
            _descText = GetChildUIText("Panel/Image_Text_Bg/Text");
            _childCountText = GetChildUIText("Panel/Image_Icon_Bg/Text_Number");
            _receiveBtn = GetChildUIButton("Panel/Button_Receive");
            _iconImg = GetChildUIImage("Panel/Image_Icon_Bg/Image_Icon");
            InitClick();
        }

        private void InitClick()
        {
            _closeBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                FadeOut(false);
            });

            _receiveBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");

                if (_recallAwardInfo==null)
                {
                    return;
                }

                // The reward view gets one entry carrying the stored coin count and icon URL; its
                // confirm callback closes this window, so this window stays open beneath it until
                // then.
                CommonRewardWindow windowInfo = new CommonRewardWindow();
                CommonRewardInfo rewarInfo = new CommonRewardInfo();
                
                rewarInfo.m_type = "1";
                rewarInfo.count = _recallAwardInfo._coinCount;
                rewarInfo.m_url = _recallAwardInfo._imgUrl;
                windowInfo.m_rewardList.Add(rewarInfo);
                windowInfo._confirmBtnEvent = () =>
                {
                    FadeOut(false);
                };

                this.dispatcher.Dispatch("ShowReceiveRewardView", windowInfo);
               
            });
        }

        public void SetAwardInfo(RecallAwardInfo info)
        {
            // Null input is ignored, leaving the texts, icon and stored info from any earlier
            // call.
            if (info==null)
            {
                return;
            }
            _recallAwardInfo = info;
            _descText.text = string.Format(LocalizationManager.Instance().GetLocalizationText("RecallAwardContent"), info._unLoginDays,
                info._coinCount.GetFormatSize());
            _childCountText.text = info._coinCount.GetFormatSize();
            
            // Hidden first so it appears only once a sprite is found in the cache or the load
            // callback reports success; an empty URL or a failed load leaves it hidden.
            _iconImg.gameObject.SetActive(false);
            if (string.IsNullOrEmpty(info._imgUrl))
            {
                Debug.LogError("MessageItemView._showRewardIcon,rewardUrl is null!");
            }
            else
            {        
                string pictureName = LocalImageLoader.GetPictureNameByUrl(info._imgUrl);
                Sprite icon = AssetCacheManager.Instance().LoadSpriteWithCache(pictureName);
                if (null != icon)
                {
                    _iconImg.sprite = icon;
                    _iconImg.preserveAspect = true;
                    _iconImg.gameObject.SetActive(true);
                }
                else
                {
                    LocalImageLoader.GetInstance().LoadImageTexture(_iconImg, info._imgUrl, EM_LocalLoaderType.ItemImg,
                        (img, ret) =>
                        {            
                            if (ret==true)
                            {
                                _iconImg.gameObject.SetActive(true);
                            }
                        });
                }
            }             
        }
        }
}
