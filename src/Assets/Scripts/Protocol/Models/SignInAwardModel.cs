/*
 * Eagerly created singleton that caches sign-in, spin wheel, exchange and lottery record responses
 * and answers queries over them. CompareExchangeResponse reorders the exchange list and collects
 * role ids, and IsNeedLoadExchangeData checks those ids to drop the cached exchange response.
 * SignInSpineInfoSort writes reordered spin awards into the cached spin response. Clear resets
 * every cached value to its empty state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 转盘奖项数据model
    /// </summary>
    public class SignInAwardModel
    {
        private static readonly SignInAwardModel _instance = new SignInAwardModel();
        public static SignInAwardModel Instance { get { return _instance; } }

        public long _currentCoins = 0;
        /// <summary>
        /// Role or prop ids from exchangeable role-type rewards. The list grows with every
        /// CompareExchangeResponse call and is emptied only by Clear, so ids can repeat.
        /// </summary>
        private List<string> _perRoleIdList = new List<string>();
        /// <summary>
        /// 兑换数据
        /// </summary>
        public SignInExchangeResponse _exchangeResponse;
        private List<SignInExchangeCell> _notCanEchange;

        public SignInDetailInfoResponse _signInDetailInfoResponse { get; set; }

        public string _lastLoadDetailsInfoDay = "";
        public string _lastLoadSpineInfoDay = "";

        public SignInSpineInfoResponse _signInSpineInfoResponse { get; set; }

        public LotteryCarouselRecordResponse _lotteryRecordResponse { get; set; }
        public long _lastLoadLotteryRecordTime = 0;
        public bool isCurrentLottery = false;

        public void CompareExchangeResponse()
        {
            if (_exchangeResponse == null || _exchangeResponse._exchangesList == null)
            {
                return;
            }
            if (_notCanEchange == null)
            {
                _notCanEchange = new List<SignInExchangeCell>();
            }
            else
            {
                _notCanEchange.Clear();
            }
            // Items with _isCanExchange 0 are removed in place and appended again after the loop,
            // so [A0, B1, C0, D1] becomes [B, D, A, C]. The i-- keeps the loop on the element that
            // slid into the removed slot.
            for (int i = 0; i < _exchangeResponse._exchangesList.Count; i++)
            {
                SignInExchangeCell sInfo = _exchangeResponse._exchangesList[i];
                if (sInfo._isCanExchange == 0)
                {
                    _notCanEchange.Add(sInfo);
                    _exchangeResponse._exchangesList.Remove(sInfo);
                    i--;
                }
                // Also runs for a removed item, but that item has _isCanExchange 0 and never
                // reaches the add below. Only reward type "3" with _time 0 or -1 and
                // _isCanExchange 1 adds its id.
                if (sInfo._rewardType == "3")
                {
                    if (sInfo._time == 0
                        || sInfo._time == -1)
                    {
                        if (sInfo._isCanExchange == 1)
                        {
                            _perRoleIdList.Add(sInfo._roleOrPropId);
                        }
                    }
                }
            }
            for (int i = 0; i < _notCanEchange.Count; i++)
            {
                _exchangeResponse._exchangesList.Add(_notCanEchange[i]);
            }
        }

        public bool IsHaveSignInAward()
        {
            if (_signInDetailInfoResponse != null)
            {
                SignInDaysAwardList awardList = _signInDetailInfoResponse._daysList;
                if (awardList != null)
                {
                    for (int i = 0; i < awardList._daysInfoList.Count; i++)
                    {
                        // Returns true at the first day with reward status "3", and false when no
                        // detail response is cached.
                        if (awardList._daysInfoList[i]._rewardStatus == "3")
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsHavaSignInFreeNum()
        {
            return _signInSpineInfoResponse != null && _signInSpineInfoResponse._freeNum > 0;
        }

        public void IsNeedLoadExchangeData(string roleId)
        {
            if (_perRoleIdList == null
                || _perRoleIdList.Count <= 0)
            {
                return;
            }
            // Reads the list of the static Instance rather than this object. A match nulls the
            // cached exchange response, and no match leaves it as it is.
            for (int i = 0; i < Instance._perRoleIdList.Count; i++)
            {
                if (Instance._perRoleIdList[i].Equals(roleId))
                {
                    Instance._exchangeResponse = null;
                    return;
                }
            }
        }

        public void SignInSpineInfoSort(SignInSpinAwardList list)
        {
            if (list == null || list._awardsList == null)
            {
                return;
            }
            // Skips sorting when there are more than six awards and the first award's special type
            // is not "0".
            if (list._awardsList.Count > 6
                && (!list._awardsList[0]._specialType.Equals("0")
                && !list._awardsList[0]._specialType.Equals("0")))
            {
                return;
            }
            List<SignInSpinAward> nolist = new List<SignInSpinAward>();
            List<SignInSpinAward> sPTypelist = new List<SignInSpinAward>();
            // Up to two awards with special type "1" or "2" go to sPTypelist in list order. A
            // third special and all other awards go to nolist.
            for (int i = 0; i < list._awardsList.Count; i++)
            {
                if (list._awardsList[i]._specialType == "1"
                    && sPTypelist.Count < 2)
                {
                    sPTypelist.Add(list._awardsList[i]);
                }
                else if (list._awardsList[i]._specialType == "2" && sPTypelist.Count < 2)
                {
                    sPTypelist.Add(list._awardsList[i]);
                }
                else
                {
                    nolist.Add(list._awardsList[i]);
                }
            }
            List<SignInSpinAward> tmpList = new List<SignInSpinAward>();
            int index = 0;
            // Rebuilds only when at least one special exists. Slot 0 gets the first special, slot
            // 5 the second, and the other slots fill from nolist in order. For eight awards with
            // specials at positions 3 and 6, the order becomes [a3, a0, a1, a2, a4, a6, a5, a7].
            if (list._awardsList.Count > nolist.Count)
            {
                for (int i = 0; i < list._awardsList.Count; i++)
                {
                    if (i == 0)
                    {
                        if (sPTypelist.Count > 0)
                        {
                            tmpList.Add(sPTypelist[0]);
                        }
                        else
                        {
                            if (index < nolist.Count)
                            {
                                tmpList.Add(nolist[index]);
                                index++;
                            }
                        }
                    }
                    else if (i == 5)
                    {
                        if (sPTypelist.Count > 1)
                        {
                            tmpList.Add(sPTypelist[1]);
                        }
                        else
                        {
                            if (index < nolist.Count)
                            {
                                tmpList.Add(nolist[index]);
                                index++;
                            }
                        }
                    }
                    else
                    {
                        if (nolist.Count > index)
                        {
                            tmpList.Add(nolist[index]);
                            index++;
                        }
                    }
                }
            }
            // The result goes into the cached spin response, not into the list passed in, and only
            // when the counts match. With two specials and fewer than six awards, the second
            // special never gets a slot, so the counts differ and nothing changes.
            if (tmpList.Count == list._awardsList.Count
                && _signInSpineInfoResponse != null)
            {
                _signInSpineInfoResponse._awardsList._awardsList = tmpList;
            }
            return;
        }

        public TimeState GetTimeState(string time)
        {
            // DateTime.Now.Date is local, and dates are compared without their time part. Any date
            // other than yesterday, today or tomorrow gives None.
            DateTime dataTime = FormatUtil.FormatTimestampToTime(time);
            DateTime today = DateTime.Now.Date;
            if (dataTime.Date == today)
            {
                return TimeState.Today;
            }
            else if (dataTime.Date == today.AddDays(-1))
            {
                return TimeState.Yesterday;
            }
            else if (dataTime.Date == today.AddDays(1))
            {
                return TimeState.Tomorrow;
            }
            return TimeState.None;
        }

        public void Clear()
        {
            this._currentCoins = 0;
            this._exchangeResponse = null;
            this._signInDetailInfoResponse = null;
            this._signInSpineInfoResponse = null;
            this._lastLoadDetailsInfoDay = "";
            this._lastLoadSpineInfoDay = "";
            this._lotteryRecordResponse = null;
            this._lastLoadLotteryRecordTime = 0;
            this._notCanEchange = null;
            this.isCurrentLottery = false;
            _perRoleIdList.Clear();
        }
    }
}
