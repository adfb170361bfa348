/*
 * Names the prop shop events: the gashapon egg draw and its reward view, and theme scenes,
 * including exhibition and unlock views, unlock and use requests with separate success keys,
 * setting the background scene, refreshing scene info, and the gashapon red point.
 */
namespace VELLAVO.CtrlEvent
{
    public static class PropShopEvent
    {
        public const string ShowPropShopView = "ShowPropShopView"; //显示道具商城

        public const string GetGashaponInfo = "GetGashaponInfo"; //尝试从服务器获取扭蛋界面的信息

        public const string RequestThemeSceneInfo = "RequestThemeSceneInfo"; //尝试从服务器获取主题场景信息

        public const string SpinEgg = "SpinEgg"; //请求扭蛋

        public const string ShowEggRewardView = "ShowEggRewardView"; //显示扭蛋界面

        public const string ShowSceneExhibitionView = "ShowSceneExhibitionView"; //显示主题场景展览界面

        public const string HideSceneExhibitionView = "HideSceneExhibitionView"; //隐藏场景展览界面

        public const string ShowSceneUnlockView = "ShowSceneUnlockView"; //请求展示场景解锁界面

        public const string HideSceneUnlockView = "HideSceneUnlockView"; //请求关闭场景解锁界面

        /// <summary>
        /// RequestUnlockScene and RequestUnlockSceneSuccess are different strings, so a handler on
        /// one is not reached by the other.
        /// </summary>
        public const string RequestUnlockScene = "RequestUnlockScene"; //发送解锁场景请求

        public const string RequestUnlockSceneSuccess = "RequestUnlockSceneSuccess"; //解锁场景请求成功

        public const string RequestUseScene = "RequestUseScene"; //使用场景

        public const string RequestUseSceneSuccess = "RequestUseSceneSuccess"; //使用场景成功

        public const string SetBackgroundScene = "SetBackgroundScene"; //设置背景场景

        public const string RefreshSceneInfo = "RefreshSceneInfo"; //更新当前页面的场景信息

        public const string GetUsingScene = "GetUsingScene"; //获取当前使用场景的Item数据

        /// <summary>
        /// This is kept apart from GetUsingScene, so a request from PropShopView uses its own key.
        /// </summary>
        public const string GetUsingSceneInPropShopView = "GetUsingSceneInPropShopView"; //获取当前使用场景的Item数据，针对PropShopView

        public const string PropShopFadeOut = "PropShopFadeOut"; //PropShop:FadeOut

        public const string RefreshNiudanRedPoint = "RefreshNiudanRedPoint"; //刷新扭蛋红点
    }
}
