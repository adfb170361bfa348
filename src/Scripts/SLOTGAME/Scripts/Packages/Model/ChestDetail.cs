/*
 * Turns a chest-detail dictionary into a status, countdown, diamond cost and text. It reads keys
 * "b" to "e" and always returns true.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 宝箱详情 参数
    /// </summary>
    public class ChestDetail : ApiParameter
    {
        /// <summary>
        /// 宝箱状态 0为未解锁 1为已解锁　2为解锁中　3为已达到解锁时间，但是未点击(等同于可解锁状态）
        /// </summary>
        public ChestStatusEnum _status { get; set; }

        /// <summary>
        /// 标识倒计时，如果是解锁中状态，标识的是倒计时剩余时间，如果是可解锁状态，就没有这个值！
        /// </summary>
        public int _time { get; set; }

        /// <summary>
        /// 未解锁状态下，解锁需要消耗的砖石数量
        /// </summary>
        public int _unLockDiamonds { get; set; }

        /// <summary>
        /// 解锁宝箱中的默认提示，客户端可以自定义，服务端是统一的固定提示
        /// </summary>
        public string _desc { get; set; }

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            // Key "a" is not read. The status int is cast to ChestStatusEnum without any range
            // check.
            _status = (ChestStatusEnum)ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            _time = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            _unLockDiamonds = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            _desc = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            return true;
        }
    }
}
