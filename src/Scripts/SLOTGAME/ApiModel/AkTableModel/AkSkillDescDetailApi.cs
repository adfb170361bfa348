/*
 * Holds the text and four float correction values for a skill description, parsed from keys "a" to
 * "e". IsEqual compares two instances field by field. CopyFrom copies another instance's values
 * into this one and returns this, so callers can chain or assign it.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 技能敘述所需要的計算機補正資訊
    /// </summary>
    public class AkSkillDescDetailApi : ApiParameter
    {
        public string v_Decs;
        public float v_ProbabilityBase;
        public float v__ProbabilityBenefit;
        public float v_EffectBase;
        public float v_EffectBenefit;

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            if (dict == null)
                return false;

            string key = "a";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out v_Decs, ""))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescDetailApi - FromDictionary - " + key);

            key = "b";
            // Each float read passes 0 as the default, and a failed read only logs.
            if (!ApiParamHelper.GetFloatFromIDict(dict, key, out v_ProbabilityBase, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescDetailApi - FromDictionary - " + key);

            key = "c";
            if (!ApiParamHelper.GetFloatFromIDict(dict, key, out v__ProbabilityBenefit, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescDetailApi - FromDictionary - " + key);
            
            key = "d";
            if (!ApiParamHelper.GetFloatFromIDict(dict, key, out v_EffectBase, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescDetailApi - FromDictionary - " + key);

            key = "e";
            if (!ApiParamHelper.GetFloatFromIDict(dict, key, out v_EffectBenefit, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkSkillDescDetailApi - FromDictionary - " + key);

            return true;
        }//func : FromDictionary

        /// <summary>
        /// 比較物件是否相同
        /// </summary>
        public bool IsEqual(AkSkillDescDetailApi other)
        {
            // A null argument is never equal. Against a non-null instance, the text is compared
            // with string ==, which compares contents.
            if (other == null)
                return false;

            // The floats use exact == comparison, so 0.1f and a value that differs only in the
            // last bit are unequal.
            return (v_Decs == other.v_Decs &&
                    v_ProbabilityBase == other.v_ProbabilityBase &&
                    v__ProbabilityBenefit == other.v__ProbabilityBenefit &&
                    v_EffectBase == other.v_EffectBase &&
                    v_EffectBenefit == other.v_EffectBenefit);
        }//func : IsEqual

        /// <summary>
        /// 複製出相同內容物件
        /// </summary>
        public AkSkillDescDetailApi CopyFrom(AkSkillDescDetailApi other)
        {
            // A null source leaves every field unchanged and still returns this.
            if (other == null)
                return this;

            // The string reference is shared, which is harmless because strings are immutable.
            v_Decs = other.v_Decs;
            v_ProbabilityBase = other.v_ProbabilityBase;
            v__ProbabilityBenefit = other.v__ProbabilityBenefit;
            v_EffectBase = other.v_EffectBase;
            v_EffectBenefit = other.v_EffectBenefit;

            return this;
        }//func : CopyFrom

    }//class AkSkillDescDetailApi : ApiParameter
} //namespace VELLAVO.ApiModel
