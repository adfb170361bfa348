/*
 * Event payload types. The base carries a SrcView string; most subclasses wrap one value of a
 * fixed type in a public _param field. DictEventParameter carries a string-keyed dictionary and
 * typed getters that return the caller's default when the dictionary is null, the key is null or
 * empty, the key is missing, the value is null or its type does not match. No conversion happens,
 * except that GetInt64ForKey widens a stored int.
 */
using System;
using System.Collections.Generic;

namespace VELLAVO.Basement
{
    /// <summary>
    /// 事件参数基类
    /// </summary>
    public class BaseEventParameter : IEventParameter
    {
        private string _srcView;
        public string SrcView
        {
            get { return _srcView; }
            set { _srcView = value; }
        }
    }

    /// <summary>
    /// 通用事件参数，Object类型
    /// </summary>
    public class CommonEventParameter : BaseEventParameter
    {
        public object _param;
        public CommonEventParameter(object param)
        {
            // The object is stored as passed, null included; readers must cast _param themselves.
            _param = param;
        }

    }

    /// <summary>
    /// 简单整数参数
    /// </summary>
    public class SimpleIntEventParameter : BaseEventParameter
    {
        public int _param;
        public SimpleIntEventParameter(int param)
        {
            _param = param;
        }
    }


    /// <summary>
    /// 简单长整数参数
    /// </summary>
    public class SimpleInt64EventParameter : BaseEventParameter
    {
        public long _param;
        public SimpleInt64EventParameter(long param)
        {
            _param = param;
        }
    }

    /// <summary>
    /// 简单对错参数
    /// </summary>
    public class SimpleBoolEventParameter : BaseEventParameter
    {
        public bool _param;
        public SimpleBoolEventParameter(bool param)
        {
            _param = param;
        }
    }


    /// <summary>
    /// 简单字符串参数
    /// </summary>
    public class SimpleStringEventParameter : BaseEventParameter
    {
        /// <summary>
        /// The constructor always overwrites this "", so passing null leaves _param null.
        /// </summary>
        public string _param = "";
        public SimpleStringEventParameter(string param)
        {
            _param = param;
        }
    }

    /// <summary>
    /// 简单枚举参数
    /// </summary>
    public class SimpleEnumEventParameter : BaseEventParameter
    {
        /// <summary>
        /// Holds any enum boxed as Enum; readers cast back to the concrete enum type.
        /// </summary>
        public Enum _param;
        public SimpleEnumEventParameter(Enum param)
        {
            _param = param;
        }
    }

    /// <summary>
    /// 通用字典参数类，用于传递的值是字典的请求
    /// </summary>
    public class DictEventParameter : BaseEventParameter
    {
        #region 变量
        /// <summary>
        /// Created per instance, but the Param setter can replace it with null, which every getter
        /// checks for.
        /// </summary>
        private Dictionary<string, object> _paramDict = new Dictionary<string, object>();
        #endregion
        #region 常用接口

        #region Get/set
        /// <summary>
        /// Param 参数字段
        /// </summary>
        public Dictionary<string, object> Param
        {
            get { return _paramDict; }
            set { _paramDict = value; }
        }

        #endregion

        #endregion

        #region 常用方法

        /// <summary>
        /// 获取指定字符串
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultStrVal"></param>
        /// <returns></returns>
        public string GetStringForKey(string key, string defaultStrVal = "")
        {
            if (_paramDict == null || string.IsNullOrEmpty(key))
            {
                return defaultStrVal;
            }
            object objVal = null;
            // The type test is exact: a boxed number or other object under the key returns the
            // default instead of its text.
            if (_paramDict.TryGetValue(key, out objVal) && objVal != null && objVal is string)
            {
                return objVal as string;
            }
            return defaultStrVal;
        }

        /// <summary>
        /// 获取指定整数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultIntVal"></param>
        /// <returns></returns>
        public int GetIntForKey(string key, int defaultIntVal = 0)
        {
            if (_paramDict == null || string.IsNullOrEmpty(key))
            {
                return defaultIntVal;
            }
            object objVal = null;
            // Only a boxed int matches; a stored long 5, short or float returns defaultIntVal
            // rather than being converted.
            if (_paramDict.TryGetValue(key, out objVal) && objVal != null && objVal is Int32)
            {
                return (Int32)objVal;
            }
            return defaultIntVal;
        }

        /// <summary>
        /// 获取指定长整数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultInt64Val"></param>
        /// <returns></returns>
        public Int64 GetInt64ForKey(string key, Int64 defaultInt64Val = 0)
        {
            if (_paramDict == null || string.IsNullOrEmpty(key))
            {
                return defaultInt64Val;
            }
            object objVal = null;
            if (_paramDict.TryGetValue(key, out objVal) && objVal != null)
            {
                if (objVal is Int64)
                {
                    return (Int64)objVal;
                }
                // Widens a boxed int, e.g. stored 7 returns 7L; other numeric types fall through
                // to the default.
                if (objVal is Int32)
                {
                    return (Int32)objVal;
                }
            }
            return defaultInt64Val;
        }

        /// <summary>
        /// 获取指定列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultList"></param>
        /// <returns></returns>
        public List<T> GetListForKey<T>(string key, List<T> defaultList = null)
        {
            if (_paramDict == null || string.IsNullOrEmpty(key))
            {
                return defaultList;
            }
            object objVal = null;
            // Needs the exact element type: a List<object> asked for as List<int> returns the
            // default; a match returns the stored list itself, so changes to it affect the
            // dictionary entry.
            if (_paramDict.TryGetValue(key, out objVal) && objVal != null && objVal is List<T>)
            {
                return objVal as List<T>;
            }
            return defaultList;
        }

        /// <summary>
        /// 获取指定的字典
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultDict"></param>
        /// <returns></returns>
        public System.Collections.IDictionary GetDictionaryForKey(string key, System.Collections.IDictionary defaultDict = null)
        {
            if (_paramDict == null || string.IsNullOrEmpty(key))
            {
                return defaultDict;
            }
            object objVal = null;
            // Matches any non-generic IDictionary, which includes Dictionary<TKey, TValue>,
            // whatever its key and value types.
            if (_paramDict.TryGetValue(key, out objVal) && objVal != null && objVal is System.Collections.IDictionary)
            {
                return objVal as System.Collections.IDictionary;
            }
            return defaultDict;
        }
        /// <summary>
        /// 获取指定的字典
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultDict"></param>
        /// <returns></returns>
        public T GetDictionaryForKey<T>(string key, T defaultDict = null) where T : class, System.Collections.IDictionary
        {
            if (_paramDict == null || string.IsNullOrEmpty(key))
            {
                return defaultDict;
            }
            object objVal = null;
            // The class and IDictionary constraints allow the null default and the as cast; a
            // dictionary of a different concrete type returns the default.
            if (_paramDict.TryGetValue(key, out objVal) && objVal != null && objVal is T)
            {
                return objVal as T;
            }
            return defaultDict;
        }
        #endregion
    }
}
