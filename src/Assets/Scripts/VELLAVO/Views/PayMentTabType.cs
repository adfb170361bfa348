/*
 * Shop product tabs; ChipType and ChipsType are other names for CoinsType.
 */
namespace VELLAVO.Views
{
    // 商城当前显示的商品种类
    public enum PayMentTabType
    {
        CoinsType,
        DiamondsType,
        ExchangeCoinsType,

        // 筹码的其他叫法
        ChipType = CoinsType,
        ChipsType = CoinsType,
    }
}
