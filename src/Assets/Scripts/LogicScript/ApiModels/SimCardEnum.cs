/*
 * Numbers the two SIM slots as 1 and 2, with None as 0.
 */
namespace VELLAVO.Views
{
    // 短信支付使用的SIM卡
    public enum SimCardEnum
    {
        None = 0,
        First = 1,
        Second = 2,
    }
}
