namespace VELLAVO.Views
{
    // 为何引导玩家去商城反馈 (NoviceGuideData._shopGuideReason)
    public enum ShopGuideReason
    {
        None = 0,
        PaymentCodeNull,  // 充值码为空
        BuyFaile,         // 购买失败
    }
}
