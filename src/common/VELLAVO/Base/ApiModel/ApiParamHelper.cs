/*
 * Static helpers that pull typed values out of loosely typed dictionaries and lists, such as those
 * produced by a JSON parser, so that API parameter classes can fill their fields from a response.
 * The scalar getters return a caller-supplied default, or report false, when the dictionary is
 * null, the key is empty or missing, or the value has the wrong shape. Most numeric getters expect
 * the value to be stored as a string and parse it. The list getters append into a list the caller
 * owns and stop at the first element that fails, so elements added before the failure stay in that
 * list. The dictionary-keyed list getters check the key and then delegate to the IList versions,
 * and the generic ones build each element with a parameterless constructor and its FromDictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class ApiParamHelper
    {
        /// <summary>
        /// Returns the value only when it really is a string, so a number or a nested object stored
        /// under the key yields defaultStrVal rather than its text.
        /// </summary>
        public static string GetStringFromIDict(IDictionary dict, string key, string defaultStrVal = "")
        {
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return defaultStrVal;
            }

            if (dict.Contains(key))
            {
                var val = dict[key];
                if(!(val is string))
                {
                    return defaultStrVal;
                }
                return val as string;
            }

            return defaultStrVal;
        }

        /// <summary>
        /// Unlike the overload above, this one reports true whenever the key exists. If the stored
        /// value is not a string, pVal becomes null rather than the default.
        /// </summary>
        public static bool GetStringFromIDict(IDictionary dict, string key, out string pVal, string defaultStrVal = "")
        {
            bool res = false;
            pVal = defaultStrVal;
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return res;
            }

            if (dict.Contains(key))
            {
                pVal = dict[key] as string;
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Returns true only when the value is a non-empty string that parses as an int. For
        /// example, "42" sets pVal to 42 and returns true. "4.2", or a boxed int (which is not a
        /// string), leaves pVal at the default and returns false.
        /// </summary>
        public static bool GetIntFromIDict(IDictionary dict, string key, out int pVal, int defaultIntVal = 0)
        {
            bool result = false;
            pVal = defaultIntVal;
            if(dict == null || string.IsNullOrEmpty(key))
            {
                return false;
            }
            if (dict.Contains(key))
            {
                var tmpStr = dict[key] as string;

                int parsedVal;
                if (!string.IsNullOrEmpty(tmpStr) && int.TryParse(tmpStr, out parsedVal))
                {
                    pVal = parsedVal;
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Parses with the invariant culture, so "1.5" reads as 1.5 whatever the device locale is.
        /// AllowThousands also accepts "1,234.5" as 1234.5.
        /// </summary>
        public static bool GetFloatFromIDict(IDictionary dict, string key, out float pVal, int defaultIntVal = 0)
        {
            bool result = false;
            pVal = defaultIntVal;
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return false;
            }
            if (dict.Contains(key))
            {
                var tmpStr = dict[key] as string;

                float parsedVal;
                if (!string.IsNullOrEmpty(tmpStr) && float.TryParse(tmpStr, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out parsedVal))
                {
                    pVal = parsedVal;
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Unlike the out overload, this accepts a boxed int directly before it tries to parse a
        /// string, so both 7 and "7" give 7. Any other value type becomes null after the as-cast,
        /// TryParse fails, and the default is returned.
        /// </summary>
        public static int GetIntFromIDict(IDictionary dict, string key, int defaultIntVal = 0)
        {
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return defaultIntVal;
            }
            if(dict.Contains(key))
            {
                if (dict[key] is int)
                {
                    return (int)dict[key];
                }
                string intStr = dict[key] as string;
                int ret = 0;
                if (!int.TryParse(intStr, out ret))
                {
                    return defaultIntVal;
                }
                return ret;
            }
            return defaultIntVal;
        }

        /// <summary>
        /// Only string values are parsed. A value of any other type becomes null, and the default
        /// is returned.
        /// </summary>
        public static long GetInt64FromIDict(IDictionary dict, string key, long defaultInt64Val = 0)
        {
            if(dict == null || string.IsNullOrEmpty(key))
            {
                return defaultInt64Val;
            }
            if(dict.Contains(key))
            {
                string int64Str = dict[key] as string;
                long ret = 0;
                if(!long.TryParse(int64Str, out ret))
                {
                    return defaultInt64Val;
                }
                return ret;
            }
            return defaultInt64Val;
        }

        public static bool GetInt64FromIDict(IDictionary dict, string key, out long pVal, long defaultInt64Val = 0)
        {
            bool result = false;
            pVal = defaultInt64Val;
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return false;
            }
            if (dict.Contains(key))
            {
                string int64Str = dict[key] as string;

                long parsedVal;
                // A missing, empty, non-string or out-of-range value leaves pVal at
                // defaultInt64Val and returns false.
                if (!string.IsNullOrEmpty(int64Str) && long.TryParse(int64Str, out parsedVal))
                {
                    pVal = parsedVal;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Appends the elements of list to destList in order. The first element that is not a
        /// string, including null, returns false, but the elements already appended remain. An
        /// empty list returns true and adds nothing.
        /// </summary>
        public static bool TryGetStringListFromIList(IList list, List<string> destList)
        {
            if (list == null || destList == null)
            {
                Debug.LogError("[TryGetStringListFromIList] invalid param");
                return false;
            }
            var enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var strVal = enumerator.Current as string;
                if (strVal != null)
                {
                    destList.Add(strVal);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each element must be a string that holds an int. The string "3" is added as 3, but a
        /// boxed int 3 is not a string, so it stops the loop with false. Items added before the
        /// failure stay in destList.
        /// </summary>
        public static bool TryGetIntListFromIList(IList list, List<int> destList)
        {
            if (list == null || destList == null)
            {
                Debug.LogError("[TryGetIntListFromIList] invalid param");
                return false;
            }
            var enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int intVal = 0;
                if (int.TryParse(enumerator.Current as string, out intVal))
                {
                    destList.Add(intVal);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same rule as the int version, but parses each string element as a long.
        /// </summary>
        public static bool TryGetInt64ListFromIList(IList list, List<long> destList)
        {
            if (list == null || destList == null)
            {
                Debug.LogError("[TryGetInt64ListFromIList] invalid param");
                return false;
            }
            var enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                long longVal = 0;
                if (long.TryParse(enumerator.Current as string, out longVal))
                {
                    destList.Add(longVal);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each element is expected to be a dictionary. A new T is created through its
        /// parameterless constructor, and Activator.CreateInstance throws if T has none.
        /// FromDictionary then fills it. The first element whose FromDictionary returns false ends
        /// the loop with false, and items added before it remain in destList.
        /// </summary>
        public static bool TryGetList<T>(IList list, List<T> destList) where T : IApiParameter
        {
            if (list == null || destList == null)
            {
                Debug.LogError("[TryGetList] invalid param");
                return false;
            }

            var enumerator = list.GetEnumerator();
            if (enumerator == null)
            {
                Debug.LogError("[TryGetList] : get invalid enumerator " + typeof(T).ToString());
                return false;
            }
            
            var destType = typeof(T);
            while (enumerator.MoveNext())
            {
                var dict = enumerator.Current as IDictionary;
                var data = (T)Activator.CreateInstance(destType);
                if (data != null && data.FromDictionary(dict))
                {
                    destList.Add(data);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A missing key logs an error and returns false. A value under the key that is not an
        /// IList reaches TryGetStringListFromIList as null, which logs its own "invalid param"
        /// error and returns false.
        /// </summary>
        public static bool TryGetStringListFromIDict(IDictionary dict, string key, List<string> destList)
        {
            if (dict == null || string.IsNullOrEmpty(key) || destList == null)
            {
                Debug.LogError("[TryGetStringListFromIDict] invalid param");
                return false;
            }
            if (!dict.Contains(key))
            {
                Debug.LogError("[TryGetStringListFromIDict] no this key: " + key);
                return false;
            }
            return TryGetStringListFromIList(dict[key] as IList, destList);
        }

        public static bool TryGetIntListFromIDict(IDictionary dict, string key, List<int> destList)
        {
            if (dict == null || string.IsNullOrEmpty(key) || destList == null)
            {
                Debug.LogError("[TryGetIntListFromIDict] invalid param");
                return false;
            }
            if (!dict.Contains(key))
            {
                Debug.LogError("[TryGetIntListFromIDict] no this key: " + key);
                return false;
            }
            return TryGetIntListFromIList(dict[key] as IList, destList);
        }

        public static bool TryGetInt64ListFromIDict(IDictionary dict, string key, List<long> destList)
        {
            if (dict == null || string.IsNullOrEmpty(key) || destList == null)
            {
                Debug.LogError("[TryGetInt64ListFromIDict] invalid param");
                return false;
            }
            if (!dict.Contains(key))
            {
                Debug.LogError("[TryGetInt64ListFromIDict] no this key: " + key);
                return false;
            }
            return TryGetInt64ListFromIList(dict[key] as IList, destList);
        }

        /// <summary>
        /// Follows the same key checks as the typed list getters, then hands the value to
        /// TryGetList as an IList; a non-list value arrives there as null and fails.
        /// </summary>
        public static bool TryGetListFromIDict<T>(IDictionary dict, string key, List<T> destList) where T : IApiParameter
        {
            if (dict == null || string.IsNullOrEmpty(key) || destList == null)
            {
                Debug.LogError("[TryGetListFromIDict] invalid param");
                return false;
            }
            if (!dict.Contains(key))
            {
                Debug.LogError(string.Format("[TryGetListFromIDict] no this key: {0}", key));
                return false;
            }
            return TryGetList<T>(dict[key] as IList, destList);
        }

        /// <summary>
        /// Reads a single nested dictionary under key and appends at most one parsed item to
        /// destList. Its log messages reuse the TryGetListFromIDict tag.
        /// </summary>
        public static bool TryGetDictItem<T>(IDictionary dict, string key, List<T> destList) where T : IApiParameter
        {
            if (dict == null || string.IsNullOrEmpty(key) || destList == null)
            {
                Debug.LogError("[TryGetListFromIDict] invalid param");
                return false;
            }
            if (!dict.Contains(key))
            {
                Debug.LogError(string.Format("[TryGetListFromIDict] no this key: {0}", key));
                return false;
            }
            var dictVal = dict[key] as IDictionary;
            var data = (T)Activator.CreateInstance(typeof(T));
            if (data != null && data.FromDictionary(dictVal))
            {
                destList.Add(data);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A key that is present with a null value returns null rather than the default, because
        /// TryGetValue succeeded.
        /// </summary>
        public static string GetStringFromStringDict(Dictionary<string, string> dict, string key, string defaultStrVal = "")
        {
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return defaultStrVal;
            }
            string srcStr = defaultStrVal;
            if (!dict.TryGetValue(key, out srcStr))
            {
                return defaultStrVal;
            }

            return srcStr;
        }

        /// <summary>
        /// Returns defaultIntVal when the key is missing or the text does not parse. This includes
        /// an empty string and an overflow such as "99999999999".
        /// </summary>
        public static int GetIntFromStringDict(Dictionary<string, string> dict, string key, int defaultIntVal = 0)
        {
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return defaultIntVal;
            }
            string intStr = "";
            if (!dict.TryGetValue(key, out intStr))
            {
                return defaultIntVal;
            }
            int ret = 0;
            if (!int.TryParse(intStr, out ret))
            {
                return defaultIntVal;
            }
            return ret;
        }

        /// <summary>
        /// Follows the same rule as GetIntFromStringDict but parses a long, so "99999999999"
        /// succeeds here.
        /// </summary>
        public static long GetInt64FromStringDict(Dictionary<string, string> dict, string key, long defaultInt64Val = 0)
        {
            if (dict == null || string.IsNullOrEmpty(key))
            {
                return defaultInt64Val;
            }
            string intStr = "";
            if (!dict.TryGetValue(key, out intStr))
            {
                return defaultInt64Val;
            }
            long ret = 0;
            if (!long.TryParse(intStr, out ret))
            {
                return defaultInt64Val;
            }
            return ret;
        }
    }
}
