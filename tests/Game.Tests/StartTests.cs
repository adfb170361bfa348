/*
 * Starts the game against a local test server and checks its start-up path. It runs frames until
 * the common asset bundle has loaded, then asserts that the listed manager singletons exist and
 * that the config uses the local test host. Finally it checks that the Login scene's root carries
 * a LoginContext bound to its own GameObject.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Main;
using VELLAVO.Manager;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LauncherCreatesEveryManagerAndLoginContextStarts()
        {
            // Dispose resets the engine loop and stops the server, so a later test starts fresh.
            using (var game = new TestGame())
            {
                // RunUntil returns false after ten seconds, so a stalled load fails here, not at
                // the null checks.
                Assert.True(game.RunUntil(() => AssetBundleManager.Instance() != null && AssetBundleManager.Instance().v_IsCommonAssetBundleLoaded));

                Assert.NotNull(ConfigManager.Instance());
                Assert.NotNull(AssetCacheManager.Instance());
                Assert.NotNull(SoundManager.Instance());
                Assert.NotNull(SocketManger.Instance());
                Assert.NotNull(WWWManager.Instance());
                Assert.NotNull(SceneLoadingManager.Instance());
                Assert.NotNull(UserInfoManager.Instance());
                Assert.NotNull(NativeServiceManager.Instance());
                Assert.NotNull(GameQualityManager.Instance());
                Assert.NotNull(AppDataReportManager.Instance());
                Assert.NotNull(LoginAwardTimerManager.Instance);
                Assert.NotNull(ChestSystemTimerManager.Instance);
                Assert.Equal(ConfigManager.HostContextType.HostLocalTest, ConfigManager.Instance()._currentHostType);

                var root = Object.FindObjectOfType<LoginRoot>();
                var context = Assert.IsType<LoginContext>(root.context);
                Assert.Same(root.gameObject, context.injectionBinder.GetInstance<GameObject>(ContextKeys.CONTEXT_VIEW));
                // The shell's tree output lists object paths; finding Root/MainView shows the
                // login view was built under Root.
                Assert.Contains("Root/MainView", game.Do("tree Root"));
            }
        }
    }
}
