/*
 * Numbers the two currencies, coins as 0 and diamonds as 1.
 */
namespace VELLAVO.ApiModel
{
    // 货币类型
    public enum MoneyType
    {
        Coins = 0,
        Diamonds = 1,
    }
}
