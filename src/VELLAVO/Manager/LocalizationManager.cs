/*
 * Looks up display text by key from a JSON object table in Resources/Localization named after the
 * current language. The table loads lazily on the first lookup and reloads whenever _localizition
 * changes. English is used when the chosen language's table is missing or not a JSON object, and a
 * key with no text comes back unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Manager
{
    // 多语言文本：Resources/Localization/<语言>.json，{"key":"text"}
    public class LocalizationManager
    {
        public enum LocalizationType
        {
            English = 0,
            Chinese = 1,
            Indonesian = 2,
            Thai = 3,
        }

        private static LocalizationManager _instance;

        public static LocalizationManager Instance()
        {
            if (_instance == null)
            {
                _instance = new LocalizationManager();
            }
            return _instance;
        }

        /// <summary>
        /// Setting this field is enough to switch language: the next GetLocalizationText sees it
        /// differ from _loadedType and reloads.
        /// </summary>
        public LocalizationType _localizition = LocalizationType.English;

        private Dictionary<string, string> _texts;
        private LocalizationType _loadedType;

        public string GetLocalizationText(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return "";
            }
            if (_texts == null || _loadedType != _localizition)
            {
                LoadTexts();
            }
            string text;
            if (_texts.TryGetValue(key, out text))
            {
                return text;
            }
            Debug.LogWarningFormat("LocalizationManager | no text for key: {0}", key);
            // Returning the key itself puts the key on screen instead of blank text, and the
            // warning names it.
            return key;
        }

        private void LoadTexts()
        {
            // Recorded before loading, so a table that fails to load is not retried on every
            // lookup; lookups then miss and return their keys.
            _loadedType = _localizition;
            _texts = new Dictionary<string, string>();
            // 没有该语言的表时用英文
            if (!LoadTable(_localizition.ToString()) && _localizition != LocalizationType.English)
            {
                LoadTable(LocalizationType.English.ToString());
            }
        }

        private bool LoadTable(string language)
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
            if (asset == null)
            {
                Debug.LogErrorFormat("LocalizationManager | missing table: Localization/{0}", language);
                return false;
            }
            IDictionary dict = MiniJSON.Json.Deserialize(asset.text) as IDictionary;
            if (dict == null)
            {
                Debug.LogErrorFormat("LocalizationManager | invalid table: Localization/{0}", language);
                return false;
            }
            foreach (DictionaryEntry entry in dict)
            {
                // Non-string values are stored through ToString and null values as empty text.
                // When English is loaded as the fallback, it fills the same dictionary.
                _texts[entry.Key.ToString()] = entry.Value == null ? "" : entry.Value.ToString();
            }
            return true;
        }
    }
}
