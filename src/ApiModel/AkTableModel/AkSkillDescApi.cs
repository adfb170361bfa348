/*
 * Turns a skill-description dictionary into user and seat IDs, two text fields, a nested
 * probability/effect detail and three integer flags. The flags are exposed as booleans.
 * FromDictionary reads keys "a" to "h", logs each field it cannot read and still returns true
 * unless the dictionary is null.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 技能效果敘述資訊
    /// </summary>
    public class AkSkillDescApi : ApiParameter
    {
        public int v_UserID;
        public int v_SeatID;
        public string v_Decs;
        public string v_ChangedNumText;

        /// <summary>
        /// Created up front so it is never null, even when key "f" is missing.
        /// </summary>
        public AkSkillDescDetailApi v_SkillDescDetail = new AkSkillDescDetailApi();

        private int _is_strike = 0;
        /// <summary>
        /// Stored as a raw int: only the exact value 1 makes IsStrike true, so 0, 2 or an unread
        /// value all give false.
        /// </summary>
        public bool IsStrike { get { return _is_strike == 1; } }

        private int m_Type = 0;
        /// <summary>
        /// True when the type value is 0. That is also the field's initial value and the default
        /// passed for key "g", so a missing type reads as the effect type.
        /// </summary>
        public bool IsEffectType { get { return m_Type == 0; } }

        private int m_IsCrit = 0;
        /// <summary>
        /// Like IsStrike, only the raw value 1 counts as a critical hit.
        /// </summary>
        public bool IsCrit { get { return m_IsCrit == 1; } }

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            if (dict == null)
                return false;

            string key = "a";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out v_UserID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescApi - FromDictionary - " + key);

            key = "b";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out v_SeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescApi - FromDictionary - " + key);

            key = "c";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out v_Decs, ""))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescApi - FromDictionary - " + key);

            key = "d";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out v_ChangedNumText, ""))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescApi - FromDictionary - " + key);

            key = "e";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out _is_strike, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescApi - FromDictionary - " + key);

            key = "f";
            // The nested detail is parsed only when key "f" is present. Otherwise the empty
            // instance from construction stays in place.
            if (dict.Contains(key))
            {
                if (!v_SkillDescDetail.FromObject(dict[key]))
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKSeatedPlayer - FromDictionary - {0}", key));
            }

            key = "g";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out m_Type, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescApi - FromDictionary - " + key);

            key = "h";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out m_IsCrit, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescApi - FromDictionary - " + key);

            return true;
        }//func : FromDictionary

    }//class AkSkillDescApi : ApiParameter
}//namespace VELLAVO.ApiModel
