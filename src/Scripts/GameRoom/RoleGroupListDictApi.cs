/*
 * Wraps the server's role group list. FromDictionary requires key "a"; without it, it logs an
 * error and returns false. Otherwise it hands the list under "a" to the helper and ignores the
 * helper's result. GetList returns the same list instance, not a copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class RoleGroupListDictApi : ApiParameter
    {
        private List<RoleGroupCfgApi> _roleGroupList = new List<RoleGroupCfgApi>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("a"))
            {
                Debug.LogError("RoleGroupListDictApi Parse Wrong");
                return false;
            }
            ApiParamHelper.TryGetListFromIDict(dict, "a", _roleGroupList);
            return true;
        }
        public List<RoleGroupCfgApi> GetList
        {
            get
            {
                return _roleGroupList;
            }
        }
    }
}
