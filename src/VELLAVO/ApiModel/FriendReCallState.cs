namespace VELLAVO.ApiModel
{
    // 召回好友的状态
    public enum FriendReCallState
    {
        /// <summary>
        /// Numbers must match the _reCallState ints read from the server; do not renumber.
        /// </summary>
        Recall = 0,         // 可召回
        Invited = 1,        // 已邀请
        ReceiveAward = 2,   // 可领奖
        GotAward = 3,       // 已领奖
    }
}
