/*
 * Request parameters for picking a built-in avatar, plus a check that recognises such avatars by
 * their name.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 选择的系统头像 modify_sys_head
    public class UserAvatar : ApiParameter
    {
        public string _avatarID { get; set; }

        // 系统头像名为 SystemAvatar1..9，地址为 defaultavatar/SystemAvatarN.png
        public static bool IsSystemAvatar(string avatar)
        {
            // An ordinal substring test, so a full path like defaultavatar/SystemAvatar3.png
            // matches too; null or empty gives false.
            return !string.IsNullOrEmpty(avatar) && avatar.Contains("SystemAvatar");
        }

        public override IDictionary ToDictionary()
        {
            return new Dictionary<string, string>
            {
                ["a"] = _avatarID
            };
        }
    }
}
