/*
 * Request body carrying one message id: ToDictionary sends _id under key "a" as the only entry.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 要删除的留言id del_fans_msg
    public class DeleteID : ApiParameter
    {
        public string _id { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _id
            };
        }
    }
}
