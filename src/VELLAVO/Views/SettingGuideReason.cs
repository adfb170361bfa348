/*
 * None (0) means no guidance; values 1 to 3 each name one failed redemption case.
 */
namespace VELLAVO.Views
{
    // 设置里兑换码引导的原因
    public enum SettingGuideReason
    {
        None = 0,
        ExchangeCodeNull = 1,       // 没有输入兑换码
        ExchangeCodeError = 2,      // 兑换码错误或已兑换过
        NoExchangeNum = 3,          // 兑换次数已用完
    }
}
