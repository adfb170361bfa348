/*
 * String constants used as event names for the role and gift-package screens. Each value equals
 * its own field name, so dispatching and listening through the same constant avoids mismatched raw
 * strings.
 */
namespace VELLAVO.Define
{
    // 角色礼包相关的事件名
    public static class CEvent
    {
        public const string ShowCommonTip = "ShowCommonTip";
        public const string ShowRoleShowView = "ShowRoleShowView";
        public const string HallChangeRole = "HallChangeRole";
        public const string LoadRoleListInfo = "LoadRoleListInfo";
        public const string LoadGiftPackageListInfo = "LoadGiftPackageListInfo";
        public const string LoadGiftPackageDetailInfo = "LoadGiftPackageDetailInfo";
        public const string ShowGiftPackageDetailInfo = "ShowGiftPackageDetailInfo";
        public const string RequestBuyGiftPackage = "RequestBuyGiftPackage";
        public const string RequestUseRole = "RequestUseRole";
        public const string SeparateShowRoleInfoSure = "SeparateShowRoleInfoSure";
    }
}
