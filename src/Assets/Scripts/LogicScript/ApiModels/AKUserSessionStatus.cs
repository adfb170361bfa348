namespace VELLAVO.ApiModel
{
    // 座位玩家状态位 (AKSeatedPlayer._currentStatus)
    public enum AKUserSessionStatus
    {
        ST_RUN_GAME = 0x01, // 已坐下(在线)
        ST_ONROUND = 0x02,  // 在本回合中
    }
}
