/*
 * Names the events of the permission flow: the result of a check or request, coming back from
 * system settings, and losing a permission while the app is watching for it.
 */
namespace VELLAVO.CtrlEvent
{
    public static class PermissionsEvent
    {
        //申请检查权限回调
        public const string CheckAndRequestPermissionsCallback = "CheckAndRequestPermissionsCallback";

        //到系统设置回调
        public const string GotoSettingCallback = "GotoSettingCallback";

        //到系统设置
        public const string RequestGotoSysSetting = "RequestGotoSysSetting";

        //监控逻辑处理，如果到系统界面设置拒绝权限的时候调用
        public const string OverseeAndGetPermissionsLose = "OverseeAndGetPermissionsLose";
    }
}
