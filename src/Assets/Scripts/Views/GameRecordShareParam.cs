/*
 * Request body reporting that a game record image was saved or shared. Every value is sent as a
 * string, with _multiple converted by ToString.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 分享/保存战绩图片的上报 record_share_report
    public class GameRecordShareParam : ApiParameter
    {
        public string _type { get; set; }           // "0"保存 "1"分享
        public string _minChip { get; set; }
        public int _multiple { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _type,
                ["b"] = _minChip,
                ["c"] = _multiple.ToString()
            };
        }
    }
}
