/*
 * Lazily created singleton holding per-login game state: the theme scene in use, its background
 * texture and a new-version flag. Clear resets all three so nothing carries into the next login.
 */
using UnityEngine;
using VELLAVO.ApiModel;

namespace VELLAVO.Manager
{
    // 本次登录的游戏信息：正在使用的主题场景及其背景图，是否有新版本
    public class GameInfoManager
    {
        private static GameInfoManager _instance;

        public ThemeSceneInfo v_UsingThemeScene;
        public Texture v_UsingThemeSceneTexture;
        public bool v_HasNewVersion;

        /// <summary>
        /// Creates the instance on the first call; later calls return the same object.
        /// </summary>
        public static GameInfoManager Instance()
        {
            if (_instance == null)
            {
                _instance = new GameInfoManager();
            }
            return _instance;
        }

        public void Clear()
        {
            v_UsingThemeScene = null;
            v_UsingThemeSceneTexture = null;
            v_HasNewVersion = false;
        }
    }
}
