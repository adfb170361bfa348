/*
 * Parses one sign-in exchange item from single-letter keys "a" through "l", skipping "g". Each
 * read passes a fallback: "1" for the reward type, 0 for _time, "0" for the price and 1 for
 * _isCanExchange. FromDictionary does not set _rewardResp. Only a null dictionary returns false.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 一个签到兑换商品
    public class SignInExchangeCell : ApiParameter
    {
        public string _rewardType { get; set; }     // "1"金币 "2"道具 "3"角色
        public string _rewardName { get; set; }
        public string _imgUrl { get; set; }
        public string _imgId { get; set; }
        public string _roleOrPropId { get; set; }
        public int _time { get; set; }              // 有效天数，0/-1为永久
        public long _count { get; set; }
        public string _goodsId { get; set; }
        public string _price { get; set; }          // 兑换所需签到币
        public int _isCanExchange { get; set; }     // 1可兑换 0不可
        public string _rewardDesc { get; set; }
        public CommonGetRewardResp _rewardResp { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _rewardType = ApiParamHelper.GetStringFromIDict(dict, "a", "1");
            _rewardName = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _imgUrl = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            _imgId = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _roleOrPropId = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            _time = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            // The count is read as a long, so values past the int range are kept.
            _count = ApiParamHelper.GetInt64FromIDict(dict, "h", 0);
            _goodsId = ApiParamHelper.GetStringFromIDict(dict, "i", "");
            _price = ApiParamHelper.GetStringFromIDict(dict, "j", "0");
            _isCanExchange = ApiParamHelper.GetIntFromIDict(dict, "k", 1);
            _rewardDesc = ApiParamHelper.GetStringFromIDict(dict, "l", "");
            return true;
        }
    }
}
