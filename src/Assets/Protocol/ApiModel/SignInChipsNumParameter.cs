/*
 * Sends the spin count as decimal text under key "a"; for example, _num 10 sends "10".
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 签到转盘花金币抽奖 参数: 抽几次 (signin_spin)
    public class SignInChipsNumParameter : ApiParameter
    {
        public int _num { get; set; }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            dict["a"] = _num.ToString();
            return dict;
        }
    }
}
