/*
 * One tappable quick-chat phrase. SetData stores its text and list index, and a click hides the
 * chat popup and dispatches a SendRoomChat request carrying that text and index.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class QuickChatItem : UIView {
        private Text _content;               // -- 文本内容
        private Button _btn;                 // -- 按钮                 
        /// <summary>
        /// Index of this phrase in RoomChatListview's quotation list, sent as a string id.
        /// </summary>
        private int _localID;                // -- 常用语 ID

        internal void Init() {
            _content = GetChildUIText("Text_Content"); ;
            _btn = gameObject.GetComponent<Button>();
            if(null != _btn) {
                _btn.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    // The popup is told to hide before the send request is dispatched.
                    dispatcher.Dispatch(ViewEvent.HideRoomChat);
                    ApplyRoomChat chatInfo = new ApplyRoomChat();
                    chatInfo._chatContent = _content.text;
                    chatInfo._guickChatID = _localID.ToString();
                    dispatcher.Dispatch(ViewEvent.SendRoomChat, chatInfo);
                });
            }
        }

        /// <summary>
        /// 聊天Data
        /// </summary>
        /// <param name="textContent"></param>
        /// <param name="localId"></param>
        public void SetData(string textContent, int localId) {
            if (null != _content) {
                _content.text = textContent;
            }
            _localID = localId;
        }

        /// <summary>
        /// Every phrase item that is destroyed unregisters RoomChatView's shared ChatLimit timer
        /// key.
        /// </summary>
        protected override void OnDestroy() {
            TimerManager.Instance.UnRegister(RoomChatView.C_CHAT_LIMIT_KEY);
        }
    }
}
