/*
 * Holds the setting that hides one's records from other players; it is read from the server and
 * sent back to change it. The flag is kept as an int and exposed as a bool.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 是否拒绝他人查看自己的战绩 is_refuse_outcome / set_base_outcome_refuse_status
    public class UserRefuseOutComeCfg : ApiParameter
    {
        private int _refuse;    // 1 拒绝

        public bool GetRefuseStatus()
        {
            return _refuse == 1;
        }

        public void SetRefuse(bool refuse)
        {
            _refuse = refuse ? 1 : 0;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // The raw value is stored as is: 2 makes GetRefuseStatus return false, yet
            // ToDictionary sends it back as "2" unless SetRefuse is called first.
            _refuse = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            return true;
        }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _refuse.ToString()
            };
        }
    }
}
