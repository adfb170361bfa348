/*
 * Opens the Google Play store page on Android by passing the configured store id and web URL to a
 * Java method named OpenGooglePlay on Unity's current activity, then logs and returns the int that
 * method gives back.
 */
using UnityEngine;
using VELLAVO.ApiModel;

public class VersionUpdateHelper
{
    public static int GoToAppStoreMainPage()
    {
        string AppStoreId = AppConfigPackage.GoogleStore.AppStoreUrl;
        string AppStorewebViewUrl = AppConfigPackage.GoogleStore.AppStoreWebViewUrl;
        return GoToGoogleAppStore(AppStoreId, AppStorewebViewUrl);
    }

    public static int GoToGoogleAppStore(string detailsId, string googlePlayUrl)
    {
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        int testval = playerClass.GetStatic<AndroidJavaObject>("currentActivity").Call<int>("OpenGooglePlay", detailsId, googlePlayUrl);

        Debug.Log(string.Format("-----------TestGooglePlay end----, code : {0}", testval));
        return testval;
    }
}
