/*
 * Parses the reply to a one-tap material selection. Keys "a" to "d" give the selected material
 * count, a result code, the expected added experience and an icon url, and "e" gives the list of
 * materials to show. Unreadable keys "a" to "d" are logged and parsing continues; a null
 * dictionary returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 角色一键添加素材
    /// </summary>
    public class GetQuickAddMatApi : ApiParameter
    {
        /// <summary>
        /// 使用素材个数
        /// </summary>
        public int select_mat_num = 0;
        /// <summary>
        /// 1：成功，升级按钮变绿色，用户可升级
        /// 2：成功，但拿素材无法升级
        /// 3：失败
        /// </summary>
        public int target_level = 0;
        /// <summary>
        /// 预计经验，为了升级进度条动画
        /// </summary>
        public int add_exp = 0;
        /// <summary>
        /// 按钮图标
        /// </summary>
        public string icon_url = "";
        /// <summary>
        /// 手牌上的素材信息
        /// </summary>
        public List<MatInfoApi> mat_info_list = new List<MatInfoApi>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null) return false;
            string key = "a";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out select_mat_num))
            {
                Debug.LogErrorFormat("GetQuickAddMatApi - FromDictionary - {0}", key);
            }
            key = "b";
            // The code is stored exactly as read, with no check that it is 1, 2 or 3.
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out target_level))
            {
                Debug.LogErrorFormat("GetQuickAddMatApi - FromDictionary - {0}", key);
            }
            key = "c";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out add_exp))
            {
                Debug.LogErrorFormat("GetQuickAddMatApi - FromDictionary - {0}", key);
            }
            key = "d";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out icon_url))
            {
                Debug.LogErrorFormat("GetQuickAddMatApi - FromDictionary - {0}", key);
            }

            key = "e";
            // The helper's result is ignored here, so a missing or unreadable "e" is neither
            // logged nor reported and the method still returns true.
            ApiParamHelper.TryGetListFromIDict(dict, key, mat_info_list);
            return true;
        }
    }
}
