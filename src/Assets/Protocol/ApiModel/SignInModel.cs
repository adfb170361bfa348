/*
 * Parses dictionaries with single-letter keys into sign-in data: a daily reward calendar with a
 * coin count, and a spin wheel with its costs and awards. Each response's FromDictionary reads its
 * scalar fields through ApiParamHelper. It then passes its nested list to a list type whose
 * FromList builds one item per element through that item's FromDictionary. Parsing fills the
 * receiving object in place, and SignInDaysAwardList appends to its list without resetting it, so
 * a fresh instance per payload keeps entries from piling up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class SignInDetailInfoResponse : ApiParameter
    {
        public long _coinsCount { get; set; }
        /// <summary>
        /// Created empty so it is never null; FromDictionary appends the parsed days to it.
        /// </summary>
        public SignInDaysAwardList _daysList = new SignInDaysAwardList();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            this._coinsCount = ApiParamHelper.GetInt64FromIDict(dict, "a", 0);
            // Key "b" must be present and be a list, otherwise parsing fails. The result of
            // FromList is not checked, so if one day entry fails, this still returns true with the
            // days parsed before it.
            if (dict.Contains("b") && dict["b"] is IList)
            {
                this._daysList.FromList(dict["b"] as IList);
            }
            else
            {
                return false;
            }
            return true;
        }
    }

    public class SignInDaysAward : ApiParameter
    {
        public long _daysTime { get; set; }
        public string _rewardStatus { get; set; }
        /// <summary>
        /// 用于展示的总金额
        /// </summary>
        public string _getallCoins { get; set; }
        /// <summary>
        /// 基础奖励
        /// </summary>
        public string _basicRewards { get; set; }
        public string _addRewards { get; set; }
        public int _continueLoginDays { get; set; }
        public bool _continueLoginMax { get; set; }
        public string _imgUrl { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            this._daysTime = ApiParamHelper.GetInt64FromIDict(dict, "a", 0);
            this._rewardStatus = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            this._getallCoins = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            this._basicRewards = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            this._addRewards = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            this._continueLoginDays = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            // True when "g" is 0, which includes an absent key because the default is 0; any other
            // number gives false.
            this._continueLoginMax = ApiParamHelper.GetIntFromIDict(dict, "g", 0) == 0 ? true : false;
            this._imgUrl = ApiParamHelper.GetStringFromIDict(dict, "h", "");
            return true;
        }
    }

    public class SignInDaysAwardList : ApiParameter
    {
        public List<SignInDaysAward> _daysInfoList = new List<SignInDaysAward>();
        /// <summary>
        /// Each element is cast to IDictionary, so a non-dictionary element throws
        /// InvalidCastException. The loop stops at the first entry whose FromDictionary fails, for
        /// example a null element, and returns false while keeping the entries added before it.
        /// </summary>
        public override bool FromList(IList list)
        {
            if (list == null)
            {
                return false;
            }
            IEnumerator enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                IDictionary dict = (IDictionary)enumerator.Current;

                SignInDaysAward innerObj = new SignInDaysAward();
                if (innerObj.FromDictionary(dict))
                {
                    this._daysInfoList.Add(innerObj);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class SignInSpineInfoResponse : ApiParameter
    {
        public int _freeNum { get; set; }
        public long _onceSpinCost { get; set; }
        public SignInSpinAwardList _awardsList = new SignInSpinAwardList();
        public int _multiSpinCount { get; set; }
        public long _multiSpinCost { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            this._freeNum = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            this._onceSpinCost = ApiParamHelper.GetInt64FromIDict(dict, "d", 0);
            // Key "e" is required as a list. Without it the method returns false before "f" and
            // "g" are read, so the multi-spin fields keep their previous values.
            if (dict.Contains("e") && dict["e"] is IList)
            {
                this._awardsList.FromList(dict["e"] as IList);
            }
            else
            {
                return false;
            }
            this._multiSpinCount = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            this._multiSpinCost = ApiParamHelper.GetInt64FromIDict(dict, "g", 0);
            return true;
        }
    }

    public class SignInSpinAward : ApiParameter
    {
        public string _rewardId { get; set; }
        public string _rewardType { get; set; }
        public string _rewardName { get; set; }
        public string _imgUrl { get; set; }
        public string _imgId { get; set; }
        public string _roleOrPropId { get; set; }
        public int _time { get; set; }
        public string _specialType { get; set; }
        public long _count { get; private set; }
        public CommonGetRewardResp _rewardResp { get; set; }
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            this._rewardId = ApiParamHelper.GetStringFromIDict(dict, "i", "");
            // Missing keys fall back to "1" for the reward type and "0" for the special type.
            // SignInAwardModel.SignInSpineInfoSort groups awards by that special type.
            this._rewardType = ApiParamHelper.GetStringFromIDict(dict, "a", "1");
            this._rewardName = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            this._imgUrl = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            this._imgId = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            this._roleOrPropId = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            this._time = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            this._specialType = ApiParamHelper.GetStringFromIDict(dict, "g", "0");
            this._count = ApiParamHelper.GetInt64FromIDict(dict, "h", 0);
            return true;
        }
    }
}
