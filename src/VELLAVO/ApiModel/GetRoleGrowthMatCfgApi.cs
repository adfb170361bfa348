/*
 * Parses the role growth material table. The outer class hands the list under key "a" to the
 * helper for parsing into RoleGrowthMatCfgApi entries. Each entry reads its id, level code, name,
 * picture, experience per unit, count, description and type marker from keys "a" to "h", logging
 * any unreadable key. From those numbers it derives a level enum and two experience totals, one of
 * which uses select_mat_num, a field that is never read from the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 获取角色材料配置表
    /// </summary>
    public class GetRoleGrowthMatCfgApi : ApiParameter
    {
        public List<RoleGrowthMatCfgApi> _listMatCfg = new List<RoleGrowthMatCfgApi>();

        public override bool FromDictionary(IDictionary dict)
        {
            // Null input returns false. A failed list is only logged, and the result is still
            // true.
            if (dict == null) return false;

            string key = "a";
            if (!ApiParamHelper.TryGetListFromIDict(dict, key, _listMatCfg))
            {
                Debug.LogErrorFormat("GetRoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            return true;
        }
    }

    /// <summary>
    /// 角色材料配置表
    /// </summary>
    public class RoleGrowthMatCfgApi : ApiParameter
    {
        public string mat_id = "";
        public string mat_name = "";
        public string mat_url = "";
        public string mat_desc = "";
        public int mat_level;
        public int add_exp;
        public int mat_num;
        /// <summary>
        /// FromDictionary does not parse this, so it stays 0, and GetRealAddExp stays 0, until
        /// something assigns it.
        /// </summary>
        public int select_mat_num;
        /// <summary>
        /// 同类型道具标识（传参用，制作筹码时传ID）
        /// </summary>
        public string same_mat_type = "";

        public Em_MatLevelType GetMatLevelType
        {
            get
            {
                // This is a cast without a range check: 0 maps to None, and a code such as 6 gives
                // an unnamed value.
                return (Em_MatLevelType)mat_level;
            }
        }

        public int GetRealAddExp
        {
            get
            {
                // For example, add_exp 50 with select_mat_num 2 gives 100. Both factors are int,
                // so the product is an int too.
                return select_mat_num * add_exp;
            }
        }

        public int GetAddTotalExp
        {
            get
            {
                // For example, add_exp 50 with mat_num 4 gives 200, the experience from the full
                // count rather than the selected count.
                return mat_num * add_exp;
            }
        }

        public override bool FromDictionary(IDictionary dict)
        {
            // The key order differs from the field order: "b" is the level code, "c" the name, and
            // "e" and "f" are the two numbers the experience totals multiply.
            string key = "a";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out mat_id))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            key = "b";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out mat_level))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out mat_name))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            key = "d";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out mat_url))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            key = "e";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out add_exp))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            key = "f";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out mat_num))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            key = "g";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out mat_desc))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }
            key = "h";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out same_mat_type))
            {
                Debug.LogErrorFormat("RoleGrowthMatCfgApi - FromDictionary - {0}", key);
            }

            // Returns true in every case, whichever keys failed.
            return true;
        }

        /// <summary>
        /// FromDictionary does not validate against these members; GetMatLevelType simply casts
        /// mat_level.
        /// </summary>
        public enum Em_MatLevelType
        {
            None = 0,   //不使用
            SSS = 1,    //sss筹码
            S = 2,    //s筹码
            A = 3,    //A筹码         
            B = 4,   //B筹码
            C = 5,   //C筹码
        }


    }
}
