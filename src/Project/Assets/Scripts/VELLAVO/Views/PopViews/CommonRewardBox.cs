/*
 * Shows one reward cell. InitView looks up the panel, icon, count text, description text and an
 * optional effect under fixed child paths. Refresh then fills them from a CommonRewardInfo, taking
 * the icon either from a URL through LocalImageLoader or from a cached sprite chosen by reward
 * type and image id. InitView must run before the other methods, because until then every child
 * field is null and each method quietly does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 一个奖励格子：图标、数量、描述，可另加一层特效
    public class CommonRewardBox : UIView
    {
        private GameObject _panel;
        private Image _icon;
        private Text _countText;
        private Text _descText;
        private GameObject _extraEffect;

        /// <summary>
        /// A missing child only logs a warning in the base lookup and leaves its field null, so
        /// every later method checks the field before use.
        /// </summary>
        public void InitView()
        {
            _panel = GetChildGameObject("Panel");
            _icon = GetChildUIImage("Panel/Image_Icon");
            _countText = GetChildUIText("Panel/Text_Count");
            _descText = GetChildUIText("Panel/Text_Desc");
            _extraEffect = GetChildGameObject("Panel/Effect");
            // The extra effect always starts hidden, and callers turn it on through
            // ActiveExtraEffect.
            ActiveExtraEffect(false);
        }

        // 隐藏时连内容一起收起，ShowPanel再逐个展开
        public override void Hide()
        {
            ShowPanel(false);
            base.Hide();
        }

        public void ShowPanel(bool isShow)
        {
            if (_panel != null)
            {
                _panel.SetActive(isShow);
            }
        }

        public void ResetIconSize(Vector2 size)
        {
            // Vector2.zero means keep the prefab's size, so callers can pass zero to skip
            // resizing.
            if (_icon != null && size != Vector2.zero)
            {
                _icon.rectTransform.sizeDelta = size;
            }
        }

        public void ActiveExtraEffect(bool isActive)
        {
            if (_extraEffect != null)
            {
                _extraEffect.SetActive(isActive);
            }
        }

        public void Refresh(CommonRewardInfo info)
        {
            if (info == null)
            {
                // A null info leaves every text and the icon as they were.
                return;
            }
            if (_countText != null)
            {
                // The count is prefixed with "x" and formatted by GetFormatSize, so the text reads
                // "x" followed by the formatted amount.
                _countText.text = "x" + info.count.GetFormatSize();
            }
            if (_descText != null)
            {
                _descText.text = info.m_desc;
            }
            if (_icon == null)
            {
                // Without an icon image the texts are still updated, but no image is loaded.
                return;
            }
            if (!string.IsNullOrEmpty(info.m_url))
            {
                // The icon is hidden while the remote texture loads and is shown again only when
                // the callback reports success with a non-null image, so a failed load leaves it
                // hidden.
                _icon.gameObject.SetActive(false);
                LocalImageLoader.GetInstance().LoadImageTexture(_icon, info.m_url, EM_LocalLoaderType.ItemImg, (Image img, bool ret) =>
                {
                    if (ret && img != null)
                    {
                        img.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                // With no URL, the sprite name is derived from the reward type and image id and
                // then loaded through the shared sprite cache.
                string spriteName = LocalImageLoader.GetSpiriteNameByRewardType(info.m_type, info.m_imgId);
                _icon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spriteName);
                _icon.gameObject.SetActive(true);
            }
        }
    }
}
