/*
 * Turns a knock-account notification dictionary into a game ID, account list, knocking seat and
 * skill-result list. It then indexes the seats whose skill succeeded. FromDictionary fills the
 * fields and finishes with ParseSkillDetail, which IsPlaySkillSuccess depends on.
 * GetSkillResultDetailByUID looks up a single detail by user ID.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 移花接木 USER_KNOCK_ACCOUNT_NTF
    /// </summary>
    public class AKKnockAccount : ApiParameter
    {
        public string _gameID = "";
        public List<AKUserAccountInfo> _userAccountInfo = new List<AKUserAccountInfo>();
        public int _knockSeatID = 0;
        public List<AkSkillResultDetail> v_ListSkillDetail = new List<AkSkillResultDetail>();

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            // A null dictionary is the only false result; failed reads below only log.
            if (dict == null) return false;

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID, ""))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKKnockAccount - FromDictionary - a");
            
            // The return value is ignored, so a missing account list is not logged.
            ApiParamHelper.TryGetListFromIDict<AKUserAccountInfo>(dict, "b", _userAccountInfo);

            if (!ApiParamHelper.GetIntFromIDict(dict, "c", out _knockSeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKKnockAccount - FromDictionary - c");
            // The skill details are read from key "e"; no field here is read from key "d".
            if (!ApiParamHelper.TryGetListFromIDict<AkSkillResultDetail>(dict, "e", v_ListSkillDetail))
                ConsoleProDebug.LogToFilter("AKGameApi", "AKKnockAccount - FromDictionary - d");

            // Must follow the read above, since it classifies whatever v_ListSkillDetail now
            // holds.
            ParseSkillDetail();

            return true;
        }//func : FromDictionary

        /// <summary>
        /// Seat IDs taken from Success entries, so IsPlaySkillSuccess is false for every seat until
        /// ParseSkillDetail has run.
        /// </summary>
        private List<int> m_ListHasSkillSeatIndex = new List<int>();
        public bool IsPlaySkillSuccess(int pIndex)
        {
            return (m_ListHasSkillSeatIndex != null && m_ListHasSkillSeatIndex.Contains(pIndex));
        }

        public AkSkillResultDetail GetSkillResultDetailByUID(string pUid)
        {
            AkSkillResultDetail rResult = null;
            // Returns the first non-null entry with a matching user ID, or null when none matches.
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
                // Adds the seat ID of each entry whose result casts to Success and skips every
                // other result value.
                for (int i = 0; i < v_ListSkillDetail.Count; i++)
                {
                    if (v_ListSkillDetail[i].v_Result == AkSkillResultDetail.EM_Result.Success)
                        m_ListHasSkillSeatIndex.Add(v_ListSkillDetail[i].v_SeatID);
                }
            }
        }//func : ParseSkillDetail


    }//class : AKKnockAccount
} //namespace : VELLAVO.ApiModel
