/*
 * Holds a special settlement: the game ID, per-player accounts, a group type, the winning seat and
 * per-player skill results. FromDictionary reads them, then ParseSkillDetail turns the skill list
 * into a list of seats whose skill succeeded, which IsPlaySkillSuccess queries; before parsing,
 * that list is empty and every seat gives false. GetSkillResultDetailByUID looks up the raw detail
 * entry for one user instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace VELLAVO.ApiModel
{
    public class AKSpecialAccount : ApiParameter
    {
        #region Interface

        public string _gameID = "";
        public List<AKUserAccountInfo> _userAccountInfo = new List<AKUserAccountInfo>();
        // @brief 大小搓带的类型：3-同花，4-顺子， 5-同花顺
        public int _groupType;
        // @brief 赢家的座位ID
        public int _winnerSeatID;
        public List<AkSkillResultDetail> v_ListSkillDetail = new List<AkSkillResultDetail>();    // 技能结果详细说明
        /// <summary>
        /// Filled only by ParseSkillDetail, with the v_SeatID of each Success entry.
        /// </summary>
        private List<int> m_ListHasSkillSeatIndex = new List<int>();    // 玩家是否有技能上场
        /// <summary>
        /// 玩家是否释放技能成功
        /// </summary>
        /// <param name="pIndex">座次</param>
        /// <returns></returns>
        public bool IsPlaySkillSuccess(int pIndex)
        {
            // Example: details for seat 1 with Success and seat 3 with another result give true
            // for 1, false for 3, and false for seats with no entry at all.
            if (m_ListHasSkillSeatIndex != null)
            {
                return m_ListHasSkillSeatIndex.Contains(pIndex);
            }
            return false;
        }
        /// <summary>
        /// 根据玩家UID获得 玩家技能结算详细信息
        /// </summary>
        /// <param name="pUid">玩家UID</param>
        /// <returns></returns>
        public AkSkillResultDetail GetSkillResultDetailByUID(string pUid)
        {
            AkSkillResultDetail pResultDetail = null;
            // Checks entries in list order and returns the first non-null one whose v_UserID
            // equals pUid, or null if none matches.
            for (int i = 0; i < v_ListSkillDetail.Count; i++)
            {
                if (v_ListSkillDetail[i] != null && v_ListSkillDetail[i].v_UserID.Equals(pUid))
                {
                    pResultDetail = v_ListSkillDetail[i];
                    break;
                }
            }
            return pResultDetail;
        }

        //解析技能详细说明
        private void ParseSkillDetail()
        {
            if (v_ListSkillDetail != null)
            {
                for (int i = 0; i < v_ListSkillDetail.Count; i++)
                {
                    if (v_ListSkillDetail[i].v_Result == AkSkillResultDetail.EM_Result.Success)
                    {
                        m_ListHasSkillSeatIndex.Add(v_ListSkillDetail[i].v_SeatID);
                    }
                }
            }
        }
        public override bool FromDictionary(IDictionary dict)
        {
            if (null == dict)
            {
                return false;
            }

            if (false == ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSpecialAccount - FromDictionary - a"));

            ApiParamHelper.TryGetListFromIDict(dict, "b", _userAccountInfo);

            if (false == ApiParamHelper.GetIntFromIDict(dict, "c", out _groupType))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSpecialAccount - FromDictionary - c"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "d", out _winnerSeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSpecialAccount - FromDictionary - d"));

            // The list must be read before ParseSkillDetail runs below, since that scan is what
            // builds the success seat list.
            if (false==ApiParamHelper.TryGetListFromIDict<AkSkillResultDetail>(dict, "e", v_ListSkillDetail))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSpecialAccount - FromDictionary - e"));
            // 解析技能结算数据
            ParseSkillDetail();
            return true;
        }
        #endregion //Interface
    }
}
