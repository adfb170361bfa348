/*
 * Names the novice guide events, split by blank lines into three groups: hall guide steps, in-room
 * player steps, and the scripted table tutorial steps with their button clicks and completions.
 * Each value is the same as its constant's name.
 */
namespace VELLAVO.CtrlEvent
{
    public static class GuideEvent
    {
        public const string ShowBoxStagePopup = "ShowBoxStagePopup";

        public const string ShowFingerPopup = "ShowFingerPopup";

        public const string ShowDialoguePopup = "ShowDialoguePopup";

        public const string BoxClicked = "BoxClicked";

        public const string LobbyFeedBack = "LobbyFeedBack";

        public const string StoreFeedBack = "StoreFeedBack";

        public const string SettingFeedBack = "SettingFeedBack";

        public const string GuideToHall = "GuideToHall";

        public const string SaveGuideState = "SaveGuideState";

        public const string HidePopupGuideView = "HidePopupGuideView";

        public const string LobbyGuideFinish = "LobbyGuideFinish";


        /// <summary>
        /// The text is the same as ShopEvent.RequestUseRole, so these two constants are one key and
        /// a listener for either one receives dispatches made with both.
        /// </summary>
        public const string RequestUseRole = "RequestUseRole";

        public const string StartGame = "StartGame";

        public const string SelfActive = "SelfActive";

        public const string SelfOutCard = "SelfOutCard";

        public const string SelfFollowCard = "SelfFollowCard";

        public const string SelfJoinRoom = "SelfJoinRoom";

        public const string CurrentOperate = "CurrentOperate";


        public const string RoomFeedBack = "RoomFeedBack";

        public const string HideRoomGuide = "HideRoomGuide";

        public const string HideDialogueGuide = "HideDialogueGuide";

        public const string Welcome = "Welcome";

        public const string StartOperation = "StartOperation";

        /// <summary>
        /// Raise, Bet, Check, Fold and Finish are short plain values. They are different strings
        /// from TXGameEvent's ActionRaise, ActionBet, ActionCheck and ActionFold, so tutorial steps
        /// and real table actions use separate keys.
        /// </summary>
        public const string Raise = "Raise";

        public const string Bet = "Bet";

        public const string Check = "Check";

        public const string Fold = "Fold";

        public const string Finish = "Finish";

        public const string ClickedNextBtn = "ClickedNextBtn";

        public const string ClickedCheckBtn = "ClickedCheckBtn";

        public const string ClickedFinishBtn = "ClickedFinishBtn";

        public const string CompleteRaiseAction = "CompleteRaiseAction";

        public const string CompleteBetAction = "CompleteBetAction";

        public const string CompleteFoldAction = "CompleteFoldAction";

        public const string ShowGuidePlayNowAndSngGame = "ShowGuidePlayNowAndSngGame";

        public const string HideFoldGesture = "HideFoldGesture";

        public const string ShowFoldGesture = "ShowFoldGesture";
    }
}
