/*
 * Builds the spin request: the machine id under "a", with null sent as an empty string, and the
 * free and ten-spin flags as "1" or "0" under "b" and "c". Every value is a string, and only
 * serialisation is defined here.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // gashapon_spin: 扭蛋机id、是否免费、是否十连
    public class NiudanSpinParam : ApiParameter
    {
        public string _niudanId { get; set; }
        public bool _isFree { get; set; }
        public bool _isTen { get; set; }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["a"] = string.IsNullOrEmpty(_niudanId) ? "" : _niudanId;
            dict["b"] = _isFree ? "1" : "0";
            dict["c"] = _isTen ? "1" : "0";
            return dict;
        }
    }
}
