/*
 * Parses an achievement list from a server reply. Each list element must be a dictionary whose
 * keys "a" to "d" hold strings, and each valid element becomes an AchievementItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class AchievementResponse : ApiParameter
    {
        public List<AchievementItem> _achieveList = new List<AchievementItem>();

        /// <summary>
        /// FromList never sets this flag.
        /// </summary>
        public bool _haveMoreData;

        public override bool FromList(IList list)
        {
            // The list is replaced before the null check, so a failed parse never keeps items from
            // an earlier call. Parsing stops at the first invalid element and returns false,
            // keeping only the items accepted before it. Each element is cast to IDictionary, so a
            // non-dictionary element throws.
            _achieveList = new List<AchievementItem>();
            if (null == list)
                return false;
            foreach (IDictionary dict in list)
            {
                AchievementItem achievement = new AchievementItem();
                if (achievement.FromDictionary(dict))
                {
                    _achieveList.Add(achievement);
                }
                else
                    return false;
            }
            return true;
        }
    }

    public class AchievementItem : ApiParameter
    {
        public string _isChoose
        {
            get;
            set;
        }

        public string _icon
        {
            get;
            set;
        }

        public string _state
        {
            get;
            set;
        }

        public string _getTime
        {
            get;
            set;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            // All four keys are checked before any property is assigned, so a rejected dictionary
            // leaves the item unchanged.
            if (!dict.Contains("a") || !(dict["a"] is string)) return false;
            if (!dict.Contains("b") || !(dict["b"] is string)) return false;
            if (!dict.Contains("c") || !(dict["c"] is string)) return false;
            if (!dict.Contains("d") || !(dict["d"] is string)) return false;


            _isChoose = dict["a"] as string;
            _icon = dict["b"] as string;
            _state = dict["c"] as string;
            _getTime = dict["d"] as string;

            return true;
        }
    }
}
