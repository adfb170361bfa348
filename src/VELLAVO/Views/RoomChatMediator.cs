/*
 * Connects RoomChatView to the event bus. Registration initialises the view, and a HideRoomChat
 * event, dispatched by phrase and emoji clicks, fades the view out. UpdateListener adds or removes
 * that handler together with the base listeners.
 */
using VELLAVO.ApiModel;
using UnityEngine;

namespace VELLAVO.Views {
    public class RoomChatMediator : NetworkMediator {
        // -- 聊天视图
        [Inject]
        public RoomChatView _chatView { get; set; }

        public override void OnRegister() {
            base.OnRegister();
            _chatView.Init();
        }

        protected override void UpdateListener(bool toAdd) {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, ViewEvent.HideRoomChat, OnHideRoomChat);
        }

        private void OnHideRoomChat() {
            _chatView.FadeOut();
        }
    }
}
