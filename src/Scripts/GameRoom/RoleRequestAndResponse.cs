/*
 * Two single-field request payloads: UseOneRoleRequest sends a role id and GetSingleGroupRequest a
 * group id, each under key "a" of a new string dictionary. Both ids are auto-properties with no
 * initializer, so an unset id is sent as a null value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    //切换职业
    public class UseOneRoleRequest : ApiParameter
    {
        public string v_RoleID
        {
            get;
            set;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm["a"] = v_RoleID;
            return parm;
        }
    }

    //获取单个职业组
    public class GetSingleGroupRequest : ApiParameter
    {
        public string v_GroupID
        {
            get;
            set;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm["a"] = v_GroupID;
            return parm;
        }
    }
}
