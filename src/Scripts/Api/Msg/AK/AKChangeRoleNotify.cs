/*
 * Parses a role-change notice: the game ID from "a" and, from "b", a list of AKNeedChangeRoleInfo
 * entries that AKSeatedPlayer.SyncFrom can apply to a seated player.
 */
using System.Collections;
using System.Collections.Generic;
namespace VELLAVO.ApiModel
{
    public class AKChangeRoleNotify : ApiParameter
    {
        public string _gameID = "";
        public List<AKNeedChangeRoleInfo> _NeedChangeRoleList = new List<AKNeedChangeRoleInfo>();
        public override bool FromDictionary(IDictionary dict)
        {
            if(null == dict)
            {
                return false;
            }

            if(false == ApiParamHelper.GetStringFromIDict(dict,"a",out _gameID))
                ConsoleProDebug.LogToFilter("AKGameApi",string.Format("AKNotifyWaitStart - FromDictionary - a"));

            // The list is filled in the pre-created instance; the result of this call is not
            // checked and nothing is logged for it.
            ApiParamHelper.TryGetListFromIDict<AKNeedChangeRoleInfo>(dict, "b", _NeedChangeRoleList);

            return true;
        }
    }
}
