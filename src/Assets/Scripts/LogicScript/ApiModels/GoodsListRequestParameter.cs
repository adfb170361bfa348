/*
 * Builds the goods list request, sending the channel name under key n.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
        public class GoodsListRequestParameter : ApiParameter
        {
                public string _channelName { get; set; }
                public override IDictionary ToDictionary()
                {
                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        // A null or empty name is sent as an empty string, so the key is always
                        // present.
                        dict["n"] = string.IsNullOrEmpty(_channelName) ? "" : _channelName;
						
                        return dict;
                }
        }

}
