/*
 * Parses a server dictionary of external links for the store, fan page and share into five string
 * fields.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // get_url_config的结果：商店、粉丝页、分享的外部链接
    public class AppConfigPackageInfo : ApiParameter
    {
        public string _appStoreUrl;
        public string _appStoreWebViewUrl;
        public string _facebookFanAppUrl;
        public string _facebookFanWebUrl;
        public string _facebookShareUrl;

        /// <summary>
        /// Returns false only for a null dictionary. Otherwise it reads each field by its
        /// one-letter key through ApiParamHelper with an empty default, and returns true even when
        /// keys are absent.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _appStoreUrl = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _appStoreWebViewUrl = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _facebookFanAppUrl = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            _facebookFanWebUrl = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _facebookShareUrl = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            return true;
        }
    }
}
