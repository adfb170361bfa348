/*
 * Provides a generic add-or-replace for dictionaries that silently does nothing when the
 * dictionary is null.
 */
using System.Collections.Generic;

namespace VELLAVO.Utils
{
    public static class DictionaryHelper
    {
        // 有则覆盖，无则添加
        public static void AddOrSet<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            if (dict == null)
            {
                return;
            }
            dict[key] = value;
        }
    }
}
