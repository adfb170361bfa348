/*
 * Parses a role message check reply by passing the string list under key "a" to the helper to fill
 * v_ListUpgradeRoleID. A null dictionary is logged and returns false; a failed list is logged but
 * the result is still true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class CheckRoleMessageResponse : ApiParameter
    {
        /// <summary>
        /// 职业升级
        /// </summary>
        public List<string> v_ListUpgradeRoleID = new List<string>();
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                Debug.LogErrorFormat("CheckRoleMessageResponse - IDictionary is null");
                return false;
            }
            string key = "a";
            if (!ApiParamHelper.TryGetStringListFromIDict(dict, key, v_ListUpgradeRoleID))
            {
                Debug.LogErrorFormat("CheckRoleMessageResponse - FromDictionary - {0}", key);
            }
            return true;
        }
    }
}
