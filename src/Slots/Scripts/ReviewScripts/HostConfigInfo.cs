/*
 * Reads the API, image download, image upload, payment and long-connection addresses from keys "a"
 * through "e". Each falls back to "", so a missing key looks the same as an empty value.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 服务器下发的各个地址 get_host_config，空的保持本地配置
    public class HostConfigInfo : ApiParameter
    {
        public string _apiHost { get; set; }
        public string _imageGetHost { get; set; }
        public string _imagePostHost { get; set; }
        public string _paymentHost { get; set; }
        public string _ugwHost { get; set; }        // 长连接 ip:port

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // The key order is positional: "a" to "e" map onto the five fields in declaration
            // order.
            _apiHost = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _imageGetHost = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _imagePostHost = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            _paymentHost = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _ugwHost = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            return true;
        }
    }
}
