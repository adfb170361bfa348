/*
 * Aliases share values, so Chip, CHIPS_TYPE and CHIP_TYPE all equal 1 and GoldBar equals 0.
 */
namespace VELLAVO.Views
{
    // 商城页签 (HallShopView的页签顺序)
    public enum ShopJumpAreaType
    {
        DIAMONDS_TYPE = 0,
        COINS_TYPE = 1,
        EXCHANGE_TYPE = 2,

        // 筹码页的其他叫法
        CHIPS_TYPE = COINS_TYPE,
        CHIP_TYPE = COINS_TYPE,
        Chip = COINS_TYPE,
        GoldBar = DIAMONDS_TYPE,
    }
}
