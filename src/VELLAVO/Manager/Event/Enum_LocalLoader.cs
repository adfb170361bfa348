/*
 * Categories for loading local resources.
 */
namespace VELLAVO.Manager
{
    public enum EM_LocalLoaderType
    {
        None = 0,

        ActivityImg = 1,

        HeadImg = 2,

        ItemImg = 3,

        FeedBackImg = 4,

        /// <summary>
        /// ThemeScene's value, 6, is greater than Count's value, 5.
        /// </summary>
        Count = 5,

        ThemeScene = 6, //用于主题场景的资源加载
    }
}
