/*
 * Currency kinds for role or skin unlocks; numbering starts at 1, so 0 is no member.
 */
namespace VELLAVO.ApiModel
{
    // 角色/皮肤解锁的货币类型
    public enum EM_CurrencyType
    {
        Chip = 1,
        Diamond = 2,
    }
}
