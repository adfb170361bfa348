/*
 * Reads the list of chest statuses from key "a" into _boxStatusList and always returns true.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 所有宝箱 status 参数
    /// </summary>
    public class AllChestsStatus : ApiParameter
    {
        public List<ChestStatus> _boxStatusList = new List<ChestStatus>();

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            ApiParamHelper.TryGetListFromIDict<ChestStatus>(dict, "a", _boxStatusList);
            return true;
        }
    }
}
