/*
 * Shows one shop role's name, prices and picture in a popup, and when the user confirms it closes
 * and dispatches an event chosen by the caller. A caller gets a builder from WindowInfo, chains
 * SetRoleInfo, OKEvent and OKParameter on it, and passes it to SetWindowInfo, which stores it and
 * fills the widgets through SetDetailInfo. Init must run before SetWindowInfo, because it looks up
 * the child widgets that SetDetailInfo writes to. The role picture loads asynchronously, and
 * LoadImgCallBack swaps out the placeholder icon only when the load succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class RoleDetailView : UIView
    {
        private Image _roleIcon;
        private Image _defaultIcon;
        private GameObject _pastPriceGo;
        private GameObject _curPriceGo;
        private Text _roleName;
        private Text _pastPrice;
        private Text _curPrice;
        private Button _comfirmBtn;

        /// <summary>
        /// Role taken from the window info in SetWindowInfo.
        /// </summary>
        private TFShopRoleInfo _roleInfo;
        /// <summary>
        /// 窗口参数对象
        /// </summary>
        private IRoleDetailWindowInfo _windowInfo;
        /// <summary>
        /// Returns a new builder with no role and no confirm event, so settings from one popup do
        /// not carry over to the next.
        /// </summary>
        public static IRoleDetailWindowInfo WindowInfo()
        {
            return new RoleDetailViewInfo();
        }

        internal void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _roleIcon = GetChildUIImage("Panel/Image_Role_BG/Image_Role_Texture");
            _defaultIcon = GetChildUIImage("Panel/Image_Role_BG/Image_Icon");
            _roleName = GetChildUIText("Panel/Image_Role_BG/Text_Name");
            _pastPriceGo = GetChildGameObject("Panel/Commodity_information/Price/Text_Price");
            _curPriceGo = GetChildGameObject("Panel/Commodity_information/Price/Text_Favorable_Price");
            _pastPrice = GetChildUIText("Panel/Commodity_information/Price/Text_Price/Text_unit");
            _curPrice = GetChildUIText("Panel/Commodity_information/Price/Text_Favorable_Price/Text_unit");
            // The close button only plays a sound and fades out; it never dispatches the confirm
            // event.
            GetChildUIButton("Panel/button_Close").onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow, playAtSameTime: true);
                this.FadeOut();
            });
            _comfirmBtn = GetChildUIButton("Panel/button");
            // The confirm button fades the window out first and then dispatches, so the event goes
            // out even though the popup is already closing.
            _comfirmBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow, playAtSameTime: true);
                this.FadeOut();
                // With no window info or no configured event, confirming just closes the popup.
                if (_windowInfo == null || _windowInfo._confirmEvent == null)
                {
                    return;
                }
                // The payload is passed only when OKParameter supplied one; otherwise only the
                // event type is dispatched.
                if (_windowInfo._confirmEvent.data != null)
                {
                    dispatcher.Dispatch(_windowInfo._confirmEvent.type, _windowInfo._confirmEvent.data);
                }
                else
                {
                    dispatcher.Dispatch(_windowInfo._confirmEvent.type);
                }
            });
            // A Button is added to the background mask at runtime so that a tap outside the panel
            // also closes the popup, with false passed as the destroy flag.
            var gameObject = GetChildGameObject("BackMask");
            Button mask = gameObject.AddComponent<Button>();
            if (mask != null)
                mask.onClick.AddListener(()=>{
                    SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow, playAtSameTime: true);
                    this.FadeOut(false);
                });
        }

        /// <summary>
        /// info must be non-null and should carry a role, because SetDetailInfo reads the role's
        /// fields without a null check.
        /// </summary>
        public void SetWindowInfo(IRoleDetailWindowInfo info)
        {
            _windowInfo = info;
            _roleInfo = info._roleBaseInfo;
            SetDetailInfo(_roleInfo);
        }

        public void SetDetailInfo(TFShopRoleInfo roleInfo)
        {
            // An empty, "0" or "100" discount means no discount, so only the current price is
            // shown; for example, "80" shows both the original and the discounted price.
            if(string.IsNullOrEmpty(roleInfo.DiscountInfo) || roleInfo.DiscountInfo.Equals("0") || roleInfo.DiscountInfo.Equals("100"))
            {
                _pastPriceGo.SetActive(false);
                _curPriceGo.SetActive(true);
            }
            else 
            {
                _pastPriceGo.SetActive(true);
                _curPriceGo.SetActive(true);
            }
            // Both price texts are filled even when the original-price object is hidden.
            _pastPrice.text = roleInfo.RolePrice;
            _curPrice.text = roleInfo.DiscountPrice ;
            _roleName.text = roleInfo.RoleName;
            // With no image URL, nothing is loaded and both icon objects keep whatever active
            // state they already had.
            if (!string.IsNullOrEmpty(roleInfo.RoleImgUrl))
            {
                // The placeholder is shown while the texture loads; the callback hides it on
                // success.
                _defaultIcon.gameObject.SetActive(true);

                // The full URL joins the configured image host with the role's relative image
                // path.
                var url = StringBuilderHelper.GetPathString(ConfigManager.Instance().GetHostConfig()._imageGetHost, roleInfo.RoleImgUrl);
                LocalImageLoader.GetInstance().LoadImageTexture(_roleIcon, url, EM_LocalLoaderType.ItemImg, LoadImgCallBack);

            }

        }

        /// <summary>
        /// On success it activates the loaded image and hides the placeholder; on failure the
        /// placeholder stays visible.
        /// </summary>
        private void LoadImgCallBack(Image img, bool isSuccessed)
        {
            if (img != null & isSuccessed)
            {
                img.gameObject.SetActive(true);
                if (_defaultIcon != null)
                    _defaultIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 角色结算信息窗口构造器
        /// </summary>
        private class RoleDetailViewInfo : IRoleDetailWindowInfo
        {
            public TFShopRoleInfo _roleBaseInfo { get; set; }
            public IEvent _confirmEvent { get; set; }

            public RoleDetailViewInfo()
            {
                _roleBaseInfo = null;
            }

            /// <summary>
            /// Each setter returns the same builder so calls can be chained.
            /// </summary>
            public IRoleDetailWindowInfo SetRoleInfo(TFShopRoleInfo info)
            {
                _roleBaseInfo = info;
                return this;
            }

            /// <summary>
            /// The TmEvent is created lazily, so OKEvent and OKParameter can be called in either
            /// order and both fill in the same event.
            /// </summary>
            public IRoleDetailWindowInfo OKEvent(string strEventName)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }

                _confirmEvent.type = strEventName;

                return this;
            }

            public IRoleDetailWindowInfo OKParameter(object eventData)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }

                _confirmEvent.data = eventData;
                return this;
            }
        }

    }
}
