/*
 * Turns a follow-account notification dictionary into game, account, seat, card, chip and
 * skill-result fields, then records which seats had a successful skill. FromDictionary reads the
 * short keys "a" through "i" in order and ends by calling ParseSkillDetail. ParseSkillDetail
 * copies the seat ID of each Success entry into a private list. IsPlaySkillSuccess answers from
 * that list, so it only reflects data once FromDictionary has run. GetSkillResultDetailByUID
 * searches the raw detail list instead.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 金蝉脱壳 USER_FOLLOW_ACCOUNT_NTF
    /// </summary>
    public class AKFollowAccount : ApiParameter
    {
        public string _gameID = "";
        public List<AKUserAccountInfo> _userAccountInfo = new List<AKUserAccountInfo>();
        public int _followerSeatID = 0;
        public List<AKPokerCard> _followCards = new List<AKPokerCard>();
        public long _followWinChipsCount = 0;
        public long _followCarryChipsCount = 0;
        public int _shootedSeatID = 0;
        public long _shootedCarryChipsCount = 0;
        public List<AkSkillResultDetail> v_ListSkillDetail = new List<AkSkillResultDetail>();

        /// <summary>
        /// Only a null dictionary returns false. Every failed scalar read just logs under the
        /// "AKGameApi" filter and parsing continues, so a partial payload still returns true.
        /// </summary>
        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            if (dict == null) return false;

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKFollowAccount - FromDictionary - a");

            // The helper fills the field's own list instance. Its return value is ignored here and
            // for the card list under "d", so a missing key there is never logged.
            ApiParamHelper.TryGetListFromIDict<AKUserAccountInfo>(dict, "b", _userAccountInfo);

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _followerSeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKFollowAccount - FromDictionary - c");

            ApiParamHelper.TryGetListFromIDict<AKPokerCard>(dict, "d", _followCards);

            if (!ApiParamHelper.GetInt64FromIDict(dict, "e", out _followWinChipsCount, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKFollowAccount - FromDictionary - e");

            if (!ApiParamHelper.GetInt64FromIDict(dict, "f", out _followCarryChipsCount, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKFollowAccount - FromDictionary - f");

            if (!ApiParamHelper.GetIntFromIDict(dict, "g", out _shootedSeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKFollowAccount - FromDictionary - g");

            if (!ApiParamHelper.GetInt64FromIDict(dict, "h", out _shootedCarryChipsCount, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKFollowAccount - FromDictionary - h");

            if (!ApiParamHelper.TryGetListFromIDict<AkSkillResultDetail>(dict, "i", v_ListSkillDetail))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKFollowAccount - FromDictionary - i");

            // Runs last because it reads v_ListSkillDetail, which the key "i" read just above
            // fills.
            ParseSkillDetail();

            return true;
        }

        /// <summary>
        /// Holds the seat IDs of detail entries whose result is Success and is filled only by
        /// ParseSkillDetail. A seat named by several successful entries appears once per entry.
        /// </summary>
        private List<int> m_ListHasSkillSeatIndex = new List<int>();
        public bool IsPlaySkillSuccess(int pSeatIndex)
        {
            return (m_ListHasSkillSeatIndex != null && m_ListHasSkillSeatIndex.Contains(pSeatIndex));
        }

        /// <summary>
        /// 根据uid取得技能效果
        /// </summary>
        public AkSkillResultDetail GetSkillResultDetailByUID(string pUid)
        {
            AkSkillResultDetail rResult = null;
            // Linear scan that returns the first non-null entry whose string user ID equals pUid.
            // It returns null when nothing matches or the list is empty.
            for (int i = 0; i < v_ListSkillDetail.Count; i++)
            {
                if (v_ListSkillDetail[i] != null && v_ListSkillDetail[i].v_UserID.Equals(pUid) == true)
                {
                    rResult = v_ListSkillDetail[i];
                    break;
                }
            }

            return rResult;
        }//func : GetSkillResultDetailByUID

        /// <summary>
        /// 將技能包分類
        /// </summary>
        private void ParseSkillDetail()
        {
            if (v_ListSkillDetail != null)
            {
                for (int i = 0; i < v_ListSkillDetail.Count; i++)
                {
                    // Only EM_Result.Success counts, and Failure, NotDefine or any other cast
                    // value is skipped. For example, results [1, 0, 1] for seats [2, 5, 7] record
                    // seats 2 and 7.
                    if (v_ListSkillDetail[i].v_Result == AkSkillResultDetail.EM_Result.Success)
                        m_ListHasSkillSeatIndex.Add(v_ListSkillDetail[i].v_SeatID);
                }
            }
        }//func : ParseSkillDetail

    }//class : AKFollowAccount
} //namespace : VELLAVO.ApiModel
