/*
 * Identifies which left-side tab of the prop shop to jump to, numbered 0 to 2.
 */
namespace VELLAVO.Views
{
    // 道具商城左侧页签
    public enum PropShopJumpAreaType
    {
        EGG_TYPE = 0,
        EXCHANGE_TYPE = 1,
        SCENE_TYPE = 2,
    }
}
