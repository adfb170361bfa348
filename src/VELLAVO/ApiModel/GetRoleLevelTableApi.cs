/*
 * Parses the role level table. The list under "a" is handed to the helper to parse into
 * RoleLevelCfgApi entries, each holding, under its own key "a", the experience needed for the next
 * level. The outer parse logs a failed list but still returns true; an entry returns false only
 * for a null dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 获取等级表 返回
    /// </summary>
    public class GetRoleLevelTableApi : ApiParameter
    {
        /// <summary>
        /// 等级表
        /// </summary>
        public List<RoleLevelCfgApi> _listRoleLevelCfg = new List<RoleLevelCfgApi>();
        public override bool FromDictionary(IDictionary dict)
        {
            string key = "a";
            if (!ApiParamHelper.TryGetListFromIDict(dict, key, _listRoleLevelCfg))
            {
                Debug.LogErrorFormat("GetRoleLevelTableApi - FromDictionary - {0}", key);
            }
            return true;
        }
    }

    public class RoleLevelCfgApi : ApiParameter
    {
        /// <summary>
        /// 升级至下一等级所需要的经验
        /// </summary>
        public int need_exp = 0;
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            string key = "a";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out need_exp))
            {
                Debug.LogErrorFormat("RoleLevelCfgApi - FromDictionary - {0}", key);
            }
            return true;
        }
    }
}
