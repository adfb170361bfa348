/*
 * Reads the entry chest status from key "a" and its countdown from key "b", with 0 as each
 * default, and always returns true.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 入口宝箱 status 参数
    /// </summary>
    public class ChestSystemStatus : ApiParameter
    {
        // 入口宝箱状态
        public ChestStatusEnum _status { get; set; }

        // 当前宝箱解锁倒计时
        public int _time { get; set; }

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            _status = (ChestStatusEnum)ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            _time = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            return true;
        }
    }
}
