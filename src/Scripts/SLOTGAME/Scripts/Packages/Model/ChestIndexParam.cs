/*
 * Builds the request dictionary for a chest slot, sending _index as a string under key "a".
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 宝箱index 参数
    /// </summary>
    public class ChestIndexParam : ApiParameter
    {
        public int _index { get; set; }

        public override System.Collections.IDictionary ToDictionary()
        {
            System.Collections.IDictionary dict = new Dictionary<string, string>();
            dict["a"] = _index.ToString();
            return dict;
        }
    }
}
