/*
 * Response model that holds loading-screen tip strings, filled from the string list stored under
 * key "a".
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 首次登陆 加载界面提示
    /// 实体
    /// </summary>
    public class LoadingTipsApi : ApiParameter
    {
        #region create fields begin

        /// <summary>
        /// 加载界面提示列表
        /// </summary>
        public List<string> loadingTips = new List<string>();

        #endregion              create fields end

        public LoadingTipsApi()
        {

        }

        /// <summary>
        /// Fails if "a" is missing or any element is not a string. Tips parsed before the bad
        /// element stay in loadingTips.
        /// </summary>
        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            return ApiParamHelper.TryGetStringListFromIDict(dict, "a", loadingTips);
        }
    }
}
