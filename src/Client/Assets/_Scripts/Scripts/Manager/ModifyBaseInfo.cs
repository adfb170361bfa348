/*
 * Collects the editable profile fields; each field maps to its own short key.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 修改基本信息 modify_base_info 的参数，只发送有值的项
    public class ModifyBaseInfo : ApiParameter
    {
        public string _name { get; set; }
        public string _sex { get; set; }
        public string _headUrl { get; set; }
        public string _customSign { get; set; }
        public string _address { get; set; }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(_name))
            {
                dict["b"] = _name;
            }
            if (!string.IsNullOrEmpty(_sex))
            {
                dict["c"] = _sex;
            }
            if (!string.IsNullOrEmpty(_headUrl))
            {
                dict["d"] = _headUrl;
            }
            // The signature is checked only against null, so an empty string is sent and can clear
            // it. For example, _name "" with _customSign "" gives just {"h": ""}.
            if (_customSign != null)
            {
                dict["h"] = _customSign;
            }
            if (!string.IsNullOrEmpty(_address))
            {
                dict["i"] = _address;
            }
            return dict;
        }
    }
}
