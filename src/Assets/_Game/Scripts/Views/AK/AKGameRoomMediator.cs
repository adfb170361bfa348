/*
 * Mediator for the AK game room: on registration it reads the joined room's info, stored as JSON
 * in PlayerPrefs, into _roomInfo and passes it to the AKGameRoom view. It links local dispatcher
 * events (chat, emoji, friend requests, interactive props, room id updates) and socket pushes
 * (expressions, friend adds, prop use) to handlers. For chat, emoji and props, the player's own
 * action is shown in the view first and then sent as a "game.direct" API call routed by
 * _roomInfo._roomID. A failed call only logs or shows a tip; the view is not rolled back.
 * Friend-add animations wait until the table's enter or end animations allow them.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class AKGameRoomMediator : NetworkMediator
    {
        /// <summary>
        /// Set in OnRegister, so every handler below relies on OnRegister having run first.
        /// </summary>
        protected AKGameRoom m_view { get; set; }
        /// <summary>
        /// Created up front, so the view gets an object even when parsing fails. Chat and emoji
        /// then skip sending while its room id is null or empty.
        /// </summary>
        protected AKRoomInfo _roomInfo = new AKRoomInfo();

        public override void OnRegister()
        {
            base.OnRegister();
            // A false result from FromDictionary and a thrown exception are both only logged.
            // Registration still goes on with whatever fields were filled.
            try
            {
                string joinRoonInfo = PlayerPrefs.GetString("##JoinRoomInfo", "");
                IDictionary roomInfo = MiniJSON.Json.Deserialize(joinRoonInfo) as IDictionary;
                if (!_roomInfo.FromDictionary(roomInfo))
                {
                    Debug.LogErrorFormat("invalid room info:{0}", joinRoonInfo);
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("invalid room info:{0}", ex.ToString());
            }

            // The view must sit on the same GameObject. Init runs after parsing so the view sees
            // the loaded room info.
            m_view = gameObject.GetComponent<AKGameRoom>();
            m_view.Init(_roomInfo);
        }

        protected override void UpdateListener(bool toAdd)
        {
            // The same list serves both subscribing (toAdd true) and unsubscribing (false). Adding
            // a handler in one place keeps the removal in step with it.
            base.UpdateListener(toAdd);

            // dispatcher
            dispatcher.UpdateListener(toAdd, "SendRoomChat", OnSendRoomChat);
            dispatcher.UpdateListener(toAdd, "SendRoomEmoji", OnSendRoomEmoji);
            dispatcher.UpdateListener(toAdd, "UpdateRoomInfo", OnUpdateRoomInfo);
            dispatcher.UpdateListener(toAdd, "PlayerAddFriend", OnApplyAddFriendAni);
            dispatcher.UpdateListener(toAdd, "UseInteractiveProps", OnUserInteractiveProps);

            // api
            SocketManger.Instance().UpdateListener(toAdd, "player_expression", OnApiPlayerExpression);
            SocketManger.Instance().UpdateListener(toAdd, "player_add_firend", OnApiPlayerAddFriend);
            SocketManger.Instance().UpdateListener(toAdd, "player_use_prop", OnApiPlayerUseProp);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // DOTween.Clear kills every active tween, not only this room's. Any tween still
            // running when the room closes stops here.
            DOTween.Clear();
            GameObjectPool.GC();
            AssetBundleManager.Instance().UnloadExtraRoleBundle();
        }

        /// <summary>
        /// Handles the server push for a friend request between two players in the room.
        /// </summary>
        void OnApiPlayerAddFriend(IEvent evt)
        {
            RoomPlayerAddFriend content = evt.data as RoomPlayerAddFriend;
            if (null == content)
            {
                return;
            }
            // Requests the local player sent are skipped here. Their animation is started by
            // OnApplyAddFriendAni through the PlayerAddFriend dispatcher event.
            if (content._sendUserID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                return;
            }
            _checkPlayAddFriendAni(content._sendUserID, content._recvUserID);
        }

        void OnApplyAddFriendAni(IEvent evt)
        {
            AKApplyAddFriendInfo content = evt.data as AKApplyAddFriendInfo;
            if (null == content)
            {
                return;
            }
            _checkPlayAddFriendAni(content._sendId, content._recId);
        }

        /// <summary>
        /// Decides whether the friend-add animation plays now or after the table's animation. If
        /// the end part is pending and more than 1 remains on the start animation (for example
        /// 1.5), it plays at once; with 0.8 left it is queued until the enter/end animation
        /// completes. With no end part pending, it is queued only while the table's enter animation
        /// is playing.
        /// </summary>
        private void _checkPlayAddFriendAni(string sendUserId, string recvUserId)
        {
            // Leaves quietly when the desk or table is not built yet. The request is then dropped,
            // not queued.
            if (null == m_view.v_GameDesk || null == m_view.v_GameDesk.v_Table)
            {
                return;
            }
            AKTable desk = m_view.v_GameDesk.v_Table;
            if (null == desk)
            {
                return;
            }

            if (desk.GetNeedPlayEndPart())
            {
                if (desk.GetStartAnimRemainTime() > 1)
                {
                    m_view.PlayAddFriendAni(sendUserId, recvUserId);
                    return;
                }
                //@ 等牌局播放结束
                desk.AddCompleteEnterEndAniEvent(new Action(() =>
                {
                    m_view.PlayAddFriendAni(sendUserId, recvUserId);

                }));
            }
            else
            {
                if (desk.GetTablEnterAniPlayState())
                {
                    desk.AddCompleteEnterEndAniEvent(new Action(() =>
                    {
                        m_view.PlayAddFriendAni(sendUserId, recvUserId);
                    }));
                }
                else
                {
                    m_view.PlayAddFriendAni(sendUserId, recvUserId);
                }
            }
        }

        /// <summary>
        /// Plays another player's interactive prop animation from a socket push.
        /// </summary>
        void OnApiPlayerUseProp(IEvent evt)
        {
            PlayerUseProp content = evt.data as PlayerUseProp;
            if (null == content)
            {
                return;
            }

            // Pushes for other rooms and the local player's own prop use are ignored. The own case
            // was already animated in OnUserInteractiveProps.
            if (!content._roomID.Equals(_roomInfo._roomID) || content._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                return;
            }

            // 不在房间互动道具状态
            if (!RoomInteractiveStatusData.isRoomInteractiveStatus)
            {
                return;
            }

            // Maps the push onto the view's prop info. The server's _propType becomes propId.
            PropHelper.UseInteractivePropInfo useInteractivePropInfo = new PropHelper.UseInteractivePropInfo();
            useInteractivePropInfo.sendUserId = content._userID;
            useInteractivePropInfo.recUserId = content._targetUserID;
            useInteractivePropInfo.propId = content._propType;
            m_view.PlayPropAni(useInteractivePropInfo);
        }

        /// <summary>
        /// Checks run in order, and each failure shows a tip and stops: the table's enter animation
        /// must be finished, the cost must be known, and the player must afford it.
        /// </summary>
        public void OnUserInteractiveProps(IEvent evt)
        {
            if (!m_view.v_GameDesk.v_Table.bFinishPlayEnterPartAni())
            {
                TipParamConfig failedTip = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                failedTip.Content = LocalizationManager.Instance().GetLocalizationText("NotInGame");
                dispatcher.Dispatch("ShowCommonTip", failedTip);
                return;
            }
            PropHelper.UseInteractivePropInfo useInteractivePropInfo = evt.data as PropHelper.UseInteractivePropInfo;
            // A useChips of zero or less is treated as a cost that never loaded, so the tip shown
            // is the bad-network one.
            if (useInteractivePropInfo.useChips <= 0)
            {
                TipParamConfig failedTip = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                failedTip.Content = LocalizationManager.Instance().GetLocalizationText("UsePropFailedByBadNet");
                dispatcher.Dispatch("ShowCommonTip", failedTip);
                return;
            }
            // Paid use must leave at least the room's minimum carry. For example, 1000 chips minus
            // a 200 cost is 800; below a minimum of 900 this is refused. Any free prop skips this
            // check.
            if (useInteractivePropInfo.freePropCount == 0 && UserInfoManager.Instance()._selfBaseInfo._chipsCount - useInteractivePropInfo.useChips < _roomInfo._roomCarryMin)
            {
                TipParamConfig failedTip = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                failedTip.Content = LocalizationManager.Instance().GetLocalizationText("NoEnoughMoneyUseProp");
                dispatcher.Dispatch("ShowCommonTip", failedTip);
                return;
            }


            // A free use decrements the shared count on the event's object and broadcasts the new
            // count. Chips are not deducted locally here.
            if (useInteractivePropInfo.freePropCount > 0)
            {
                --useInteractivePropInfo.freePropCount;
                PropCostInfo costInfo = new PropCostInfo();
                costInfo._freePropCount = useInteractivePropInfo.freePropCount;
                costInfo.useChips = useInteractivePropInfo.useChips;
                dispatcher.Dispatch("UpdatePropCostInfo", costInfo);
            }
            // The panel closes and the animation plays before the request is sent. A later failure
            // does not undo either of them.
            dispatcher.Dispatch("ClosePanel");
            m_view.PlayPropAni(useInteractivePropInfo);

            ApplyUseProp parameter = new ApplyUseProp();
            parameter._propID = useInteractivePropInfo.propId;
            parameter._targetUserID = useInteractivePropInfo.recUserId;


            // RetryTimes(0) means a failed request is not re-sent. The user is not told directly;
            // only the reconnect event below fires.
            IWWWPackage pkg = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
            .ApiModule("game.direct")
            .ApiRoute(_roomInfo._roomID)
            .ApiName("apply_use_prop")
            .ApiParameter(parameter)
            .ApiToken(AccountManager.Instance().GetUserToken())
            .CallTimeout(20)
            .RetryTimes(0)
            .Build();

            WWWApiCall(pkg, (IWWWPackage apiResponse) =>
            {
                // Only a transport failure starts a manual reconnect. A rejected result code is
                // just logged.
                if (!apiResponse.ApiCallSuccess())
                {
                    dispatcher.Dispatch("StartManualConnect");
                    Debug.Log("apply use prop | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("apply use prop | load failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }
                Debug.LogFormat("apply_use_prop success");
            });
        }

        /// <summary>
        /// Shows another player's emoji from a socket push.
        /// </summary>
        void OnApiPlayerExpression(IEvent evt)
        {
            PlayerExpression content = evt.data as PlayerExpression;
            // Uses the same filter as prop pushes: other rooms and the local player's own
            // expressions are skipped. The local player's own emoji is shown by OnSendRoomEmoji.
            if (!content._roomID.Equals(_roomInfo._roomID) || content._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                return;
            }

            // 不在房间互动道具状态
            if (!RoomInteractiveStatusData.isRoomInteractiveStatus)
            {
                return;
            }

            m_view.ShowEmoji(content);
        }

        void OnSendRoomChat(IEvent evt)
        {
            // Without a room id there is no route for the API call, so nothing is shown or sent.
            if (string.IsNullOrEmpty(_roomInfo._roomID))
            {
                return;
            }

            ApplyRoomChat chatParameter = evt.data as ApplyRoomChat;
            if (chatParameter == null)
            {
                Debug.LogError("SendRoomChat chatParameter is null");
                return;
            }

            // The local bubble shows before the request. A refused message stays visible, and the
            // player only gets a tip.
            ShowSelfRoomChat(chatParameter);

            IWWWPackage pkg = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("game.direct")
                .ApiRoute(_roomInfo._roomID)
                .ApiName("apply_room_chat")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(chatParameter)
                .CallTimeout(20)
                .Build();

            WWWApiCall(pkg, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnSendRoomChat: network failed");
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    // Only result code 905 gets user feedback, the ChatForbidden tip; other codes
                    // are ignored.
                    switch (apiResponse.ApiResultCode())
                    {
                        case "905":
                            {
                                TipParamConfig chatFailedTip = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                                chatFailedTip.Content = LocalizationManager.Instance().GetLocalizationText("ChatForbidden");
                                dispatcher.Dispatch("ShowCommonTip", chatFailedTip);
                            }
                            break;
                        default:
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Shows the local player's own chat bubble, then plays the speaking animation in both
        /// branches.
        /// </summary>
        void ShowSelfRoomChat(ApplyRoomChat chatParameter)
        {
            // A quick-chat id other than "-1" marks a preset line. Its voice is picked by the sex
            // of the player's role, and its text is shown as is.
            if (!string.IsNullOrEmpty(chatParameter._guickChatID) && !chatParameter._guickChatID.Equals("-1"))
            {
                string roleId = UserInfoManager.Instance()._roleInfo.RoleID;
                string roleSex = RoleAnimManager.GetInstance().GetRoleSex(roleId) == EM_RoleSex.Female ? "Female_" : "Male_";

                int chatId = 0;
                // A quick-chat id that is not a number skips only the sound; the text is still
                // shown.
                if (int.TryParse(chatParameter._guickChatID, out chatId))
                {
                    string chatSoundName = SoundManager.GetQuickQuotationName(chatId);
                    SoundManager.Instance().PlayAKGameRoleSound(roleSex, chatSoundName);
                }

                m_view.ShowSelfChatContent(chatParameter._chatContent);
            }
            else
            {
                // 每行显示多少个字
                int ChatTextSpace = 24;
                // Free text is split into lines of this many characters with "\n" before it is
                // displayed.
                string SetMsgFormat = FormatUtil.SetMsgFormat(chatParameter._chatContent, ChatTextSpace, "\n");

                m_view.ShowSelfChatContent(SetMsgFormat);
            }

            m_view.PlaySelfSayAni();
        }

        /// <summary>
        /// Sends the local player's emoji. The event data is read as the emoji id string.
        /// </summary>
        void OnSendRoomEmoji(IEvent evt)
        {
            if (string.IsNullOrEmpty(_roomInfo._roomID))
            {
                return;
            }

            string emojiId = evt.data as string;

            ApplyRoomEmoji emojiParameter = new ApplyRoomEmoji();
            emojiParameter._expressionId = emojiId;


            // A PlayerExpression is built locally so ShowEmoji can treat the player's own emoji
            // like a pushed one.
            PlayerExpression player = new PlayerExpression();
            player._userID = UserInfoManager.Instance()._userId;
            player._expressionID = emojiId;
            // 展示信息
            m_view.ShowEmoji(player);

            IWWWPackage pkg = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("game.direct")
                .ApiRoute(_roomInfo._roomID)
                .ApiName("apply_expression")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(emojiParameter)
                .CallTimeout(20)
                .Build();

            WWWApiCall(pkg, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnSendRoomEmoji: network failed");
                    return;
                }

                // Success returns early. Of the failure codes, only 905 shows the ChatForbidden
                // tip; the rest are ignored.
                if (apiResponse.ApiResultSuccess())
                {
                    Debug.Log("send message success!");
                    return;
                }
                switch (apiResponse.ApiResultCode())
                {
                    case "905":
                        {
                            TipParamConfig chatFailedTip = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                            chatFailedTip.Content = LocalizationManager.Instance().GetLocalizationText("ChatForbidden");
                            dispatcher.Dispatch("ShowCommonTip", chatFailedTip);
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        void OnUpdateRoomInfo(IEvent evt)
        {
            AKRoomInfo notifyInfo = evt.data as AKRoomInfo;
            // Only the room id is copied. Every other field keeps the value parsed in OnRegister,
            // and later sends route to the new id.
            _roomInfo._roomID = notifyInfo._roomID;
        }
    }
}
