/*
 * Request payload for switching a skill. ToDictionary puts skill_index under "a" and group_id
 * under "b". Both are stored as strings, so a numeric index must already be text when assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    //------------------切换技能-----------------
    public class SwitchSkillApiParam : ApiParameter
    { 
        /// <summary>
        /// 技能组索引
        /// </summary>
        public string skill_index = "";
        public string group_id = "";

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm["a"] = skill_index;
            parm["b"] = group_id;
            return parm;
        }
    }
}
