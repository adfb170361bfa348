/*
 * Request parameters naming the player whose records are fetched, sent as a single entry under key
 * a.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 查看谁的战绩 get_user_base_outcome_info
    public class PersonalRecordInfoParam : ApiParameter
    {
        public string v_Uid { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = v_Uid
            };
        }
    }
}
