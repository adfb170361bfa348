/*
 * Reads a payment reply: parsing fails unless key "a" exists and holds a string, while "b" and "c"
 * are read without checks. IsSMSRightStatus is true only when both the target number and the
 * content are non-empty, so one blank field makes it false.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// Only "a" is type-checked before reading, so m_Code is set whenever parsing succeeds.
    /// </summary>
    public class BluePayResponse : ApiParameter
    {
        public string m_Code { get; set; }            // "200" 已支付
        public string v_SMS_TargetCode { get; set; }  // 短信支付的号码
        public string v_SMS_Content { get; set; }     // 短信支付的内容

        // 短信支付所需的号码和内容都有
        public bool IsSMSRightStatus
        {
            get { return !string.IsNullOrEmpty(v_SMS_TargetCode) && !string.IsNullOrEmpty(v_SMS_Content); }
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null || dict.Contains("a") == false || dict["a"] is string == false)
            {
                return false;
            }

            m_Code = ApiParamHelper.GetStringFromIDict(dict, "a");
            v_SMS_TargetCode = ApiParamHelper.GetStringFromIDict(dict, "b");
            v_SMS_Content = ApiParamHelper.GetStringFromIDict(dict, "c");
            return true;
        }
    }
}
