/*
 * Lays out one chat message bubble that shows either text or an image next to an avatar. Awake
 * runs Init, which finds the child nodes by path and adds a LayoutElement to the text and image
 * nodes if they lack one. SetText and SetImage switch which node is visible, wait one frame so
 * layout can size the content, and then cap its preferred width at _maxWidth. The avatar is loaded
 * from a URL through LocalImageLoader or set to a cached admin sprite.
 */
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Views;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Common
{
    public class ChatCell : UIView
    {
        //文字
        private Text _text;
        private RectTransform _textRectransform;
        private LayoutElement _textElement;
        //图片
        private Image _image;
        private RectTransform _imageRectransform;
        private LayoutElement _imageElement;
        //头像
        private Image _avatar;
        /// <summary>
        /// Width cap in RectTransform units; content measured at or above it gets its
        /// preferredWidth fixed to this value.
        /// </summary>
        private int _maxWidth = 500;

        protected override void Awake()
        {
            base.Awake();

            Init();
        }

        #region 气泡属性

        private void Init()
        {
            //文字节点
            _text = GetChildUIText("ChatMsgBg/ChatMsgText");

            _textRectransform = _text.transform.GetComponent<RectTransform>();

            _textElement = _text.gameObject.GetComponent<LayoutElement>();

            // A LayoutElement must exist so the width cap can later be written to preferredWidth.
            if (_textElement == null)
            {
                _textElement = _text.gameObject.AddComponent<LayoutElement>();
            }

            //图片节点
            _image = GetChildUIImage("ChatMsgBg/ChatImage");

            _imageRectransform = _image.transform.GetComponent<RectTransform>();

            _imageElement = _image.gameObject.GetComponent<LayoutElement>();

            if (_imageElement == null)
            {
                _imageElement = _image.gameObject.AddComponent<LayoutElement>();
            }

            //头像节点
            _avatar = GetChildUIImage("Avatar/Avatar");
        }
        #endregion

        #region 外部接口
        public void SetAvatar(string url)
        {
            // Hands the avatar Image and URL to the shared loader with the head-image loader type.
            Manager.LocalImageLoader.GetInstance().LoadImageTexture(_avatar, url, Manager.EM_LocalLoaderType.HeadImg);
        }


        //显示为系统管理员头像
        public void ShowSysAdminHead()
        {
            _avatar.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache("AdminAvatar");
        }

        public void SetText(string text)
        {
            _text.gameObject.SetActive(true);
            // Both setters start a coroutine, so the cell must be active in the hierarchy when
            // they are called.
            StartCoroutine(ChangeTextWidth(text));
        }

        public void SetImage(string url)
        {
            _image.gameObject.SetActive(true);
            StartCoroutine(ChangeImageWidth(url));
        }

        #endregion
        /// <summary>
        /// Waits one frame after setting the text so the layout pass updates the rect width. A
        /// 620-wide result is then capped at 500, while a 300-wide one is left unchanged.
        /// </summary>
        IEnumerator ChangeTextWidth(string text)
        {
            _image.gameObject.SetActive(false);
            _text.gameObject.SetActive(true);

            _text.text = text;

            yield return null;

            // The cap is never cleared, so a later shorter text on the same cell keeps a
            // preferredWidth of 500.
            if (_textRectransform.rect.width >= _maxWidth)
            {
                _textElement.preferredWidth = _maxWidth;
            }

        }

        IEnumerator ChangeImageWidth(string url)
        {
            _image.gameObject.SetActive(true);
            _text.gameObject.SetActive(false);
            yield return null;
            if (_imageRectransform.rect.width >= _maxWidth)
            {
                _imageElement.preferredWidth = _maxWidth;
            }
        }

        //销毁
        public void DestoryChatChell()
        {
            Destroy(this.gameObject);
        }
    }
}
