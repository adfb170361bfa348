/*
 * Asset manager event. ExtraAssetLoaded's value is AssetLoaded, not its own name.
 */
namespace VELLAVO.Manager
{
    public static class AssetMgrEvent
    {
        public const string ExtraAssetLoaded = "AssetLoaded"; //提取资源发送事件名字
    }
}
