/*
 * Holds one row of four exchange cards. Init must run first: it adds a SignInExchangeItem to each
 * child named Item_Chip_ plus a 1-based index, initializes it and hides it. SetDatas then fills
 * and shows one card per entry, up to four, and hides the rest.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class SignInExchangeClip : UIView
    {
        private List<SignInExchangeItem> _exchangesItemList = new List<SignInExchangeItem>();
        private const int _exchangesCount = 4;

        internal void Init()
        {
            for (int i = 0; i < _exchangesCount; i++)
            {
                string strItemGameObjectName = StringBuilderHelper.GetPathString("Item_Chip_", (i + 1).ToString());

                var uiExchange = GetChildGameObject(strItemGameObjectName).AddComponent<SignInExchangeItem>();
                uiExchange.Init();
                if (uiExchange.gameObject.activeSelf)
                {
                    uiExchange.gameObject.SetActive(false);
                }

                _exchangesItemList.Add(uiExchange);
            }
        }

        /// <summary>
        /// For example, three entries fill and show cards 0 to 2 and hide card 3, while entries
        /// past the fourth are ignored. The list is only read during this call, so the caller may
        /// clear or reuse it afterwards.
        /// </summary>
        public void SetDatas(List<SignInExchangeCell> list)
        {
            for (int index = 0; index < list.Count; ++index)
            {
                //防止计数超标
                if (index < 4)
                {
                    _exchangesItemList[index].SetDetailInfo(list[index]);
                    if (!_exchangesItemList[index].gameObject.activeSelf)
                    {
                        _exchangesItemList[index].gameObject.SetActive(true);
                    }
                }
            }
            for (int index = list.Count; index < _exchangesItemList.Count; ++index)
            {
                if (_exchangesItemList[index].gameObject.activeSelf)
                {
                    _exchangesItemList[index].gameObject.SetActive(false);
                }
            }
        }

        public void ShowAllExchangeBtnEnble(bool isShow)
        {
            for (int index = 0; index < _exchangesItemList.Count; ++index)
            {
                _exchangesItemList[index].SetExchangeBtnEnble(isShow);
            }
        }
    }
}
