/*
 * Shows one role tile inside a gift pack, with the role's name, its discounted price, an owned
 * badge and a remotely loaded picture. Init looks up the child widgets and must run before
 * SetBoxsInfo; the load callback hides the placeholder icon once the texture arrives.
 */
using strange.extensions.signal.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    /// <summary>
    /// item
    /// </summary>
    public class RoleGiftPackBox : UIView
    {
        private Image _roleIcon;
        private Image _defaultIcon;
        private Text _roleName;
        private Text _rolePirce;
        private GameObject _ownMent;

        internal void Init()
        {
            _roleIcon = GetChildUIImage("Image_Role_Texture");
            _defaultIcon = GetChildUIImage("Image_Icon");
            _roleName = GetChildUIText("Text_Name");
            _rolePirce = GetChildUIText("Text_Price");
            _ownMent = GetChildGameObject("Image_Have");
        }

        /// <summary>
        /// Tiles are reused by the pack lists, so each call overwrites the name, the price and the
        /// owned badge.
        /// </summary>
        public void SetBoxsInfo(TFShopRoleInfo info)
        {
            if (!string.IsNullOrEmpty(info.RoleImgUrl))
            {
                // The placeholder stays visible until the callback reports a successful load.
                _defaultIcon.gameObject.SetActive(true);
                var url = StringBuilderHelper.GetPathString(ConfigManager.Instance().GetHostConfig()._imageGetHost, info.RoleImgUrl);
                LocalImageLoader.GetInstance().LoadImageTexture(_roleIcon, url, EM_LocalLoaderType.ItemImg, LoadImgCallBack);
            }
            _roleName.text = info.RoleName;
            _rolePirce.text = info.DiscountPrice;
            _ownMent.SetActive(info.isOwned);
        }

        /// <summary>
        /// Does nothing on failure, which leaves the placeholder icon in place.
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

       
    }
}
