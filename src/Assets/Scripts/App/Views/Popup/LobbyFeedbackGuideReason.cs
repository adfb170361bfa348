namespace VELLAVO.Views
{
    // 为何引导玩家去大厅反馈 (NoviceGuideData._lobbyFeedbackGuideReason)
    public enum LobbyFeedbackGuideReason
    {
        None = 0,
        Resume_NewbiePhase = 0,   // 回到新手阶段: 没有去反馈的理由 (HallPopMediator 以 0 判断)
    }
}
