/*
 * Names the in-room game events: reconnecting or falling back to login, the six table actions, the
 * room menu and in-room shop, stepping out and back, seat buttons, turning cards, changing rooms,
 * betting, card history, buy-in, chat and emoji, menu actions, countdowns, blinds, red points,
 * daily tasks and card power. Values are matched as exact, case-sensitive text.
 */
using UnityEngine;

namespace VELLAVO.CtrlEvent
{
    public static class TXGameEvent
    {
        public const string RetryConnectRoom = "RetryConnectRoom"; //快速匹配联网只有一次机会 ， 所以联网失败的时候会切换到备用的地址重连2次

        public const string ExitToLogin = "ExitToLogin"; //建立连接失败的时候退回到登录连接

        /// <summary>
        /// The action keys are different strings from GuideEvent's Raise, Bet, Check and Fold, so
        /// the tutorial steps and these actions are separate keys.
        /// </summary>
        public const string ActionCheck = "ActionCheck";

        public const string ActionBet = "ActionBet";

        public const string ActionCall = "ActionCall";

        public const string ActionRaise = "ActionRaise";

        public const string ActionAllin = "ActionAllin";

        public const string ActionFold = "ActionFold";


        public const string ShowRoomMenu = "ShowRoomMenu";

        public const string ChangeRoomMenu = "ChangeRoomMenu";

        public const string ShowRoomShop = "ShowRoomShop";

        public const string ApplyStepOut = "ApplyStepOut";

        public const string ApplyBackGame = "ApplyBackGame";

        public const string GameWaitSynTask = "GameWaitSynTask"; //同步任务等待完成之后抛出事件


        public const string ShowDeskSitDownBtn = "ShowDeskSitDownBtn";

        public const string ShowDeskWaitNextBtn = "ShowDeskWaitNextBtn";


        public const string StartTurnCardAnimate = "StartTurnCardAnimate";

        public const string ChangeGameRoom = "ChangeGameRoom";

        public const string UpdateRoomInfo = "UpdateRoomInfo";

        public const string ApplyBreakBet = "ApplyBreakBet"; //手动毁牌

        public const string ApplyBetChips = "ApplyBetChips";

        public const string ApplyBetAll = "ApplyBetAll"; //全压

        /// <summary>
        /// This value starts with a lowercase letter, and keys are case-sensitive, so
        /// ShowHistoryCardListView would be a different key.
        /// </summary>
        public const string showHistoryCardListView = "showHistoryCardListView";

        public const string HideHistoryCardListView = "HideHistoryCardListView";

        public const string ChangeBuyinMode = "ChangeBuyinMode";

        public const string RememberMySelectedCarryChips = "RememberMySelectedCarryChips";

        public const string SendRoomChat = "SendRoomChat";

        public const string SendRoomEmoji = "SendRoomEmoji";

        public const string SetBetChipsHeapPosition = "SetBetChipsHeapPosition";


        /// <summary>
        /// MenuChangeRoom is a different key from ChangeGameRoom above, even though the two names
        /// are close.
        /// </summary>
        public const string MenuBackToHallScene = "MenuBackToHallScene";

        public const string MenuStandup = "MenuStandup";

        public const string MenuChangeRoom = "MenuChangeRoom";

        public const string RefreshHistoryCards = "RefreshHistoryCards";


        /// <summary>
        /// The bet countdown and blind countdown finishes are separate keys.
        /// </summary>
        public const string BetCountDownFinish = "BetCountDownFinish";

        public const string BlindCountDownFinish = "BlindCountDownFinish";

        public const string ChooseBlind = "ChooseBlind";

        public const string ShowChooseCarry = "ShowChooseCarry";

        public const string CloseMenuWindow = "CloseMenuWindow";

        //Chat
        public const string ShowEmojiView = "ShowEmojiView";
        public const string ShowChatView = "ShowChatView";

        public const string HideEmojiView = "HideEmojiView";
        public const string ShowKeyboardView = "ShowKeyboardView";

        public const string SelfDropChips = "SelfDropChips";

        public const string TXShowSelfChatButton = "TXShowSelfChatButton"; //现实聊天界面按钮

        public const string TXHideRoomCurShowWindow = "TXHideRoomCurShowWindow"; //隐藏房间展示界面, 并记录当前弹出的是哪一个界面

        public const string TXShowRoomLastShowWindow = "TXShowRoomLastShowWindow"; //显示房间展示界面，回复到上一次展示的界面

        public const string TXAddFriend = "TXAddFriend"; //添加好友事件

        public const string TXResetUserHeadImageColor = "TXResetUserHeadImageColor"; //聊天界面关闭的时候去改变头像为灰色界面

        /// <summary>
        /// The text is the same as PersonalInfoEvent.ShowLevelUpAnimation, so these two constants
        /// are one key.
        /// </summary>
        public const string ShowLevelUpAnimation = "ShowLevelUpAnimation";

        public const string ShowActivityView = "ShowActivityView";

        /// <summary>
        /// This is a different string from HallEvent.RefreshRedPoints, so hall and room red-point
        /// refreshes use separate keys.
        /// </summary>
        public const string TXRefreshRedPoints = "TXRefreshRedPoints";

        public const string ShowDailyTaskView = "ShowDailyTaskView";

        public const string ReFreshCardPowerLevel = "ReFreshCardPowerLevel";  //刷新玩家牌力值
    }
}
