/*
 * Holds one role group's entry from a server list and derives GroupState, IsUsing and HasNews from
 * its raw integer codes. FromDictionary reads only keys "a" to "f", into the id, name, icon url
 * and three state codes. It logs unreadable keys through the console filter and continues; the
 * other public fields are left untouched. It then calls ResetState, so the three properties match
 * the codes just read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    //------------------职业组角色列表-----------------
    public class RoleGroupCfgApi : ApiParameter
    {
        public string v_group_id = "";

        public string v_groupIcon_url = "";

        public string v_group_name = "";

        public int group_haveState = 0;

        public int group_UsingState = 0;

        public int group_NewsState = 0;

        public int money_type = 0;

        public long buy_price = 0;

        public List<int> role_id = new List<int>();

        public string group_url = "";

        public int skill_group_id = 0;

        /// <summary>
        /// 排序值
        /// </summary>
        public int sort_weight = 0;

        /// <summary>
        /// 标签类型
        /// </summary>
        public int lable = 0;

        /// <summary>
        /// 50%折扣
        /// </summary>
        public int discount = 0;

        /// <summary>
        /// ParseState derives this by casting group_haveState. It is also publicly settable, so it
        /// can differ from the raw code until ResetState runs again.
        /// </summary>
        public EM_RoleGroupState GroupState
        {
            get;
            set;
        }

        public bool IsUsing
        {
            get;
            set;
        }

        public bool HasNews
        {
            get;
            set;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            // A null dictionary returns false before any field or derived property changes.
            if (dict == null) return false;

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out v_group_id))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - a");
            }
            if (!ApiParamHelper.GetStringFromIDict(dict, "b", out v_group_name))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - b");
            }
            if (!ApiParamHelper.GetStringFromIDict(dict, "c", out v_groupIcon_url))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", " FromDictionary - c");
            }
            if (!ApiParamHelper.GetIntFromIDict(dict, "d", out group_haveState))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - d");
            }
            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out group_UsingState))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - e");
            }
            if (!ApiParamHelper.GetIntFromIDict(dict, "f", out group_NewsState))
            {
                ConsoleProDebug.LogToFilter("RoleGroupCfgApi", "FromDictionary - f");
            }

            // This must follow the reads, because the three properties are computed from the
            // freshly parsed codes.
            ResetState();
            return true;
        }

        private void ParseState()
        {
            GroupState = (EM_RoleGroupState)group_haveState;
        }

        private void ParseUsingState()
        {
            // Only code 1 counts as in use; 0, 2 or any other value gives false.
            IsUsing = group_UsingState == 1 ;
        }

        private void ParseNewsInfo()
        {
            HasNews = group_NewsState == 1;
        }

        /// <summary>
        /// Public so that code which edits group_haveState, group_UsingState or group_NewsState
        /// directly can bring the three properties back in line.
        /// </summary>
        public void ResetState()
        {
            ParseState();
            ParseUsingState();
            ParseNewsInfo();
        }
    }
}
