/*
 * Reads a bankrupt award notice that carries a count under key a and a coin amount under key b,
 * both sent as strings and parsed into numbers.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class BankruptAwardNotify : ApiParameter
    {
        public int _bankruptTimes { get; set; }
        public long _coinsCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            try
            {
                // Both keys must be present as strings; anything else logs and returns false
                // before either property changes.
                if (dict.Contains("a") == false || dict["a"] is string == false || dict.Contains("b") == false || dict["b"] is string == false)
                {
                    Debug.Log("invalid data");
                    return false;
                }
                int bankruptTimes = 0;
                // A value that fails to parse, such as "x", leaves the property at its previous
                // value, and the method still returns true. The coin count is parsed as long, so
                // amounts above int range still parse.
                if (int.TryParse(dict["a"] as string, out bankruptTimes))
                {
                    _bankruptTimes = bankruptTimes;
                }
                long coinsCount = 0;
                if (long.TryParse(dict["b"] as string, out coinsCount))
                {
                    _coinsCount = coinsCount;
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        }
    }
}
