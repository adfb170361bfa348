/*
 * Names the hall events: quick play and joining a room, refreshing red points, reward and confirm
 * windows, the lobby guide, changing and showing roles, and notices when hall views fade in or
 * out. Values are matched as exact, case-sensitive text.
 */
namespace VELLAVO.CtrlEvent
{
    public static class HallEvent
    {
        public const string AKPlayNow = "AKPlayNow";

        /// <summary>
        /// The value is TXJoinRoom, unlike the AK-prefixed values around it, so code that matches
        /// on the literal text must use TXJoinRoom.
        /// </summary>
        public const string AKJoinRoom = "TXJoinRoom";

        public const string AKJoinRoomShowAni = "AKJoinRoomShowAni";

        public const string RefreshRedPoints = "RefreshRedPoints";

        public const string ShowLoginRewardView = "ShowLoginRewardView";

        public const string ShowChooseRoomView = "ShowChooseRoomView";

        public const string ShowConfirmWindow = "ShowConfirmWindow";

        public const string HideConfirmWindow = "HideConfirmWindow";

        public const string ShowLobbyWindows = "ShowLobbyWindows";

        public const string ShowHallWinNumAnimation = "ShowHallWinNumAnimation";

        public const string ShowLobbyGuideView = "ShowLobbyGuideView";

        public const string HideLobbyGuideView = "HideLobbyGuideView";

        public const string ShowFBInvitePromptView = "ShowFBInvitePromptView";

        public const string UpdateDefaultHead = "UpdateDefaultHead";


        public const string HallChangeRole = "HallChangeRole";

        public const string PlayRoleChangeEffect = "PlayRoleChangeEffect";

        public const string ShowHallModel = "ShowHallModel";


        public const string ShowRoleShowView = "ShowRoleShowView";

        public const string ShowReceiveRewardView = "ShowReceiveRewardView";

        public const string ShowRecallAwardView = "ShowRecallAwardView";

        public const string ShowRegistAwardView = "ShowRegistAwardView";

        public const string ShowFirstHallEnterAnimOver = "ShowFirstHallEnterAnimOver";

        public const string HallPopLoadAllChildWinFinish = "HallPopLoadAllChildWinFinish";

        public const string UserHeadForbiddenTips = "UserHeadForbiddenTips";

        public const string HallAllViewsFadeOut = "HallAllViewsFadeOut"; //大厅所有面板皆隐藏了的通知

        public const string HallHasViewsBeginToShow = "HallHasViewsBeginToShow"; //大厅一个面板开始播放淡入所触发的通知

        /// <summary>
        /// The value is spelled AKJoinRoomFaied, and because keys match by exact text, any listener
        /// must use that spelling.
        /// </summary>
        public const string AKJoinRoomFaied = "AKJoinRoomFaied"; //点击Ak快速匹配之后 快速匹配失败

    }
}
