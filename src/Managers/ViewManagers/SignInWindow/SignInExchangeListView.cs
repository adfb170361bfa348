/*
 * Lays out the exchange entries in rows of four, one SignInExchangeClip per row. SetDatas hides
 * every row, creates rows until there are enough, then hands each run of four entries to its row
 * and shows that row. Rows are never removed, so any spare rows stay hidden.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;

namespace VELLAVO.Views
{
    public class SignInExchangeListView : UIView
    {
        private List<SignInExchangeClip> _itemList = new List<SignInExchangeClip>();

        public void SetDatas(List<SignInExchangeCell> list)
        {
            //重置所有数据
            for (int i = 0; i < _itemList.Count; ++i)
            {
                _itemList[i].Hide();
            }

            //计算余数
            int remainder = 0;
            //每行四个玩意,求出余数之后除去余数,生成多少行的玩意
            int divine = System.Math.DivRem(list.Count, 4, out remainder);
            //如果不是整数,那么就补全
            int complete = remainder > 0 ? divine + 1 : divine;

            //列表控件生成
            while (_itemList.Count < complete)
            {
                // The number of rows needed is the count divided by four, rounded up: 10 entries
                // give 2 remainder 2, so 3 rows. An empty list needs none.
                var item = this.LoadChildWindowSync<SignInExchangeClip>("SignIn_Item_Chip");
                item.Init();

                _itemList.Add(item);
            }

            //列表信息设置
            var subList = new List<SignInExchangeCell>();
            for (int index = 0; index < list.Count; ++index)
            {
                subList.Add(list[index]);

                int temp = 0;
                System.Math.DivRem(index + 1, 4, out temp);
                // A row is filled after every fourth entry, or at the last one, into row index/4.
                // With 10 entries this happens at indices 3, 7 and 9, filling rows 0, 1 and 2, the
                // last with two entries.
                if (temp == 0 || index == list.Count - 1)
                {
                    int temp1 = 0;
                    int count = System.Math.DivRem(index, 4, out temp1);
                    if (_itemList.Count > count)
                    {
                        _itemList[count].SetDatas(subList);
                        _itemList[count].Show();
                    }
                    subList.Clear();
                }
            }
        }

        public void SetAllExchangeBtnEnble(bool isShow)
        {
            for (int i = 0; i < _itemList.Count; ++i)
            {
                _itemList[i].ShowAllExchangeBtnEnble(isShow);
            }
        }
    }
}
