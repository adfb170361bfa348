/*
 * Shows a list of shop tiles and reuses them as a pool. Both setters first hide every pooled tile,
 * then load and initialize new tiles only until the pool is as long as the list, then fill and
 * show the first list.Count tiles. For example, with 5 pooled tiles and 3 goods, tiles 0–2 are
 * filled and tiles 3 and 4 stay hidden. The pool never shrinks.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;

namespace VELLAVO.Views {
    public class RoomShopGoodsListView : UIView {
        /// <summary>
        /// The same tiles serve both the diamond-exchange list and the coin-goods list.
        /// </summary>
        private List<RoomShopItem> _shopItemList = new List<RoomShopItem>();

        internal void Init() {
        }

        public void SetExchangeGoods(List<DiamondsExchangeGoods> list) {
            for (int i = 0; i < _shopItemList.Count; i++) {
                _shopItemList[i].Hide();
            }
            // A null list leaves every tile hidden.
            if (list == null) {
                return;
            }

            // New tiles are loaded synchronously, so they are ready to fill as soon as the loop
            // ends.
            while (_shopItemList.Count < list.Count) {
                RoomShopItem pItem = this.LoadChildWindowSync<RoomShopItem>("RoomShopItem");
                pItem.Init();
                _shopItemList.Add(pItem);
            }
            for (int i = 0; i < list.Count; i++) {
                _shopItemList[i].SetItemData(list[i]);
                _shopItemList[i].Show();
            }
        }

        public void SetGoods(Channel channel, List<Goods> list) {
            for (int i = 0; i < _shopItemList.Count; i++) {
                _shopItemList[i].Hide();
            }
            if (list == null) {
                return;
            }

            while (_shopItemList.Count < list.Count) {
                RoomShopItem pItem = this.LoadChildWindowSync<RoomShopItem>("RoomShopItem");
                pItem.Init();
                _shopItemList.Add(pItem);
            }
            for (int i = 0; i < list.Count; i++) {
                _shopItemList[i].SetItemData(channel, list[i]);
                _shopItemList[i].Show();
            }
        }

        public void RefreshGoodsTextColor() {
            // Hidden tiles are refreshed too; RoomShopItem.RefreshPriceColor changes only tiles in
            // exchange mode.
            for (int i = 0; i < _shopItemList.Count; i++) {
                _shopItemList[i].RefreshPriceColor();
            }
        }

        public void ClearAllItem() {
            for (int i = 0; i < _shopItemList.Count; i++) {
                _shopItemList[i].Hide();
            }
        }

    }
}
