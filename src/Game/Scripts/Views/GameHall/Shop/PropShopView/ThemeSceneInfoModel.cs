/*
 * Singleton holding the theme scene list. SetSceneList stores the given list itself, not a copy,
 * and turns null into an empty list.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 主题场景列表的缓存单例
    public class ThemeSceneInfoModel
    {
        private static ThemeSceneInfoModel _instance = new ThemeSceneInfoModel();
        public static ThemeSceneInfoModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ThemeSceneInfoModel();
                }
                return _instance;
            }
        }

        private List<ThemeSceneInfo> _sceneList = new List<ThemeSceneInfo>();

        public void SetSceneList(List<ThemeSceneInfo> list)
        {
            // Because the reference is stored, later changes to the caller's list show up here
            // too.
            _sceneList = list ?? new List<ThemeSceneInfo>();
        }
    }
}
