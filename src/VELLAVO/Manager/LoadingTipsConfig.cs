/*
 * Keeps loading-screen tips in a static list backed by PlayerPrefs as a JSON array under one key.
 * SaveServerLoadingTips stores the server's list there, and ReadLoadingTipsConfig reloads it into
 * memory on a later start.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace VELLAVO.Manager
{
    // 加载界面的提示文本: 服务器下发后存本地，下次启动先读本地
    public static class LoadingTipsConfig
    {
        private const string LoadingTipsKey = "##LoadingTips";

        private static List<string> _loadingTips = new List<string>();

        public static void ReadLoadingTipsConfig()
        {
            _loadingTips.Clear();
            // Anything that does not deserialize to a list leaves the tips empty; null entries
            // inside the list are skipped.
            List<object> tips = Json.Deserialize(PlayerPrefs.GetString(LoadingTipsKey, "")) as List<object>;
            if (tips == null)
            {
                return;
            }
            foreach (object tip in tips)
            {
                if (tip != null)
                {
                    _loadingTips.Add(tip.ToString());
                }
            }
        }

        public static void SaveServerLoadingTips(List<string> loadingTips)
        {
            // A null or empty server list leaves both the in-memory and the stored tips unchanged.
            if (loadingTips == null || loadingTips.Count <= 0)
            {
                return;
            }
            _loadingTips = new List<string>(loadingTips);
            PlayerPrefs.SetString(LoadingTipsKey, Json.Serialize(_loadingTips));
            PlayerPrefs.Save();
        }
    }
}
