/*
 * Holds one follow-skill result parsed from a dictionary: integer user and seat IDs plus raw
 * result and type codes. The codes are exposed as enums through casting properties. FromDictionary
 * reads keys "a" to "d" and logs missing keys. It also logs separately when the result code is the
 * NotDefine value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// API-使用金蝉脱壳技能結果的詳細內容
    /// </summary>
    public class AkFollowSkillResultDetail : ApiParameter
    {
        public int v_UserID;
        public int v_SeatID;
        /// <summary>
        /// Raw codes kept as ints and only cast on read, so an unknown server value survives as an
        /// out-of-range enum instead of failing the parse.
        /// </summary>
        private int m_ResultVal = 0;
        private int m_TypeVal = 0;
        public string v_SkillInfoDesc;

        /// <summary>
        /// The cast does not validate, so a code of 5 yields (EM_Result)5, which equals none of the
        /// named members.
        /// </summary>
        public EM_Result v_Result { get { return (EM_Result)m_ResultVal; } }
        public EM_Type v_Type { get { return (EM_Type)m_TypeVal; } }
        public enum EM_Result
        {
            Failure = 0,
            Success = 1,
            NotDefine = -2,
        }
        public enum EM_Type
        {
            NotDefine = 0,
            Settle = 1,
            Immediately = 2
        }

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            if (dict == null)
                return false;

            string key = "a";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out v_UserID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillResultDetail - FromDictionary - " + key);

            key = "b";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out v_SeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillResultDetail - FromDictionary - " + key);

            key = "c";
            // The NotDefine check runs only when the read succeeds. A missing key logs one line,
            // while a present -2 logs a separate "Fail" line.
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out m_ResultVal, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillResultDetail - FromDictionary - " + key);
            else if (m_ResultVal == (int)EM_Result.NotDefine)
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillResultDetail - Fail - " + (int)EM_Result.NotDefine + key);

            key = "d";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out m_TypeVal, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillResultDetail - FromDictionary - " + key);

            // Returns true for any non-null dictionary, including one whose result code is
            // NotDefine.
            return true;
        }//func : FromDictionary

    }//class : AkFollowSkillResultDetail
} //namespace : VELLAVO.ApiModel
