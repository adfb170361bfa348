/*
 * One chest reward, read from keys "a" to "d"; each read passes an empty string or zero as its
 * default, and FromDictionary returns false only for a null dictionary.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 宝箱开出的一项奖励
    /// </summary>
    public class ChestRewardInfo : ApiParameter
    {
        /// <summary>
        /// 奖励类型 "1"金币 "8"升级材料 ...
        /// </summary>
        public string _type { get; set; }

        public long _count { get; set; }

        public string _imageUrl { get; set; }

        /// <summary>
        /// 材料等级
        /// </summary>
        public int matLevel { get; set; }

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _type = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            // The count is read as a 64-bit value.
            _count = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            _imageUrl = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            matLevel = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            return true;
        }
    }
}
