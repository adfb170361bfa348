/*
 * Builds the open-chest request dictionary, converting every property to a string under keys "a"
 * to "d".
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 开启宝箱 参数
    /// </summary>
    public class OpenChestParam : ApiParameter
    {
        /// <summary>
        /// 是否是砖石解锁操作，如果是，当到天仙宝座时，砖石够后，直接解锁出奖励！
        /// </summary>
        public bool _isDiamondUnlock { get; set; }

        /// <summary>
        /// 当前宝箱解锁需要的钻石数量.
        /// </summary>
        public int _unlockDiamonds { get; set; }

        /// <summary>
        /// 服务端的倒计时，秒为单位
        /// </summary>
        public int _time { get; set; }

        /// <summary>
        /// 当前宝箱的位置
        /// </summary>
        public int _index { get; set; }

        public override System.Collections.IDictionary ToDictionary()
        {
            System.Collections.IDictionary dict = new Dictionary<string, string>();
            // The bool is sent as "1" or "0" because the dictionary holds only strings.
            dict["a"] = _isDiamondUnlock ? "1" : "0";
            dict["b"] = _unlockDiamonds.ToString();
            dict["c"] = _time.ToString();
            dict["d"] = _index.ToString();
            return dict;
        }
    }
}
