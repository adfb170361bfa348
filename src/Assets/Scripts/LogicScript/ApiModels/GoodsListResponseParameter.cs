/*
 * Builds Goods items from a server list and can stamp them all with one payment type afterwards.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
        public class GoodsListResponseParameter : ApiParameter
        {
                public List<Goods> _goodsList = new List<Goods>();
                public override bool FromList(IList list)
                {
                        // The list is not reset here, so each call appends to the items from
                        // earlier calls. Parsing stops at the first entry that fails and keeps the
                        // ones added before it.
                        if (list == null)
                        {
                                return false;
                        }

                        foreach (IDictionary dict in list)
                        {
                                Goods data = new Goods();
                                if (data.FromDictionary(dict))
                                {
                                       _goodsList.Add(data);
                                }
                                else
                                {
                                        return false;
                                }
                        }

                        return true;
                }

				/// <summary>
				/// Overwrites _payType on every non-null item, including items added by earlier
				/// FromList calls.
				/// </summary>
				public void SetGoodsType(MoneyType goodtype)
				{
					if(_goodsList == null)
					{
						return;
					}

					for(int i = 0; i < _goodsList.Count; i++)
					{
						if(_goodsList[i] != null)
							_goodsList[i]._payType = goodtype;
					}
				}
        }

}
