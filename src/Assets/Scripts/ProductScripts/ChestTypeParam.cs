/*
 * Reads the chest type from key "a" of the push data into _type, passing "" as the fallback. Only
 * a null dictionary makes parsing fail.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 notify_add_box: 牌桌上赢得的宝箱
    public class ChestTypeParam : ApiParameter
    {
        /// <summary>
        /// 宝箱类型 (ChestType.Copper/Silver/Gold)
        /// </summary>
        public string _type { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _type = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            return true;
        }
    }
}
