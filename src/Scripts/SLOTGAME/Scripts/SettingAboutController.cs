/*
 * Holds app-wide store and Facebook link settings as public static fields with built-in defaults.
 * SetConfig overwrites each field from an AppConfigPackageInfo only when the incoming value is
 * non-empty, so a null or empty entry keeps the current value. PackageName is never overwritten by
 * SetConfig.
 */
namespace VELLAVO.ApiModel
{
    internal class AppConfigPackage
    {
        public AppConfigPackage()
        {
        }

        /// <summary>
        /// Setting外部連結
        /// </summary>
        /// <param name="packageinfo"></param>
        public static void SetConfig(AppConfigPackageInfo packageinfo)
        {
            // packageinfo must be non-null, because the first property access would throw
            // NullReferenceException. Each check below is independent, so several fields can
            // update at once.
            if (string.IsNullOrEmpty(packageinfo._appStoreUrl) == false)
                GoogleStore.AppStoreUrl = packageinfo._appStoreUrl;

            if (string.IsNullOrEmpty(packageinfo._appStoreWebViewUrl) == false)
                GoogleStore.AppStoreWebViewUrl = packageinfo._appStoreWebViewUrl;

            if (string.IsNullOrEmpty(packageinfo._facebookFanAppUrl) == false)
                Facebook.FansAppUrl = packageinfo._facebookFanAppUrl;

            if (string.IsNullOrEmpty(packageinfo._facebookFanWebUrl) == false)
                Facebook.FansWebUrl = packageinfo._facebookFanWebUrl;

            if (string.IsNullOrEmpty(packageinfo._facebookShareUrl) == false)
                Facebook.ShareUrl = packageinfo._facebookShareUrl;
        }

        public sealed class GoogleStore
        {
            public GoogleStore()
            {
            }

            /// <summary>
            /// Static and mutable, so the last SetConfig call with a non-empty value decides what
            /// every reader sees.
            /// </summary>
            public static string AppStoreUrl = "market://details?id=com.example.cardgame";
            public static string AppStoreWebViewUrl = "https://play.google.com/store/apps/details?id=com.example.cardgame";
        }

        public sealed class Facebook
        {
            public Facebook()
            {
            }

            /// <summary>
            /// Only this field has no counterpart in SetConfig, so it always keeps its initial
            /// value.
            /// </summary>
            public static string PackageName = "com.facebook.katana";
            public static string FansAppUrl = "fb://page/000000000000000";
            public static string FansWebUrl = "https://www.facebook.com/ExampleCardGame";
            /// <summary>
            /// Starts empty and stays empty unless SetConfig receives a non-empty
            /// _facebookShareUrl.
            /// </summary>
            public static string ShareUrl = "";
        }
    }
}
