/*
 * Request model that sends cdkey under key "a". A null cdkey is stored in the dictionary as null.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class CDKeyRewardParam : ApiParameter
    {
        public string cdkey { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = cdkey
            };
        }
    }
}
