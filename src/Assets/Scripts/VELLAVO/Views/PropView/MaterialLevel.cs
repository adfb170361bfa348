/*
 * Upgrade material grades, from C (1) up to SSS (5).
 */
namespace VELLAVO.ApiModel
{
    // 升级材料等级 (0 无)
    public enum MaterialLevel
    {
        C = 1,
        B = 2,
        A = 3,
        S = 4,
        SSS = 5,
    }
}
