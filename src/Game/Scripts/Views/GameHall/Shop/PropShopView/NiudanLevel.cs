/*
 * Machine tiers 1 to 3 in left-to-right display order; NiudanInfo falls back to the machine id
 * when no level is sent.
 */
namespace VELLAVO.ApiModel
{
    // 扭蛋机等级 (扭蛋界面从左到右)
    public enum NiudanLevel
    {
        Primary = 1,
        Intermediate = 2,
        Advanced = 3,
    }
}
