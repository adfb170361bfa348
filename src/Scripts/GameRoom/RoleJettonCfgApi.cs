using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 角色筹码配置
    /// </summary>
    public class RoleJettonCfgApi : ApiParameter
    {
        /// <summary>
        /// 英雄试炼规则CfgID
        /// </summary>
        public int jetton_id = 0;

        /// <summary>
        /// 筹码图片id
        /// </summary> 
        public int stars_id = 0;
         
        /// <summary>
        /// 筹码数量
        /// </summary>
        public long stars_num = 0;    
                
        /// <summary>
        /// 需要多少筹码升级
        /// </summary>
        public long leavl_jetton = 0;        

        /// <summary>
        /// Reads nothing from dict and returns true for any input, including null, so every field
        /// keeps its current value.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            return true;
        }
    }
}
