using VELLAVO.Common;


namespace VELLAVO.CtrlEvent
{
    #region 捡漏游戏事件

    /// <summary>
    /// The string value is what identifies an event, and most values equal their names. The
    /// exceptions are AKBtnCancelFollow, which is "CancelFollow", RefreshActRedPointState, which is
    /// "RefreshTableRedPointState", and ApplyChangeRoom, which is "ApplyChangeGameRoom". Search by
    /// value when tracing a handler. showHistoryCardListView starts with a lowercase s in both name
    /// and value. C# string equality is case-sensitive by default, so "ShowHistoryCardListView"
    /// would not match it. ShowRoomShop and AKShowRoomShop, ShowChatView and AKShowChatView, and
    /// ShowActivityView and AKShowActivityView are distinct strings, so each pair needs its own
    /// handler.
    /// </summary>
    public static class AKGameEvent
    {
        #region 获取房间信息

        /// <summary>
        /// 重连房间
        /// </summary>
        public const string RetryConnectRoom = "RetryConnectRoom";

        #endregion

        #region 申请出招

        /// <summary>
        ///  过牌确认
        /// </summary>
        public const string ActionCheck = "ActionCheck";
        /// <summary>
        /// 下注确认
        /// </summary>
        public const string ActionBet = "ActionBet";
        /// <summary>
        /// 跟注确认
        /// </summary>
        public const string ActionCall = "ActionCall";
        /// <summary>
        /// 加注确认
        /// </summary>
        public const string ActionRaise = "ActionRaise";
        /// <summary>
        /// allin确认
        /// </summary>
        public const string ActionAllin = "ActionAllin";
        /// <summary>
        /// fold确认
        /// </summary>
        public const string ActionFold = "ActionFold";

        #endregion

        #region 请求游戏菜单类界面

        /// <summary>
        /// 游戏菜单列表
        /// </summary>
        public const string ShowRoomMenu = "ShowRoomMenu";

        /// <summary>
        /// 游戏菜单换房菜单
        /// </summary>
        public const string ChangeRoomMenu = "ChangeRoomMenu";

        /// <summary>
        /// 游戏菜单筹码商店
        /// </summary>
        public const string ShowRoomShop = "ShowRoomShop";

        #endregion

        #region 游戏中的申请请求

        /// <summary>
        /// 申请站起（不继续玩，玩家选择站起）
        /// </summary>
        public const string ApplyStepOut = "ApplyStepOut";

        /// <summary>
        /// 申请继续游戏（站起后，下一局继续坐下）
        /// </summary>
        public const string ApplyBackGame = "ApplyBackGame";

        /// <summary>
        /// 游戏线程等待任务完成再继续
        /// </summary>
        public const string GameWaitSynTask = "GameWaitSynTask";

        /// <summary>
        /// 界面响应：桌子上坐下按钮显示
        /// </summary>
        public const string ShowDeskSitDownBtn = "ShowDeskSitDownBtn";

        /// <summary>
        /// 界面响应：桌子上等待下一局按钮显示
        /// </summary>
        public const string ShowDeskWaitNextBtn = "ShowDeskWaitNextBtn";

        /// <summary>
        /// 界面请求：开始卡牌动画
        /// </summary>
        public const string StartTurnCardAnimate = "StartTurnCardAnimate";


        /// <summary>
        /// 界面请求：刷新房间信息
        /// </summary>
        public const string UpdateRoomInfo = "UpdateRoomInfo";

        /// <summary>
        /// This is listed beside the bet requests but is a separate string. Raising ApplyBetChips
        /// or ApplyBetAll never reaches a handler keyed on this one.
        /// </summary>
        public const string ApplyBreakBet = "ApplyBreakBet";

        /// <summary>
        /// 界面请求：投注筹码
        /// </summary>
        public const string ApplyBetChips = "ApplyBetChips";

        /// <summary>
        /// 界面请求：梭哈
        /// </summary>
        public const string ApplyBetAll = "ApplyBetAll";

        /// <summary>
        /// 界面请求：当前历史牌局
        /// </summary>
        public const string showHistoryCardListView = "showHistoryCardListView";

        /// <summary>
        /// 隐藏：当前历史牌局
        /// </summary>
        public const string HideHistoryCardListView = "HideHistoryCardListView";


        #endregion

        #region 界面间消息响应请求

        /// <summary>
        /// Buy-in mode and the remembered carry choice are strings apart from ShowChooseCarry and
        /// ChooseBlind below, so each needs its own handler.
        /// </summary>
        public const string ChangeBuyinMode = "ChangeBuyinMode";

        public const string RememberMySelectedCarryChips = "RememberMySelectedCarryChips";

        /// <summary>
        /// 界面请求：发送聊天
        /// </summary>
        public const string SendRoomChat = "SendRoomChat";

        /// <summary>
        /// 界面请求：发送表情
        /// </summary>
        public const string SendRoomEmoji = "SendRoomEmoji";

        /// <summary>
        /// 界面请求：设置投注筹码器位置
        /// </summary>
        public const string SetBetChipsHeapPosition = "SetBetChipsHeapPosition";

        /// <summary>
        /// 表示界面上时间倒计时到0
        /// </summary>
        public const string BetCountDownFinish = "BetCountDownFinish";

        /// <summary>
        /// 界面刷新历史牌局信息
        /// </summary>
        public const string RefreshHistoryCards = "RefreshHistoryCards";

        /// <summary>
        /// 界面响应：盲注倒计时到0
        /// </summary>
        public const string BlindCountDownFinish = "BlindCountDownFinish";

        /// <summary>
        /// 界面请求：选择盲注
        /// </summary>
        public const string ChooseBlind = "ChooseBlind";
        /// <summary>
        /// 界面请求：打开选择携带界面
        /// </summary>
        public const string ShowChooseCarry = "ShowChooseCarry";
        /// <summary>
        /// 界面请求：关闭菜单
        /// </summary>
        public const string CloseMenuWindow = "CloseMenuWindow";
        /// <summary>
        /// 界面请求：打开表情界面
        /// </summary>
        public const string ShowEmojiView = "ShowEmojiView";
        /// <summary>
        /// 界面请求：打开聊天界面
        /// </summary>
        public const string ShowChatView = "ShowChatView";

        /// <summary>
        /// 界面请求：关闭表情界面
        /// </summary>
        public const string HideEmojiView = "HideEmojiView";
        /// <summary>
        /// 界面请求：打开键盘聊天的键盘
        /// </summary>
        public const string ShowKeyboardView = "ShowKeyboardView";

        /// <summary>
        /// 界面请求：自我掉落筹码
        /// </summary>
        public const string SelfDropChips = "SelfDropChips";

        /// <summary>
        /// 显示聊天气泡
        /// </summary>
        public const string TXShowSelfChatButton = "TXShowSelfChatButton";

        /// <summary>
        /// This is an event sent between room views. SelfFriendOverLimit and OtherFriendOverLimit
        /// are text keys in LocalizationTextDefine, not events.
        /// </summary>
        public const string PlayerAddFriend = "PlayerAddFriend";


        /// <summary>
        /// 重新设置玩家头像的黑白
        /// </summary>
        public const string TXResetUserHeadImageColor = "TXResetUserHeadImageColor";

        /// <summary>
        /// 请求打开活动界面
        /// </summary>
        public const string ShowActivityView = "ShowActivityView";

        /// <summary>
        /// 请求刷新大厅活动界面和红点
        /// </summary>
        public const string TXRefreshRedPoints = "TXRefreshRedPoints";

        /// <summary>
        /// 请求打开任务中心界面
        /// </summary>
        public const string ShowDailyTaskView = "ShowDailyTaskView";

       

        /// <summary>
        /// 当前角色的牌力等级显示
        /// </summary>
        public const string ReFreshCardPowerLevel = "ReFreshCardPowerLevel";

        /// <summary>
        /// 游戏按钮点击
        /// </summary>
        public const string RoomCommonClickBtnEvent = "RoomCommonClickBtnEvent";
        /// <summary>
        /// 游戏中对方头像被点击
        /// </summary>
        public const string PlayerModelOnClicked = "PlayerModelOnClicked";


        /// <summary>
        /// 游戏右侧菜单切换
        /// </summary>
        public const string AKMenuSwitch = "AKMenuSwitch";

        /// <summary>
        /// 游戏右侧菜单：商店
        /// </summary>
        public const string AKShowRoomShop = "AKShowRoomShop";

        /// <summary>
        /// 游戏右侧菜单：聊天
        /// </summary>
        public const string AKShowChatView = "AKShowChatView";
        /// <summary>
        /// 游戏右侧菜单：活动
        /// </summary>
        public const string AKShowActivityView = "AKShowActivityView";
        /// <summary>
        /// 游戏右侧菜单：换房
        /// </summary>
        public const string AKMenuChangeRoom = "AKMenuChangeRoom";
        /// <summary>
        /// 游戏右侧菜单：离开
        /// </summary>
        public const string AKMenuBackToHall = "AKMenuBackToHall";
        /// <summary>
        /// 游戏右侧菜单：帮助
        /// </summary>
        public const string AKMenuHelp = "AKMenuHelp";
        /// <summary>
        /// 游戏右侧菜单：反馈
        /// </summary>
        public const string AKMenuFeedBack = "AKMenuFeedBack";
        /// <summary>
        /// 游戏右侧菜单：音量
        /// </summary>
        public const string AKMenuVolume = "AKMenuVolume";
        /// <summary>
        /// 游戏右侧菜单：显示取消关注牌按钮
        /// </summary>
        public const string AKBtnCancelFollow = "CancelFollow";

        /// <summary>
        /// The value adds "Game" to the name. ApplyChangeRoomWithBlind, ChangeRoomMenu,
        /// AKMenuChangeRoom and ChangeRoomSuccess are further distinct strings about changing room.
        /// </summary>
        public const string ApplyChangeRoom = "ApplyChangeGameRoom";
        /// <summary>
        /// 请求离开
        /// </summary>
        public const string ApplyLeave = "ApplyLeave";
        /// <summary>
        /// 申请摸牌
        /// </summary>
        public const string ApplyDrawCard = "ApplyDrawCard";
        /// <summary>
        /// 申请跟牌
        /// </summary>
        public const string ApplyFollowCard = "ApplyFollowCard";

        /// <summary>
        /// 申请比牌
        /// </summary>
        public const string ApplyCompareCard = "ApplyCompareCard";

        /// <summary>
        /// 申请弃牌
        /// </summary>
        public const string ApplyDiscardCard = "ApplyDiscardCard";

        /// <summary>
        /// 申请关闭托管
        /// </summary>
        public const string ApplyTrusteeOff = "ApplyTrusteeOff";

        /// <summary>
        /// 申请更换盲注与携码换房
        /// </summary>
        public const string ApplyChangeRoomWithBlind = "ApplyChangeRoomWithBlind";

        /// <summary>
        /// 换房成功
        /// </summary>
        public const string ChangeRoomSuccess = "ChangeRoomSuccess";

        #endregion

        /// <summary>
        /// 申请领取红点数量
        /// </summary>
        public const string ApplyActRedPointCount = "ApplyActRedPointCount";

        /// <summary>
        /// 刷新红点状态（领取按钮状态）
        /// </summary>
        public const string RefreshActRedPointState = "RefreshTableRedPointState";

        /// <summary>
        /// 刷新登陆活动领取状态
        /// </summary>
        public const string RefreshLoginRewardGetState = "RefreshLoginRewardGetState";
     
        /// <summary>
        /// 刷新别的玩家展示数据
        /// </summary>
        public const string RefreshOtherUserModelInfo = "RefreshOtherUserModelInfo";

        /// <summary>
        /// 展示游戏界面右下角的menu button
        /// </summary>
        public const string ShowRightMenuButtons = "ShowRightMenuButtons";

        /// <summary>
        /// 捡漏挑战：开始游戏
        /// </summary>
        public const string RoomAkPlayNow = "RoomAkPlayNow";
        /// <summary>
        /// 刷新房间内的坐下的玩家携带数量
        /// </summary>
        public const string RefreshOtherCoinsInfo = "RefreshOtherCoinsInfo";

        #region 战局图片分享
        /// <summary>
        /// 请求战局回顾界面
        /// </summary>
        public const string ShowGameRecordView = "ShowGameRecordView";
        /// <summary>
        /// 显示图片分享界面
        /// </summary>
        public const string ShowGameRecordShareView = "ShowGameRecordShareView";
        /// <summary>
        /// 分享汇报
        /// </summary>
        public const string GameRecordShareReport = "GameRecordShareReport";
        #endregion
    }
   
    #endregion

    #region 聊天控制器
    /// <summary>
    /// Its send and show/hide events are different strings from AKGameEvent.SendRoomChat,
    /// SendRoomEmoji, ShowChatView and HideEmojiView. A handler keyed on one set does not see the
    /// other.
    /// </summary>
    public static class ChatEvent
    {
        /// <summary>
        /// 显示房间内的聊天界面
        /// </summary>
        public const string ShowRoomChat = "ShowRoomChat";
        /// <summary>
        /// 加载聊天记录
        /// </summary>
        public const string LoadChatRecord = "LoadChatRecord";
        /// <summary>
        /// 发送聊天
        /// </summary>
        public const string RequestSendChat = "RequestSendChat";
        /// <summary>
        /// 发送表情
        /// </summary>
        public const string RequestSendExpression = "RequestSendExpression";
        /// <summary>
        /// 关闭房间内的聊天界面
        /// </summary>
        public const string HideRoomChat = "HideRoomChat";
    }
        #endregion
}
