/*
 * Names the login events: guest and Facebook login, loading the info needed at startup, quitting,
 * uploading guide data, the update announcement, and the point where the permission check is
 * complete.
 */
namespace VELLAVO.CtrlEvent
{
    public static class LoginEvent
    {
        public const string GuestLogin = "GuestLogin";

        public const string FBLogin = "FBLogin";

        public const string LoadRequiredInfo = "LoadRequiredInfo";

        public const string FBLoginFailedEvent = "FBLoginFailedEvent";

        public const string QuitGame = "QuitGame";

        public const string UpLoadingGuideData = "UpLoadingGuideData";

        public const string OpenFansPage = "OpenFansPage";

        public const string ShowLoginBtn = "ShowLoginBtn"; //热更结束后开始尝试登陆成功的离开登录界面的时候发送这个事件 ， 通知LoginView开始自动登录

        /// <summary>
        /// The value is PreloadAssetsFinish, which is shorter than the constant's name, and
        /// matching uses the value.
        /// </summary>
        public const string PreloadAssetsFinished = "PreloadAssetsFinish"; //预加载资源完成后发送这个事件 表示 Asset已经加载完了 ， 可以跳转大厅了

        public const string ShowUpdateAnnounceView = "ShowUpdateAnnounceView";

        public const string CancleUpdateGoOnGame = "CancleUpdateGoOnGame";

        public const string VerificationPermissionsComplete = "VerificationPermissionsComplete";
    }
}
