/*
 * One row of up to four goods cards, found as the children Commodity_1 to Commodity_4 and set up
 * in Init. Both SetItemsData overloads fill the cards in list order and hide the unused ones.
 * RefreshPriceColor forwards to every card, and RefreshSpacing spreads the four cards across a
 * given width.
 */
using System;
using System.Collections.Generic;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class RechargeCommonRow : UIView
    {
        private const int GoodsCount = 4;

        private List<RechargeGoodsItem> _goodsItem = new List<RechargeGoodsItem>();

        internal void Init()
        {
            // Child names start at 1, so i = 0 finds Commodity_1.
            for(int i = 0; i < GoodsCount; i++)
            {
                string path = StringBuilderHelper.GetPathString("Commodity_", (i + 1).ToString());

                RechargeGoodsItem item = this.GetChildGameObject(path).AddComponent<RechargeGoodsItem>();
                item.Init();
                this._goodsItem.Add(item);
            }
        }

        /// <summary>
        /// Card i shows list[i] when the list has that entry and is hidden otherwise; entries past
        /// the fourth are not shown. The list must not be null. For example, a list of 2 shows
        /// cards 1 and 2 and hides cards 3 and 4.
        /// </summary>
        public void SetItemsData(ApiModel.Channel channelInfo, List<ApiModel.Goods> list)
        {
            for (int i = 0; i < _goodsItem.Count; i++)
            {
                if (null != _goodsItem[i])
                {
                    if (i < list.Count)
                    {
                        _goodsItem[i].gameObject.SetActive(true);
                        _goodsItem[i].SetItemData(channelInfo, list[i]);
                    }

                    else
                    {
                        _goodsItem[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// The same slot filling, for diamond exchange goods.
        /// </summary>
        public void SetItemsData(List<ApiModel.DiamondsExchangeGoods> list)
        {
            for (int i = 0; i < _goodsItem.Count; i++)
            {
                if (null != _goodsItem[i])
                {
                    if (i < list.Count)
                    {
                        _goodsItem[i].gameObject.SetActive(true);
                        _goodsItem[i].SetItemData(list[i]);
                    }

                    else
                    {
                        _goodsItem[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        public void RefreshPriceColor()
        {
            for (int i = 0; i < _goodsItem.Count; i++)
            {
                _goodsItem[i].RefreshPriceColor();
            }
        }

        /// <summary>
        /// The spacing is the width left after both paddings and four card widths, split over the
        /// three gaps, and it never goes below 0. Example: width 1000, padding 20 on each side and
        /// card width 200 give (1000 - 20 - 20 - 800) / 3 = 53.3. The card width is read from
        /// Commodity_1 and used for all four cards.
        /// </summary>
        public void RefreshSpacing(float width)
        {
            HorizontalLayoutGroup hLayoutGrp = this.gameObject.GetComponent<HorizontalLayoutGroup>();
            float singleWidth = GetChildGameObject("Commodity_1").GetComponent<RectTransform>().rect.size.x;

            float space = (width - hLayoutGrp.padding.right - hLayoutGrp.padding.left - (singleWidth * 4)) / 3;

            if (space > 0)
            {
                hLayoutGrp.spacing = space;
            }
            else
            {
                hLayoutGrp.spacing = 0;
            }
        }
    }
}
