/*
 * Names app-wide events: logout, the scene and mode loading screens, common tips, fading views
 * out, handling the escape key, network and authorization prompts, reporting HTTP failures,
 * timeouts and successes, and refreshing currency. Values are matched as exact text, and since
 * they are const, changing one means rebuilding every caller.
 */
using UnityEngine;

namespace VELLAVO.CtrlEvent
{
    public static class MainEvent
    {
        public const string LogOut = "LogOut";

        public const string ShowSceneLoading = "ShowSceneLoading";

        /// <summary>
        /// Cancel and Hide are two different keys for the scene loading screen, so a listener on
        /// HideSceneLoading does not receive CancelSceneLoading.
        /// </summary>
        public const string CancelSceneLoading = "CancelSceneLoading";

        public const string HideSceneLoading = "HideSceneLoading";

        public const string SceneReadyLoading = "SceneReadyLoading";
        //停止掉SceneLoadingFakeProgress的自动增长，伪飞到99,如果有真正的场景已经准备好了的进度数据时，传递过去覆盖掉这个伪进度；

        public const string ShowModeBigLoading = "ShowModeBigLoading"; //显示强制切换游戏模式的loading界面

        public const string HideModeBigLoading = "HideModeBigLoading"; //隐藏强制切换游戏模式的loading界面

        public const string ShowCommonTip = "ShowCommonTip"; //显示tip

        public const string HideCommonTip = "HideCommonTip";

        public const string ViewFadeOut = "ViewFadeOut";

        public const string CodeKeyEscapeEvent = "CodeKeyEscapeEvent";

        public const string ApplyOutCurrentScene = "ApplyOutCurrentScene";

        public const string ShowHallCenterMode = "ShowHallCenterMode"; //显示大厅中间模块

        public const string HideHallCenterMode = "HideHallCenterMode"; //隐藏大厅中间模块

        public const string ShowAndroidEditBox = "ShowAndroidEditBox";

        public const string ShowReceiveBankruptcyRewardView = "ShowReceiveBankruptcyRewardView";

        public const string HideDataLoading = "HideDataLoading"; //关闭数据加载界面

        public const string FbKickOutOutCurrnetScene = "FbKickOutOutCurrnetScene"; //退出当前场景

        public const string HideAllShowWindow = "HideAllShowWindow"; //隐藏所有展示界面

        public const string ShowWifiTips = "ShowWifiTips"; //弹出网络提示界面

        public const string HideWifiTips = "HideWifiTips"; //关闭网络提示界面

        public const string ShowAuthorizeWindow = "ShowAuthorizeWindow"; //弹出授权提示界面

        public const string HideAuthorizeWindow = "HideAuthorizeWindow"; //关闭授权提示界面

        public const string StartManualConnect = "StartManualConnect"; //开始手动连接socket服务器

        /// <summary>
        /// The value is ShowHttpFailedWindow, not HttpFailedHandle, so listeners that key on the
        /// text must use the value.
        /// </summary>
        public const string HttpFailedHandle = "ShowHttpFailedWindow";

        public const string HandleHttpFailedList = "HandleHttpFailedList"; //重新建立连接或维护

        public const string HttpCallTimeOut = "HttpCallTimeOut"; //http请求超时回调Event

        public const string HttpCallSuccess = "HttpCallSuccess";

        public const string RefreshAllChipsAndDiamonds = "RefreshAllChipsAndDiamonds"; //更新所有筹码和钻石
    }
}
