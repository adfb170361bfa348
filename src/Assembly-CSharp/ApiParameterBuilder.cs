using System;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 长连接推送的接口名 => 解析它的模型
    public static class ApiParameterBuilder
    {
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
        };

        // 没有对应模型时返回null
        public static object BuilderParameter(string apiName)
        {
            Type type;
            if (string.IsNullOrEmpty(apiName) || !_socketApiTypes.TryGetValue(apiName, out type))
            {
                return null;
            }
            return Activator.CreateInstance(type);
        }
    }
}
