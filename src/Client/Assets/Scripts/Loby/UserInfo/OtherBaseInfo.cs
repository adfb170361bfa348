/*
 * Parses another player's profile: the base class reads the shared fields, then this type adds
 * friendship flags and an account type code.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 他人的基本信息 other_base_info：基本信息加上和自己的好友关系
    public class OtherBaseInfo : UserBaseInfo
    {
        public enum UserAccountType
        {
            Guest = 0,
            FB = 1,
            HTC = 2,
        }

        public bool _isFriend { get; set; }             // 已是好友
        public bool _isApplyFriend { get; set; }        // 已申请加好友
        public bool _isAllowAddFriend { get; set; }     // 对方允许加好友
        public int _userType { get; set; }              // UserAccountType

        public UserAccountType GetUserAccountType()
        {
            return (UserAccountType)_userType;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            // If the base parse fails, the friend fields keep whatever values they had before.
            if (!base.FromDictionary(dict))
            {
                return false;
            }
            // Each flag is true only for the exact value 1, so 2 reads as false. A missing key
            // gives 0, except n, which defaults to 1, so a reply without n counts as allowing
            // friend requests.
            _isFriend = ApiParamHelper.GetIntFromIDict(dict, "l", 0) == 1;
            _isApplyFriend = ApiParamHelper.GetIntFromIDict(dict, "m", 0) == 1;
            _isAllowAddFriend = ApiParamHelper.GetIntFromIDict(dict, "n", 1) == 1;
            _userType = ApiParamHelper.GetIntFromIDict(dict, "o", 0);
            return true;
        }
    }
}
