namespace VELLAVO.ApiModel
{
    // 牌桌当前局的状态 (AKGameModel.GameState)
    public enum EM_GameState
    {
        WaitStart = 0,   // 等待开局
        Gaming,          // 游戏中: 发牌、下注轮
        GameOver,        // 结算
    }
}
