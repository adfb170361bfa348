/*
 * Builds the request body that reports guide progress, sending _guideStep under key "a" exactly as
 * set, with no substitution for null.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 上传新手引导进度 参数 (finish_guide)
    /// </summary>
    public class GuideData : ApiParameter
    {
        public string _guideStep { get; set; }

        public override System.Collections.IDictionary ToDictionary()
        {
            System.Collections.IDictionary dict = new Dictionary<string, string>();
            dict["a"] = _guideStep;
            return dict;
        }
    }
}
