/*
 * Novice guide stages, guide popup kinds and task stages.
 */
namespace VELLAVO.Views
{
    public enum ENoviceGuideStage
    {
        None = 0,

        /// <summary>
        /// Each stage is its own bit, so several stages fit in one int. For example,
        /// SignStage|PlayNowStage is 2|4 = 6, and NewChestStage is 1&lt;&lt;13 = 8192.
        /// </summary>
        ServerStage = 1 << 0,

        SignStage = 1 << 1,

        PlayNowStage = 1 << 2,

        KnapsackStage = 1 << 3,

        LobbyFeedbackStage = 1 << 4,

        StoreFeedbackStage = 1 << 5,

        PlayerStage = 1 << 6,

        ActiveStage = 1 << 7,

        OutCardStage = 1 << 8,

        FollowCardStage = 1 << 9,

        TaskStage = 1 << 10,

        SettingFeedbackStage = 1 << 11,

        EnterChestStage = 1 << 12,

        NewChestStage = 1 << 13
    }

    public enum ENoviceGuidePopupView
    {
        None = 0, //无弹窗

        FingerPopup = 1, //指示手显示

        DialoguePopup = 2, //当前新手教程对话显示

        PlayNowPopup = 3, //游戏自动匹配
    }

    public enum ETaskStage
    {
        Play = 1,

        Win = 2,

        FirstWin = 3,

        FirstSpecial = 4,
    }
}
