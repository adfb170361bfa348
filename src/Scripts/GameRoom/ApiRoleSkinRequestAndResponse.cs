/*
 * Request payloads for skin actions on a role. Each class writes role_id under key "a" and skin_id
 * under key "b" of a new string dictionary, so both classes share exactly that layout. Unset ids
 * go out as empty strings.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class UseSkinApiParam : ApiParameter
    {
        public string role_id = "";
        public string skin_id = "";

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm["a"] = role_id;
            parm["b"] = skin_id;
            return parm;
        }
    }
    public class UnlockSkinApiParam : ApiParameter
    {
        public string role_id = "";
        public string skin_id = "";

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm["a"] = role_id;
            parm["b"] = skin_id;
            return parm;
        }
    }
}
