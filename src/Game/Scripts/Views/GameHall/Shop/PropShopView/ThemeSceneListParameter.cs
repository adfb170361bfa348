/*
 * Parses the scene list under "a" into ThemeSceneInfo entries. GetList returns the internal list
 * itself, which the next parse clears and refills in place, so any held reference changes with it.
 * Passing it to ThemeSceneInfoModel.SetSceneList shares that one list between both classes.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 主题场景列表 (NameConstant.THEME_SCENE_INFO)
    public class ThemeSceneListParameter : ApiParameter
    {
        private List<ThemeSceneInfo> _sceneList = new List<ThemeSceneInfo>();

        public List<ThemeSceneInfo> GetList()
        {
            return _sceneList;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _sceneList.Clear();
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _sceneList);
        }
    }
}
