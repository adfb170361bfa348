/*
 * Parses activity payloads, whose fields sit under short letter keys, into activity models, and
 * builds request dictionaries for red-point counts and reward claims. List wrappers walk an IList
 * and pass each dictionary element to a per-item FromDictionary, keeping the results. The parsers
 * differ in strictness. AKGameActivityTipIItem rejects an entry when any of its first eight fields
 * cannot be read. AKActivityDetail ignores every read result and succeeds on any non-null
 * dictionary. AKActivityDetail reads star-rank data and a second reward only when flag keys in the
 * same dictionary ask for them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class AKActivityDetailList : ApiParameter
    {

        //{a:[]} 简要活动列表
        public List<AKActivityDetail> v_ListDetails = new List<AKActivityDetail>();

        /// <summary>
        /// Builds v_ListDetails from the list. Elements that are not dictionaries are skipped
        /// silently; for example [dict, 5, dict] adds two details. A dictionary element that failed
        /// to parse would return false, leaving earlier details in the list. The shown
        /// AKActivityDetail.FromDictionary fails only on null, so that cannot happen here.
        /// v_ListDetails is not cleared, so a second call appends.
        /// </summary>
        public override bool FromList(IList list)
        {
            if (list == null)
            {
                return false;
            }

            // The loop walks the list in order, so details keep the server's order.
            foreach (var _item in list)
            {
                if (_item is IDictionary)
                {
                    AKActivityDetail tipInfo = new AKActivityDetail();
                    if (!tipInfo.FromDictionary(_item as IDictionary))
                    {
                        return false;
                    }

                    v_ListDetails.Add(tipInfo);
                }
            }

            return true;
        }

    }

    public class AKGameActivityTipInfo : ApiParameter
    {
        /// <summary>
        /// 游戏内的活动提示信息
        /// </summary>
        public List<AKGameActivityTipIItem> m_tipInfoList = new List<AKGameActivityTipIItem>();

        /// <summary>
        /// Unlike AKActivityDetailList, an entry that fails to parse is dropped and the loop goes
        /// on. The foreach casts each element to IDictionary, so an element of any other type
        /// throws InvalidCastException instead of being skipped.
        /// </summary>
        public override bool FromList(IList list)
        {
            foreach (IDictionary _item in list)
            {
                AKGameActivityTipIItem tipInfo = new AKGameActivityTipIItem();
                if (tipInfo.FromDictionary(_item))
                {
                    m_tipInfoList.Add(tipInfo);
                }
            }

            // An empty list, or one where every entry was rejected, ends here with an error log
            // and false. For example, three entries whose "e" cannot be read all drop out and give
            // false.
            if (m_tipInfoList.Count == 0)
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo,data count is zero!");
                return false;
            }

            return true;
        }

    }
    public class AKRequestActivityRedPointCount : ApiParameter
    {
        public string category_id;
        /// <summary>
        /// The category id is the only parameter, sent under "a".
        /// </summary>
        public override IDictionary ToDictionary()
        {

            Dictionary<string, string> param = new Dictionary<string, string>();
            param["a"] = category_id;


            return param;
        }
    }
    public class AKGetActivityRedPointCountResp : ApiParameter
    {
        public int m_redPointCount = 0;
        /// <summary>
        /// Succeeds only when the helper reads an int under "a"; otherwise logs and returns false.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!ApiParamHelper.GetIntFromIDict(dict, "a", out m_redPointCount, 0))
            {
                UnityEngine.Debug.LogError("AKGetActivityRedPointCountResp - FromDictionary - a");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// One in-game activity tip: image, reward text, title, description, task progress and target,
    /// ids, and an optional second image and reward text.
    /// </summary>
    public class AKGameActivityTipIItem : ApiParameter
    {
        public string m_imgUrl;

        public string m_rewardDesc;
        /// <summary>
        /// 返水
        /// </summary>
        public string m_title;

        /// <summary>
        /// 每日发放
        /// </summary>
        public string m_desc;

        public int m_taskProgress = 0;

        public int m_need = 0;

        public int m_actId = 0;

        public int m_stageId = 0;

        public string m_imgUrl2;

        public string m_rewardDesc2;

        /// <summary>
        /// Keys "a" to "h" are required and read in order. The first one the helper cannot read
        /// logs and returns false. Fields read before it are already overwritten, and fields after
        /// it are left untouched.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out m_imgUrl, ""))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - a");
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out m_rewardDesc, ""))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - b");
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "c", out m_title, ""))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - c");
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "d", out m_desc, ""))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - d");
                return false;
            }
            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out m_taskProgress, 0))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - e");
                return false;
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "f", out m_need, 0))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - f");
                return false;
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "g", out m_actId, 0))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - g");
                return false;
            }
            if (!ApiParamHelper.GetIntFromIDict(dict, "h", out m_stageId, 0))
            {
                UnityEngine.Debug.LogError("AKGameActivityTipInfo - FromDictionary - h");
                return false;
            }

            // "i" and "j" are optional: their results are ignored, so they never make the entry
            // fail.
            ApiParamHelper.GetStringFromIDict(dict, "i", out m_imgUrl2, "");

            ApiParamHelper.GetStringFromIDict(dict, "j", out m_rewardDesc2, "");

            return true;
        }
    }

    public class ActivityJumpType
    {
        /// <summary>
        /// 活动中心
        /// </summary>
        public const string ActivityCenter = "0";
        
    }
    /// <summary>
    /// One activity stage entry: title, description, button state, progress, ids, and one or two
    /// rewards, plus star-rank data for rank activities.
    /// </summary>
    public class AKActivityDetail : ApiParameter
    {
        /// <summary>
        /// Created and filled only when m_actType is "3". Otherwise it stays null, or keeps data
        /// from an earlier parse of the same instance.
        /// </summary>
        public AKActivityStarRankInfo m_starRankInfo;

        /// <summary>
        /// 简要名称 | 每日返水
        /// </summary>
        public string m_title;

        //简要描述
        public string m_stageDesc;

        //按钮显示类型1：奖励 2：前往 3：无按钮显示详情
        public string m_btnType;

        //活动按钮 Jump_type
        public string m_actJumpType;

        //活动类型，1：普通活动，3：飙圈排名活动
        public string m_actType;

        //进度当前游玩局数
        public int m_progress = 0;

        //进度 总局数
        public int m_need = 0;

        public int m_lableId = 0;

        public int m_actId = 0;

        public int m_stageID = 0;

        //台费类型：1房卡，2余额，3卡片，4动画，5积分
        public string m_type;
        public string m_iconUrl;

        //奖励名称
        public string m_rewardName;
        /// <summary>
        /// First reward's count, read as a 64-bit value from "ac".
        /// </summary>
        public long rewardCount = 0;

        public RoleCardType roleCardType;

        public int roleCardTime;

        public int roleCardRound = 0;

        public MaterialLevel matLevel;

        public string m_type2;

        public string m_iconUrl2;


        //奖励名称
        public string m_rewardName2;

        public long rewardCount2 = 0;

        public RoleCardType roleCardType2;

        public int roleCardTime2;

        public int roleCardRound2 = 0;

        public MaterialLevel matLevel2;
        
        /// <summary>
        /// Filled from "i" only when that key exists; otherwise it is left as it was.
        /// </summary>
        public List<long> m_blindList = new List<long>();
        
        /// <summary>
        /// True only when "ag" reads as exactly "1". It gates every second-reward field.
        /// </summary>
        public bool haveTwoReward { get; private set; }
        
        /// <summary>
        /// FromDictionary never sets this; callers assign it.
        /// </summary>
        public long m_curRoomBlind { get; set; }

        public bool m_canGetAward
        {
            get
            {
                // Calls Equals on m_btnType, so the property needs m_btnType to be non-null. It is
                // true only for "1", the same value as BtnType.GetAward.
                return m_btnType.Equals("1");
            }
        }

        /// <summary>
        /// Returns false only for a null dictionary. Every helper result is ignored, so absent or
        /// unreadable keys never fail the entry. The default passed for "o" is "1", the ordinary
        /// activity type.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }


            ApiParamHelper.GetStringFromIDict(dict, "a", out m_title, "");


            ApiParamHelper.GetStringFromIDict(dict, "d", out m_stageDesc, "");

            ApiParamHelper.GetStringFromIDict(dict, "e", out m_btnType, "");

            ApiParamHelper.GetStringFromIDict(dict, "f", out m_actJumpType, "");

            ApiParamHelper.GetIntFromIDict(dict, "g", out m_progress, 0);

            ApiParamHelper.GetIntFromIDict(dict, "h", out m_need, 0);
            
            // The Contains guard means a missing "i" leaves m_blindList untouched.
            if (dict.Contains("i"))
            {
                ApiParamHelper.TryGetInt64ListFromIDict(dict, "i", m_blindList);
            }

            ApiParamHelper.GetIntFromIDict(dict, "j", out m_lableId, 0);

            ApiParamHelper.GetIntFromIDict(dict, "k", out m_actId, 0);

            ApiParamHelper.GetIntFromIDict(dict, "l", out m_stageID, 0);

            //活动类型，1：普通活动，3：飙圈排名活动
            ApiParamHelper.GetStringFromIDict(dict, "o", out m_actType, "1");

            // Star-rank fields live in the same dictionary under "p" to "t", so the nested object
            // parses this dict as well. For example, "o" = "3" creates m_starRankInfo if needed
            // and fills it. "o" = "1" leaves it as it was.
            if (!string.IsNullOrEmpty(m_actType) && m_actType.Equals("3"))
            {
                if (m_starRankInfo == null)
                {
                    m_starRankInfo = new AKActivityStarRankInfo();
                }
                m_starRankInfo.FromDictionary(dict);
            }

            m_type = ApiParamHelper.GetStringFromIDict(dict, "ae", "");
            ApiParamHelper.GetStringFromIDict(dict, "b", out m_iconUrl, "");

            ApiParamHelper.GetStringFromIDict(dict, "c", out m_rewardName, "");

            // Ints from "u" to "x" are cast straight to the enums with no range check, so an
            // unknown number becomes an unnamed enum value.
            roleCardType = (RoleCardType)ApiParamHelper.GetIntFromIDict(dict, "u", 0);
            roleCardRound = ApiParamHelper.GetIntFromIDict(dict, "v", 0);
            roleCardTime = ApiParamHelper.GetIntFromIDict(dict, "w", 0);
            matLevel = (MaterialLevel)ApiParamHelper.GetIntFromIDict(dict, "x", 0);

            rewardCount = ApiParamHelper.GetInt64FromIDict(dict, "ac", 0L);
            // Only the exact string "1" enables the second reward; "2" or "true" do not.
            haveTwoReward = ApiParamHelper.GetStringFromIDict(dict, "ag", "").Equals("1");

            // When false, the second-reward fields are not touched and keep whatever they held
            // before.
            if (haveTwoReward)
            {
                m_type2 = ApiParamHelper.GetStringFromIDict(dict, "af", "");
                ApiParamHelper.GetStringFromIDict(dict, "m", out m_iconUrl2, "");

                ApiParamHelper.GetStringFromIDict(dict, "n", out m_rewardName2, "");

                roleCardType2 = (RoleCardType)ApiParamHelper.GetIntFromIDict(dict, "y", 0);
                roleCardRound2 = ApiParamHelper.GetIntFromIDict(dict, "z", 0);
                roleCardTime2 = ApiParamHelper.GetIntFromIDict(dict, "aa", 0);
                matLevel2 = (MaterialLevel)ApiParamHelper.GetIntFromIDict(dict, "ab", 0);

                rewardCount2 = ApiParamHelper.GetInt64FromIDict(dict, "ad", 0L);
            }

            return true;

        }

        /// <summary>
        /// Button-type strings compared against m_btnType; "1" is the value m_canGetAward checks.
        /// </summary>
        public class BtnType
        {
            public const string GetAward = "1";
            public const string GoToTarget = "2";
            public const string GetDetail = "3";
            public const string AlreadyGetAward = "4";
        }

        /// <summary>
        /// Activity-type strings for m_actType; "3" is the value that triggers star-rank parsing.
        /// </summary>
        public class ActType
        {
            public const string PlayCard = "1";
            public const string Rank3 = "3";
        }

        public class AKActivityStarRankInfo : ApiParameter
        {
            /// <summary>
            /// 飙圈好友活动列
            /// </summary>
            public string m_url;

            public string m_num;

            public string m_ranking;

            public string m_desc;

            public bool m_isRank = false;

            /// <summary>
            /// Returns false only for null. Each field falls back to "" through its helper default.
            /// </summary>
            public override bool FromDictionary(IDictionary dict)
            {
                if (dict == null)
                {
                    return false;
                }

                ApiParamHelper.GetStringFromIDict(dict, "p", out m_url, "");
                ApiParamHelper.GetStringFromIDict(dict, "q", out m_num, "");
                ApiParamHelper.GetStringFromIDict(dict, "r", out m_ranking, "");
                ApiParamHelper.GetStringFromIDict(dict, "s", out m_desc, "");
                string temp = "";
                ApiParamHelper.GetStringFromIDict(dict, "t", out temp, "");
                // True only when "t" is "2"; any other value, including "1" or "", gives false.
                m_isRank = temp.Equals("2");
                return true;
            }
        }
    }


    public class AKActivityReward : ApiParameter
    {
        public int m_actId = 0;

        public int m_stageID = 0;

        /// <summary>
        /// Both ids are sent as decimal strings; for example actId 12 and stage 3 give
        /// {"a":"12","b":"3"}.
        /// </summary>
        public override IDictionary ToDictionary()
        {

            Dictionary<string, string> param = new Dictionary<string, string>();
            param["a"] = m_actId.ToString();
            param["b"] = m_stageID.ToString();

            return param;
        }
    }
}
