/*
 * Module name string for bag requests, held as a shared constant.
 */
namespace VELLAVO.ApiModel
{
    // 接口模块名
    public static class ModuleConstant
    {
        public const string BAG_MODULE = "bag.direct";
    }
}
