/*
 * Reads the theme scene in use from a response and returns false when the dictionary is null or
 * has no key "a".
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // get_using_scene的结果：正在使用的主题场景
    public class UsingThemeSceneParameter : ApiParameter
    {
        public ThemeSceneInfo _usingThemeScene = new ThemeSceneInfo();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null || !dict.Contains("a"))
            {
                return false;
            }
            // The value under "a" is cast with as, so anything that is not a dictionary reaches
            // ThemeSceneInfo as null.
            return _usingThemeScene.FromDictionary(dict["a"] as IDictionary);
        }
    }
}
