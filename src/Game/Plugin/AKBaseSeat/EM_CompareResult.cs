/*
 * Outcome of a hand comparison; Undefine (0) is the default value before any result is set.
 */
namespace VELLAVO.Basement
{
    // 比牌结算结果
    public enum EM_CompareResult
    {
        Undefine = 0,
        Win,
        Draw,
        Lose,
    }
}
