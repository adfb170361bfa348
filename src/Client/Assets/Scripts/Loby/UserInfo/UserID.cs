/*
 * Request parameters that carry a single user id under key a.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 用户id other_base_info / other_game_info
    public class UserID : ApiParameter
    {
        public string _userID { get; set; }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _userID
            };
        }
    }
}
