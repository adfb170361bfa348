/*
 * Reads the list of chest rewards from key "a" into _chestRewards and always returns true.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 开启宝箱成功 响应
    /// </summary>
    public class OpenChestResp : ApiParameter
    {
        public List<ChestRewardInfo> _chestRewards = new List<ChestRewardInfo>();

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            ApiParamHelper.TryGetListFromIDict<ChestRewardInfo>(dict, "a", _chestRewards);
            return true;
        }
    }
}
