/*
 * Gives fixed string role ids constant names, so callers can refer to a role by name instead of
 * repeating its raw id.
 */
using VELLAVO.ApiModel;

namespace VELLAVO
{
    public class RoleID
    {
        public const string Daobing = "10020001";
        public const string Bunny = "10020002";
        public const string Geng = "10020003";
        public const string Rose = "10020004";
        public const string Magic = "10020005";
        public const string Miao = "10020006";
        public const string Joker = "10020007";
        public const string Ploy = "10020008";
    }
}
