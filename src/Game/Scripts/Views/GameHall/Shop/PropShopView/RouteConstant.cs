/*
 * Holds route-name string constants for API calls, one per route.
 */
namespace VELLAVO.ApiModel
{
    // 接口路由名
    public static class RouteConstant
    {
        public const string BAG_ROUTE = "bag";
    }
}
