/*
 * Maps the name of a pushed socket message to the model type that parses it, and makes a fresh,
 * empty instance of that type on request. The table is built once, when the class is first used,
 * and is only read after that. Each successful call to BuilderParameter therefore returns a new
 * object for the caller to fill, and nothing is shared between calls. Names match exactly and
 * case-sensitively, because the dictionary uses the default string comparer.
 */
using System;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 长连接推送的接口名 => 解析它的模型
    public static class ApiParameterBuilder
    {
        /// <summary>
        /// Keys are the message names exactly as they arrive. A duplicate key here would throw
        /// while the type initializes, and the whole class would then be unusable.
        /// </summary>
        private static readonly Dictionary<string, Type> _socketApiTypes = new Dictionary<string, Type>
        {
            { "coins_change", typeof(SelfCoinChange) },
            { "diamonds_change", typeof(SelfDiamondChange) },
            { "level_up", typeof(SelfLevelUp) },
            { "pending_friend", typeof(PendingFriend) },
            { "pending_fans_msg_count", typeof(MessageFriend) },
            { "undispose_msg_count_new", typeof(UndisposeMsgCountNew) },
            { "feedback_reply", typeof(GetServerFeedbackManualResponseParameter) },
            { "order_deliver_sucess", typeof(OrderDeliverSuccess) },
            { "bankrupt_reward", typeof(BankruptAwardNotify) },
            { "bankrupt_recommend_pay_new", typeof(BankruptRecommendPayNotify) },
            { "kickout", typeof(FbAccountKickOut) },
            { "notify_add_box", typeof(ChestTypeParam) },
            { "ak_change_room_can_start", typeof(AKChangeRoomCanStart) },
            { "ak_game_sync", typeof(AKGameSync) },
            { "ak_game_start", typeof(AKGameStart) },
            { "ak_notify_wait_start", typeof(AKNotifyWaitStart) },
            { "ak_game_over", typeof(AKGameOver) },
            { "ak_player_join", typeof(AKPlayerJoin) },
            { "ak_player_leave", typeof(AKPlayerLeave) },
            { "ak_deal_hand", typeof(AKDealHand) },
            { "ak_active_player", typeof(AKActivePlayer) },
            { "ak_player_draw", typeof(AKPlayerDraw) },
            { "ak_player_follow", typeof(AKPlayerFollow) },
            { "ak_player_discard", typeof(AKPlayerDiscard) },
            { "ak_special_account", typeof(AKSpecialAccount) },
            { "ak_compare_account", typeof(AKCompareAccount) },
            { "ak_follow_account", typeof(AKFollowAccount) },
            { "ak_knock_account", typeof(AKKnockAccount) },
            { "ak_showdown_account", typeof(AKShowdownAccount) },
            { "ak_player_trusteed_on", typeof(AKPlayerTrusteeOn) },
            { "ak_player_trusteed_off", typeof(AKPlayerTrusteeOff) },
            { "ak_empty_desk", typeof(AKEmptyDeskNotify) },
            { "ak_skill_desc", typeof(AkSkillDescApi) },
            { "ak_change_role", typeof(AKChangeRoleNotify) },
            { "room_activity_hint", typeof(AKGameActivityTipInfo) },
            { "player_room_chat", typeof(RoomChatData) },
            { "player_expression", typeof(PlayerExpression) },
        };

        // 没有对应模型时返回null
        public static object BuilderParameter(string apiName)
        {
            Type type;
            // Null and empty names are rejected first, because TryGetValue throws on a null key.
            // An unknown name such as "ak_unknown" also yields null.
            if (string.IsNullOrEmpty(apiName) || !_socketApiTypes.TryGetValue(apiName, out type))
            {
                return null;
            }
            // Activator needs a public parameterless constructor on every mapped type. The
            // instance comes back holding only its field defaults.
            return Activator.CreateInstance(type);
        }
    }
}
