/*
 * Request name strings for the theme scene list and for the scene currently in use.
 */
namespace VELLAVO.ApiModel
{
    // 接口名
    public static class NameConstant
    {
        public const string THEME_SCENE_INFO = "theme_scene_info";
        public const string USING_SCENE = "get_using_scene";
    }
}
