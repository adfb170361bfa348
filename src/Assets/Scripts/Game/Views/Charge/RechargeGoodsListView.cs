/*
 * Lays out a recharge shop page from two kinds of child views. Common goods and diamond exchange
 * offers go into pooled rows of four, and a coroutine builds any missing rows one per frame. Card
 * goods each get their own pooled item. The pools only grow: each refresh reuses existing
 * children, shows as many as the new list needs and hides the rest. RefreshPriceColor passes a
 * recolor request down to every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using UnityEngine;

namespace VELLAVO.Views
{
    public class RechargeGoodsListView : UIView
    {
        /// <summary>
        /// Row pool shared by common goods and exchange offers. Entries are reused across calls and
        /// never removed.
        /// </summary>
        private List<RechargeCommonRow> _commonGoodsRows = new List<RechargeCommonRow>();
        private List<RechargeCardGoodsItem> _cardGoodsItems = new List<RechargeCardGoodsItem>();

        /// <summary>
        /// Channel from the latest SetCommonGoods or SetCardGoods call. The goods coroutine reads
        /// it when it fills the rows, not when it starts.
        /// </summary>
        private Channel _channelInfo;

        /// <summary>
        /// Scratch buffers that collect up to four items for the row being filled; each is cleared
        /// after it is handed to a row.
        /// </summary>
        private List<Goods> _rowsList = new List<Goods>();
        private List<DiamondsExchangeGoods> _rowsExchangeList = new List<DiamondsExchangeGoods>();

        private bool moving;
        
        #region Set Datas 
        /// <summary>
        /// An empty or null list only hides the rows. Otherwise the row count is the list size
        /// divided by four, rounded up: 10 goods give 2 remainder 2, so 3 rows.
        /// </summary>
        public void SetCommonGoods(Channel channelInfo, List<Goods> list)
        {
            string pefName = "Recharge_Common_Row";
            _channelInfo = channelInfo;
            if (list == null || list.Count <= 0)
            {
                this.HideCommonGoods();
                return;
            }
            this.ContentMove(); 
            int mod = 0;
            int count = Math.DivRem(list.Count, 4, out mod);
            int rowCount = mod > 0 ? count + 1 : count;

            StartCoroutine(_loadCommonRow(rowCount, pefName, list));
        }

        /// <summary>
        /// Every pooled card item is hidden first, so items beyond the new list stay hidden.
        /// Missing items are loaded synchronously and initialized, then items 0 to n-1 get the
        /// channel and their goods and are shown.
        /// </summary>
        public void SetCardGoods(Channel channelInfo, List<Goods> list)
        {
            string pefName = "Button_ChargeCard";
            _channelInfo = channelInfo;
            this.HideCardGoods();
            if (list == null || list.Count <= 0)
            {
                return;
            }
            this.ContentMove();
            for (int i = 0; i < list.Count; i++)
            {
                if (i > _cardGoodsItems.Count - 1)
                {
                    RechargeCardGoodsItem item = this.LoadChildWindowSync<RechargeCardGoodsItem>(pefName);
                    item.Init();
                    _cardGoodsItems.Add(item);
                }
                _cardGoodsItems[i].SetItemData(channelInfo, list[i]);
                _cardGoodsItems[i].Show();
            }
        }

        /// <summary>
        /// 设置钻石兑换的商店
        /// </summary>
        /// <param name="pList"></param>
        public void SetDiamondsExchangeGoods(List<DiamondsExchangeGoods> pList)
        {
            // Uses the same rounded-up row count as SetCommonGoods; no channel is stored here.
            string pefName = "Recharge_Common_Row";
            if (pList == null || pList.Count <= 0)
            {
                this.HideCommonGoods();
                return;
            }
            this.ContentMove();

            int mod = 0;
            int count = Math.DivRem(pList.Count, 4, out mod);
            int rowCount = mod > 0 ? count + 1 : count;

            StartCoroutine(_loadCommonRow(rowCount, pefName, pList));
        }

        private void ContentMove()
        {
        }
        /// <summary>
        /// Creates missing rows one at a time, waiting for the end of a frame before each, then
        /// shows the first rowCount rows and hides the rest. Items are then grouped in fours. A
        /// group is flushed into row i/4 when i+1 is a multiple of 4 or i is the last index. With
        /// 10 goods, indexes 0-3 go to row 0, 4-7 to row 1 and 8-9 to row 2.
        /// </summary>
        private IEnumerator _loadCommonRow(int rowCount, string pefName, List<Goods> list)
        {
            long t11 = DateTime.Now.Ticks;
            while (_commonGoodsRows.Count < rowCount)
            {
                yield return Yielders.EndOfFrame;
                RechargeCommonRow child = this.LoadChildWindowSync<RechargeCommonRow>(pefName);
                child.Init();
                _commonGoodsRows.Add(child);
            }
            long t12 = DateTime.Now.Ticks;
            // Ticks are 100 ns each, so dividing by 10000 gives milliseconds.
            Debug.LogFormat("load _loadCommonRow: finish time:{0} ms", (t12 - t11) / 10000);
            for (int i = 0; i < _commonGoodsRows.Count; i++)
            {
                if (i <= rowCount - 1)
                {
                    _commonGoodsRows[i].Show();
                }
                else
                {
                    _commonGoodsRows[i].Hide();
                }
            }
            _rowsList.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                _rowsList.Add(list[i]);
                int temp1 = 0;
                Math.DivRem(i + 1, 4, out temp1);
                if (temp1 == 0 || i == list.Count - 1)
                {
                    int temp2 = 0;
                    int p = Math.DivRem(i, 4, out temp2);
                    _commonGoodsRows[p].SetItemsData(_channelInfo, _rowsList);
                    _rowsList.Clear();
                }
            }
        }

        private IEnumerator _loadCommonRow(int rowCount, string pefName, List<DiamondsExchangeGoods> list)
        {
            long t11 = DateTime.Now.Ticks;
            // The view's width is passed to RefreshSpacing only on newly created rows; rows taken
            // from the pool are not re-spaced.
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            while (_commonGoodsRows.Count < rowCount)
            {
                yield return Yielders.EndOfFrame;
                RechargeCommonRow child = this.LoadChildWindowSync<RechargeCommonRow>(pefName);
                child.Init();
                child.RefreshSpacing(rect.rect.size.x);
                _commonGoodsRows.Add(child);
            }

            long t12 = DateTime.Now.Ticks;
            Debug.LogFormat("load _loadCommonRow: finish time:{0} ms", (t12 - t11) / 10000);
            for (int i = 0; i < _commonGoodsRows.Count; i++)
            {
                if (i <= rowCount - 1)
                {
                    _commonGoodsRows[i].Show();
                }
                else
                {
                    _commonGoodsRows[i].Hide();
                }
            }

            _rowsExchangeList.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                _rowsExchangeList.Add(list[i]);
                int temp1 = 0;
                Math.DivRem(i + 1, 4, out temp1);
                if (temp1 == 0 || i == list.Count - 1)
                {
                    int temp2 = 0;
                    int p = Math.DivRem(i, 4, out temp2);
                    // Exchange rows are filled without a channel, unlike the goods rows.
                    _commonGoodsRows[p].SetItemsData(_rowsExchangeList);
                    _rowsExchangeList.Clear();
                }
            }
        }
        #endregion

        #region Hide
        /// <summary>
        /// Hides every pooled row but keeps it for reuse.
        /// </summary>
        public void HideCommonGoods()
        {
            for (int i = 0; i < _commonGoodsRows.Count; i++)
            {
                _commonGoodsRows[i].Hide();
            }
        }
        public void HideCardGoods()
        {
            for (int i = 0; i < _cardGoodsItems.Count; i++)
            {
                _cardGoodsItems[i].Hide();
            }
        }
        #endregion

        /// <summary>
        /// Forwards to every pooled row, hidden ones included.
        /// </summary>
        public void RefreshPriceColor()
        {
            for (int i = 0; i < _commonGoodsRows.Count; i++)
            {
                _commonGoodsRows[i].RefreshPriceColor();
            }
        }
    }
}
