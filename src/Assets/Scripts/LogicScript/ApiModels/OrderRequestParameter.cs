/*
 * Builds the order request body from the channel name, goods id and platform values under keys n,
 * g and p.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
	public class OrderRequestParameter : ApiParameter
	{
		public string _channelName { get; set; }
		public string _goodsID { get; set; }
		public string _platformId { get; set; }
		public override IDictionary ToDictionary()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			// A null or empty value goes out as an empty string, so the key is always present.
			dict["n"] = string.IsNullOrEmpty(_channelName) ? "" : _channelName;
			dict["g"] = string.IsNullOrEmpty(_goodsID) ? "" : _goodsID;
			dict["p"] = string.IsNullOrEmpty(_platformId) ? "" : "0";
			return dict;
		}
	}

}
