/*
 * Values 0 to 2 match the DIAMONDS, COINS and EXCHANGE values of ShopJumpAreaType.
 */
namespace VELLAVO.Views
{
    // 商城页签 ("EventTopTabChange"的页签序号)
    public enum TabType
    {
        RechargeDiamondsType = 0,
        RechargeCoinsType = 1,
        ExchangeCoinsType = 2,
    }
}
