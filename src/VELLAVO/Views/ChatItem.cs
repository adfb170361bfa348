/*
 * Fills one chat row. Init caches the content text and the round head image under fixed child
 * names, and SetChatContent copies a RoomChatData's text into the label and hands its head URL to
 * the local image loader.
 */
using VELLAVO.Manager;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ChatItem : UIView {

        // -- 聊天内容文本
        private Text _chatContent;
        // -- 头像
        private CircleImage _headIcon;

        internal void Init() {
            // -- 聊天内容文本
            _chatContent = GetChildUIText("Text_Content");
            // -- 头像
            _headIcon = GetChildGameObject("headImage").GetComponent<CircleImage>();
        }

        /// <summary>
        /// 设置聊天内容
        /// </summary>
        /// <param name="chatInfo"></param>
        public void SetChatContent(ApiModel.RoomChatData chatInfo) {
            // Each part is skipped when Init has not run or chatInfo is null.
            if (null != _chatContent && null != chatInfo) {
                _chatContent.text = chatInfo._chatContent;
            }
            // -- 头像Url
            if (null != _headIcon && null != chatInfo) {
                LocalImageLoader.GetInstance().LoadImageTexture(_headIcon, chatInfo._headUrl, EM_LocalLoaderType.HeadImg);
            }
        }
    }
}
