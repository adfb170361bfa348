/*
 * Parses a list of exchange goods into _exchangeList, one DiamondsExchangeGoods per dictionary
 * entry. It returns false for a null list or at the first entry that fails to parse.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class DiamondExchangeListResponse : ApiParameter
    {
        public List<DiamondsExchangeGoods> _exchangeList = new List<DiamondsExchangeGoods>();

        public override bool FromList(IList list)
        {
            _exchangeList = new List<DiamondsExchangeGoods>();
            if (list == null)
            {
                return false;
            }

            // Entries parsed before a failing one stay in _exchangeList. For example, if the third
            // entry lacks a string "i", two goods remain and false is returned.
            foreach (IDictionary dict in list)
            {
                DiamondsExchangeGoods data = new DiamondsExchangeGoods();
                if (data.FromDictionary(dict))
                {
                    _exchangeList.Add(data);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
