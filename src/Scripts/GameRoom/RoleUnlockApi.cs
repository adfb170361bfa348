/*
 * Request payload holding one role id, which ToDictionary writes under key "a" of a new string
 * dictionary. An unset id goes out as the empty string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class UnlockRoleApiParam : ApiParameter
    {
        public string role_id = "";

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm["a"] = role_id;
            return parm;
        }
    }
}
