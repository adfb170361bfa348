/*
 * Parses the machine list under "a" into NiudanInfo entries. Clearing first means the list never
 * keeps entries from an earlier parse.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // gashapon_info的结果：所有扭蛋机
    public class NiudanInfoList : ApiParameter
    {
        public List<NiudanInfo> _eggInfos = new List<NiudanInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            _eggInfos.Clear();
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _eggInfos);
        }
    }
}
