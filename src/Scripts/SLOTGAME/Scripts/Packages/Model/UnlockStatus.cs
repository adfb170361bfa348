/*
 * Reads the remaining unlock countdown from key "a" into _time, with 0 as the default, and always
 * returns true.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 宝箱解锁状态 参数
    /// </summary>
    public class UnlockStatus : ApiParameter
    {
        /// <summary>
        /// 剩余倒计时，为0时说明已经到达解锁时间了！
        /// </summary>
        public int _time { get; set; }

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            _time = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            return true;
        }
    }
}
