/*
 * Data models that turn server dictionaries with single-letter keys into activity, ranking, banner
 * and play-task objects. Most FromDictionary methods first require certain keys to hold strings
 * and return false before assigning anything. Numeric fields are then read through ApiParamHelper
 * with a default argument, and nested lists or objects are filled by the helper's list readers or
 * by FromObject. Keys outside the required set are optional, and several fields are never set by
 * these parsers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Views;

namespace VELLAVO.ApiModel
{
    public class ActivityCategory
    {
        public const string C_Game = "1";
        public const string C_Show = "2";
        public const string C_Rank = "3";
        public const string C_Sift = "4";
    }

    public class ActivityRankViewData : ApiParameter
    {
        public string rankId;
        public List<long> blindArray = new List<long>();
        public string startTime;
        public string endTime;
        public List<ActivityRankViewAwardData> awardListData = new List<ActivityRankViewAwardData>();
        public List<RankViewIntegralItem> rankViewIntegralList = new List<RankViewIntegralItem>();
        public string playType;
        public int inteType = 0;
        public int endType = 0;
        /// <summary>
        /// Not filled by FromDictionary; requestLabelId is read from key "k" instead.
        /// </summary>
        public string labelId;
        public int requestLabelId = 0;
        public SimpleRankInfoData simpleRankData = new SimpleRankInfoData();
        /// <summary>
        /// Not filled by FromDictionary, so it keeps its initial 0.
        /// </summary>
        public int isRoom = 0;

        public override bool FromDictionary(IDictionary dict)
        {
            // Keys a, c, d, e, g, j and k must be strings. Keys b, f and h are optional lists and
            // i is a nested object, so a reply may leave those out and still pass these checks.
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("c") || !(dict["c"] is string)) return false;
            if (!dict.Contains("d") || !(dict["d"] is string)) return false;
            if (!dict.Contains("e") || !(dict["e"] is string)) return false;
            if (!dict.Contains("g") || !(dict["g"] is string)) return false;
            if (!dict.Contains("j") || !(dict["j"] is string)) return false;
            if (!dict.Contains("k") || !(dict["k"] is string)) return false;

            rankId = dict["a"] as string;

            startTime = dict["c"] as string;
            endTime = dict["d"] as string;

            playType = dict["e"] as string;

            // Keys g, j and k passed the string check above, so these reads convert their string
            // values, with 0 as the default argument.
            inteType = ApiParamHelper.GetIntFromIDict(dict, "g", 0);

            endType = ApiParamHelper.GetIntFromIDict(dict, "j", 0);

            requestLabelId = ApiParamHelper.GetIntFromIDict(dict, "k", 0);

            // The list readers add into the lists created with this object. Their Try results are
            // ignored, so a missing or malformed list does not fail the parse.
            ApiParamHelper.TryGetInt64ListFromIDict(dict, "b", blindArray);

            ApiParamHelper.TryGetListFromIDict(dict, "f", awardListData);

            ApiParamHelper.TryGetListFromIDict(dict, "h", rankViewIntegralList);

            // The return value of FromObject is ignored, so a nested parse that reports failure
            // does not make this method return false.
            simpleRankData.FromObject(dict["i"]);
            return true;

        }
    }

    public class ActivityRankViewAwardData : ApiParameter
    {
        public int startRank;
        public int endRank;
        public List<RewardData> awardList = new List<RewardData>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            // The rank bounds come from the required string keys a and b converted to int; key c
            // holds the optional reward list.
            startRank = ApiParamHelper.GetIntFromIDict(dict, "a", 0);

            endRank = ApiParamHelper.GetIntFromIDict(dict, "b", 0);

            ApiParamHelper.TryGetListFromIDict(dict, "c", awardList);

            return true;
        }
    }

    public class RankViewIntegralItem : ApiParameter
    {
        public string first;
        public string second;

        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;

            first = dict["a"] as string;
            second = dict["b"] as string;

            return true;
        }
    }

    public class SimpleRankInfoData : ApiParameter
    {
        public string rankType;
        public string count;
        public int isRank;
        public string rankCount;

        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            if (!dict.Contains("c") || !(dict["c"] is string)) return false;
            if (!dict.Contains("d") || !(dict["d"] is string)) return false;
            rankType = dict["a"] as string;
            count = dict["b"] as string;
            // isRank is the only field converted to a number; count and rankCount stay strings as
            // sent.
            isRank = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            rankCount = dict["d"] as string;

            return true;
        }
    }
    public class ActivityRankDataResponse : ApiParameter
    {
        public ActivityRankInfoData activityRankData = new ActivityRankInfoData();
        public int requestLabelId;
        public int rankType;
        public int timeType;
        public string serverDate;

        public override bool FromDictionary(IDictionary dict)
        {
            // Only a null dictionary fails; no key is required, so missing b to e fall back to
            // their default arguments of 0 or "".
            if (null == dict)
                return false;

            // dict["a"] goes to FromObject without a presence check, and its result is ignored.
            activityRankData.FromObject(dict["a"]);
            requestLabelId = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            rankType = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            timeType = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            serverDate = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            return true;
        }
    }
    public class ActivityRankInfoData : ApiParameter
    {
        public int iconType;
        public int isRank;
        public int isJoin;
        public List<PlayerListData> playList = new List<PlayerListData>();
        public List<ActivityRankViewAwardData> awardList = new List<ActivityRankViewAwardData>();
        /// <summary>
        /// Not filled by FromDictionary.
        /// </summary>
        public List<PlayerInfoData> playerList = new List<PlayerInfoData>();
        public override bool FromDictionary(IDictionary dict)
        {
            // Only a and b are required; the c and d lists are optional.
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;

            iconType = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            isRank = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            ApiParamHelper.TryGetListFromIDict(dict, "c", playList);

            ApiParamHelper.TryGetListFromIDict(dict, "d", awardList);

            // isJoin uses 1 as its default argument, matching the initial value of
            // PlayerInfoData.isJoin, while the other numbers default to 0.
            isJoin = ApiParamHelper.GetIntFromIDict(dict, "e", 1);

            return true;
        }

    }
    public class PlayerListData : ApiParameter
    {
        public int rank;
        public string headUrl;
        public string userName;
        public string iconCount;
        public int isSelf;
        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            if (!dict.Contains("c") || !(dict["c"] is string)) return false;
            if (!dict.Contains("d") || !(dict["d"] is string)) return false;
            if (!dict.Contains("e") || !(dict["e"] is string)) return false;
            // rank and isSelf are converted from their string values; headUrl, userName and
            // iconCount stay strings.
            rank = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            headUrl = dict["b"] as string;
            userName = dict["c"] as string;
            iconCount = dict["d"] as string;
            isSelf = ApiParamHelper.GetIntFromIDict(dict, "e", 0);
            return true;
        }
    }

    /// <summary>
    /// A plain holder that is not parsed from a dictionary; it pairs one player row with an award
    /// entry and an icon type. inRank starts true and isJoin starts at 1.
    /// </summary>
    public class PlayerInfoData
    {
        public PlayerListData play;
        public ActivityRankViewAwardData award;
        public int iconType;
        public bool inRank = true;
        public int isJoin = 1;
    }

    public class ActivityLeftBarDataResponse : ApiParameter
    {
        public List<ActivityLeftBarListData> _activityLeftBarDataList = new List<ActivityLeftBarListData>();
        public override bool FromList(IList list)
        {
            // Unlike AchievementResponse.FromList, this method does not clear the list, so
            // repeated calls append. A null list returns false, and an element that fails to parse
            // stops the loop with the entries already added kept.
            if (null == list)
                return false;
            foreach (IDictionary dict in list)
            {
                ActivityLeftBarListData leftbarData = new ActivityLeftBarListData();
                if (leftbarData.FromDictionary(dict))
                {
                    _activityLeftBarDataList.Add(leftbarData);

                }
                else
                    return false;
            }
            return true;
        }

    }
    public class ActivityLeftBarListData : ApiParameter
    {
        public string barName;
        public EActivityTag barState;
        public int labelId;
        public EActivityLeftBarID leftBarType;
        public int playRedCount;

        public override bool FromDictionary(IDictionary dict)
        {
            // No key is required, and the method returns true once the reads finish. The ints are
            // cast straight to the enums, so a number with no matching member is kept as that raw
            // value.
            barName = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            barState = (EActivityTag)ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            labelId = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            leftBarType = (EActivityLeftBarID)ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            playRedCount = ApiParamHelper.GetIntFromIDict(dict, "e", 0);
            return true;
        }
    }
    public class PalyActivityRewards : ApiParameter
    {
        public int count;
        public int requestLabelId;

        public override bool FromDictionary(IDictionary dict)
        {
            // Both keys must be strings before they are converted to int.
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            count = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            requestLabelId = ApiParamHelper.GetIntFromIDict(dict,"b",0);
            return true;
        }
    }

    public class ActivityBigShowData : ApiParameter
    {
        /// <summary>
        /// Private setters leave FromDictionary as the only place in this class that assigns
        /// activityId, clickType and received.
        /// </summary>
        public string activityId { get; private set; }

        public string startTime;
        public string endTime;
        public string imageUrl;
        public int clickSkipType;
        public string clickSkipUrl;
        public string clickType { get; private set; }
        public bool received { get; private set; }
        public int labelId;
        public int requestLabelId;

        public List<RewardData> awardInfoList;

        public override bool FromDictionary(IDictionary dict)
        {
            // No key is checked first; every value is read with "" or 0 as its default argument.
            startTime = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            endTime = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            imageUrl = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            clickSkipType = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            clickSkipUrl = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            labelId = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            requestLabelId = ApiParamHelper.GetIntFromIDict(dict, "g", 0);
            activityId = ApiParamHelper.GetStringFromIDict(dict, "h", "");
            clickType = ApiParamHelper.GetStringFromIDict(dict, "i", "");
            // received is true only when "j" reads exactly "1"; values such as "0", "" or "true"
            // give false.
            received = ApiParamHelper.GetStringFromIDict(dict,"j","").Equals("1");
           
            // A new list is made on each call, so rewards from an earlier parse are dropped before
            // "k" is read.
            awardInfoList = new List<RewardData>();
            ApiParamHelper.TryGetListFromIDict<RewardData>(dict, "k", awardInfoList);

            return true;
        }
    }

    public class ActivityChoiceDataResponse: ApiParameter
    {
        public int requestLabelId;
        public List<ActivityChoiceData> choiceData = new List<ActivityChoiceData>();
        public override bool FromDictionary(IDictionary dict)
        {
            // Only "b" is required; a missing or malformed "a" list still passes, leaving
            // choiceData as it was.
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            requestLabelId = ApiParamHelper.GetIntFromIDict(dict, "b", 0);

            ApiParamHelper.TryGetListFromIDict<ActivityChoiceData>(dict, "a", choiceData);
            return true;
        }
    }

    public class ActivityChoiceData : ApiParameter
    {
        public string imageUrl;
        public int clickSkipType;
        public string clickSkipUrl;
        public int labelId;
        public int showType;
        public string configText;
        public List<long> dataArray = new List<long>();
        public override bool FromDictionary(IDictionary dict)
        {
            // Key d is outside the required set, so labelId relies on the default argument 0
            // there. Key g is an optional list of long values.
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            if (!dict.Contains("c") || !(dict["c"] is string)) return false;
            if (!dict.Contains("e") || !(dict["e"] is string)) return false;
            if (!dict.Contains("f") || !(dict["f"] is string)) return false;
            imageUrl = dict["a"] as string;
            clickSkipType = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            clickSkipUrl = dict["c"] as string;
            labelId = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            showType = ApiParamHelper.GetIntFromIDict(dict, "e", 0);
            configText = dict["f"] as string;
            ApiParamHelper.TryGetInt64ListFromIDict(dict, "g", dataArray);
            return true;
        }
    }


    public class ActivityPlayDataResponse : ApiParameter
    {
        public int requestLabelId;
        public List<ActivityPlayData> playDatas = new List<ActivityPlayData>();
        public override bool FromDictionary(IDictionary dict)
        {
            // Same shape as ActivityChoiceDataResponse: only "b" is required, and "a" fills
            // playDatas.
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            requestLabelId = ApiParamHelper.GetIntFromIDict(dict, "b", 0);

            ApiParamHelper.TryGetListFromIDict<ActivityPlayData>(dict, "a", playDatas);
            return true;
        }
    }

    public class ActivityPlayData : ApiParameter {
        public string activityId;
        public List<long> blindArray = new List<long>();
        public long chipCount;
        public string activityTitle;
        public string startTime;
        public string endTime;
        public List<ActivityPlayTaskData> taskList = new List<ActivityPlayTaskData>();
        public int bgColor;
        public string playType;
        public int activityType;
        /// <summary>
        /// labelId, isRefresh and isRoom are not set by FromDictionary; isRefresh starts false and
        /// isRoom starts at 0.
        /// </summary>
        public string labelId;
        public bool isRefresh = false;
        public int isRoom=0;

        public override bool FromDictionary(IDictionary dict) {
            // Keys a to e and g to i must be strings; f (the blind values) and j (the task list)
            // are optional.
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            if (!dict.Contains("c") || !(dict["c"] is string)) return false;
            if (!dict.Contains("d") || !(dict["d"] is string)) return false;
            if (!dict.Contains("e") || !(dict["e"] is string)) return false;
            if (!dict.Contains("g") || !(dict["g"] is string)) return false;
            if (!dict.Contains("h") || !(dict["h"] is string)) return false;
            if (!dict.Contains("i") || !(dict["i"] is string)) return false;
            activityId = dict["a"] as string;
            // chipCount is read as a 64-bit integer from the string under b, matching the long
            // field.
            chipCount = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            activityTitle = dict["c"] as string;
            startTime = dict["d"] as string;
            endTime = dict["e"] as string;
            bgColor = ApiParamHelper.GetIntFromIDict(dict,"g",0);
            playType = dict["h"] as string;
            activityType = ApiParamHelper.GetIntFromIDict(dict, "i", 0);
            ApiParamHelper.TryGetInt64ListFromIDict(dict, "f", blindArray);
            ApiParamHelper.TryGetListFromIDict(dict, "j", taskList);
            return true;
        }
    }
}
