/*
 * Represents one chest slot parsed from keys "a" to "f": type, status, countdown, diamond cost,
 * time modulus and slot index. GetOpenDiamonds gives the diamond price. A locked chest uses the
 * stored cost. Any other status uses a price scaled from the remaining time and rounded.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 宝箱status 参数
    /// </summary>
    public class ChestStatus : ApiParameter
    {
        /// <summary>
        /// 宝箱类型（铜宝箱ID：11010001 银宝箱ID：11010002 金宝箱ID：11010003)
        /// </summary>
        public string _type { get; set; }

        /// <summary>
        /// 宝箱状态 2为解锁中　3为已达到解锁时间，但是未点击(等同于可解锁状态）
        /// </summary>
        public ChestStatusEnum _status { get; set; }

        /// <summary>
        /// 标识倒计时。如果是解锁中状态，标识的是倒计时剩余时间。如果是可解锁状态！
        /// </summary>
        public int _time { get; set; }

        /// <summary>
        /// 打开解锁宝箱所需要的砖石数量
        /// </summary>
        public int _openDiamonds { get; set; }

        /// <summary>
        /// 宝箱的解锁时间数值： total/modulus
        /// </summary>
        public int _modulus { get; set; }

        /// <summary>
        /// 宝箱在第几个位置，index下标
        /// </summary>
        public int _index { get; set; }

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            // Every read passes a default (empty string or 0), and the method returns true
            // regardless.
            _type = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _status = (ChestStatusEnum)ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            _time = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            _openDiamonds = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            _modulus = ApiParamHelper.GetIntFromIDict(dict, "e", 0);
            _index = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            return true;
        }

        /// <summary>
        /// 根据当前宝箱的状态和时间 取得宝箱解锁所需要的钻石数
        /// </summary>
        /// <returns></returns>
        public int GetOpenDiamonds()
        {
            // A locked chest has a fixed price, so the time-based formula applies only to the
            // other statuses.
            if (_status == ChestStatusEnum.Lock)
            {
                return _openDiamonds;
            }
            else
            {
                // _time * _modulus is multiplied in int arithmetic before the float division. For
                // example, 3600 * 50 = 180000 and 180000 / 100000 = 1.8.
                float openDiamonds = _time * _modulus / 100000f;
                if (openDiamonds >= 1)
                {
                    // Rounds half up. With 1.8 the fraction 0.8 is at least 0.5, so the value
                    // becomes 2.8 and truncates to 2, while 1.4 would give 1.
                    if (openDiamonds - (int)openDiamonds >= 0.5f)
                    {
                        openDiamonds += 1f;
                    }

                    return (int)openDiamonds;
                }
                else if (openDiamonds > 0 && openDiamonds < 1)
                {
                    // Any positive cost under one diamond costs 1. For example, 10 * 100 / 100000
                    // = 0.01 returns 1.
                    return 1;
                }
                else
                {
                    // A zero or negative product, such as a zero time, means no diamonds are
                    // needed.
                    return 0;
                }
            }
        }
    }
}
