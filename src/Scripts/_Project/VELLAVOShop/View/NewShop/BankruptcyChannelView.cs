/*
 * Lays out payment channels in a grid. Fewer than five channels go in a single column; five or
 * more go in three columns, with null entries padding the last row. Channels whose SIM index is
 * first or second are moved to position three and tagged with that SIM. Each cell then gets its
 * data, selected state, highlight-line sprite and rotation, and border lines from its position.
 * Cells are pooled and the current selection survives later SetChannels calls; clicking a cell
 * that holds a channel selects it through SetSelectItem and dispatches the same channel events as
 * the list view. Init must run before SetChannels, which uses the grid Init finds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class BankruptcyChannelView : UIView
    {
        private GridLayoutGroup _grid;
        private BankruptcyChannelItem _curSelect;

        private List<BankruptcyChannelItem> _channelItems = new List<BankruptcyChannelItem>();

        private List<GameObject> _banItems = new List<GameObject>();

        /// <summary>
        /// Rotations for the highlight-line sprite: 180 about Z turns it half around in the plane,
        /// 180 about Y mirrors it left to right, 180 about X mirrors it top to bottom, and the last
        /// applies both mirrors.
        /// </summary>
        private Quaternion _down;
        private Quaternion _rightUp;
        private Quaternion _leftDown;
        private Quaternion _rightDown;

        /// <summary>
        /// Records whether the last SetChannels used one column; the boundary-line pass reads it.
        /// </summary>
        private bool _isSingleCol = true;

        internal void Init()
        {
            _grid = transform.Find("Content").GetComponent<GridLayoutGroup>();

            _down = Quaternion.Euler(0, 0, 180);
            _rightUp = Quaternion.Euler(0, 180, 0);
            _leftDown = Quaternion.Euler(180, 0, 0);
            _rightDown = Quaternion.Euler(180, 180, 0);
        }

        public void SetChannels(List<ApiModel.Channel> list)
        {
            // A null or empty list changes nothing and keeps the previous cells.
            if (list == null || list.Count == 0)
            {
                return;
            }

            int rowCount = 0;

            if (list.Count < 5)
            {
                _grid.constraintCount = 1;
                _isSingleCol = true;
                rowCount = list.Count;
            }
            else
            {
                _grid.constraintCount = 3;
                _isSingleCol = false;
                // Example: 7 channels give rowCount = ceil(7/3) = 3 and banCount = 9 - 7 = 2, so
                // two nulls are appended to the caller's list, which is changed in place.
                rowCount = Mathf.CeilToInt(list.Count / 3f);
                int banCount = rowCount * 3 - list.Count;

                for (int i = 0; i < banCount; i++)
                {
                    list.Add(null);
                }
            }

            // The pool grows to the padded count, and new cells are parented to the grid so the
            // layout places them.
            while (_channelItems.Count < list.Count)
            {
                BankruptcyChannelItem channelItem = this.LoadChildWindowSync<BankruptcyChannelItem>("BankrupChannelItem");
                channelItem.Init(this);
                channelItem.transform.SetParent(_grid.transform);
                _channelItems.Add(channelItem);
                
            }

            // Sorting runs after padding and before the cells are filled, so the cells at those
            // positions show the moved SIM channels.
            SortChannelList(list);

            // The first pooled cell is selected only when nothing was selected before; a kept
            // selection refers to a cell, not a channel, so after a re-sort that cell may hold a
            // different channel.
            if (_curSelect == null)
            {
                _curSelect = _channelItems[0];
            }

            for (int i = 0; i < _channelItems.Count; i++)
            {
                BankruptcyChannelItem channelItem = _channelItems[i];

                // Cells beyond the padded list are hidden, while padding cells stay active but
                // skip SetData, SetSelect and SetSelectLineStyle.
                if (i > list.Count - 1)
                {
                    channelItem.gameObject.SetActive(false);
                    continue;
                }

                channelItem.gameObject.SetActive(true);

                ApiModel.Channel channelInfo = list[i];
                if (channelInfo != null)
                {
                    channelItem.SetData(channelInfo);
                    bool isSelected = channelItem == _curSelect;
                    channelItem.SetSelect(isSelected);

                    SetSelectLineStyle(list, _isSingleCol, i);
                }

                bool isRight = false;
                bool isBottom = false;

                // In one column every cell is on the right edge and only the last row is at the
                // bottom. In three columns, column index 2 is the right edge and the last three
                // slots form the bottom row; with rowCount 3, indices 6 to 8 give rowCount * 3 - i
                // of 3, 2 and 1.
                if (_isSingleCol)
                {
                    isRight = true;
                    isBottom = (i + 1) == rowCount;
                }
                else
                {
                    isRight = i % 3 == 2;
                    isBottom = (rowCount * 3 - i) <= 3;
                }

                channelItem.SetBoundaryLine(isRight, isBottom);
            }
        }

        private void AddBanItem()
        {
            for (int i = 0; i < _banItems.Count; i++)
            {
                _banItems[i].SetActive(false);
            }

            int banCount = 3 - (_channelItems.Count % 3);

            while (_banItems.Count < banCount)
            {
                GameObject banItem = LoadChildGameObjSync("BankrupBanItem", false);
                banItem.transform.SetParent(_grid.transform);
                banItem.SetActive(true);
                _banItems.Add(banItem);
            }

            for (int i = 0; i < _banItems.Count; i++)
            {
                _banItems[i].SetActive(true);
            }
        }

        /// <summary>
        /// Walks a snapshot because the list is edited during the loop. Each channel with SIM First
        /// or Second is removed and reinserted at index min(3, count), which in three columns
        /// starts the second row, and a later SIM channel lands in front of an earlier one.
        /// Example: A,B,C,D,S1,S2 becomes A,B,C,S1,D,S2 and then A,B,C,S2,S1,D. Other channels keep
        /// their existing _simCard.
        /// </summary>
        private void SortChannelList(List<ApiModel.Channel> list)
        {
            ApiModel.Channel[] snapshot = list.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                ApiModel.Channel channel = snapshot[i];
                if (channel != null)
                {
                    SimCardEnum simIndex = BaseShopMediator.GetSimIndex(channel._channelName);
                    switch (simIndex)
                    {
                        case SimCardEnum.First:
                            list.Remove(channel);
                            list.Insert(Mathf.Min(3, list.Count), channel);
                            channel._simCard = simIndex;
                            break;
                        case SimCardEnum.Second:
                            list.Remove(channel);
                            list.Insert(Mathf.Min(3, list.Count), channel);
                            channel._simCard = simIndex;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Needs an earlier SetChannels call to have set _curSelect; the old cell is cleared before
        /// the new one is highlighted, so reselecting the same cell leaves it highlighted.
        /// </summary>
        public void SetSelectItem(BankruptcyChannelItem newSelectItem)
        {
            _curSelect.SetSelect(false);
            _curSelect = newSelectItem;
            newSelectItem.SetSelect(true);
        }

        /// <summary>
        /// Picks the highlight edge from the cell's position. In one column the first cell uses
        /// List_BG1_1, the last uses it turned around, and the rest use List_BG1_3; a single
        /// channel takes the first-cell branch. In three columns, indices 0 and 2, the last slot
        /// and the first slot of the last row use List_BG1_2, mirrored as needed, and inner cells
        /// use List_BG1_3. The last slot is list.Count - 1, which counts padding, so when padding
        /// fills it no cell gets the bottom-right corner.
        /// </summary>
        private void SetSelectLineStyle(List<ApiModel.Channel> list, bool isSingleColumn, int index)
        {
            string lineStr = "List_BG1_3";
            Quaternion rotation = Quaternion.identity;

            if (isSingleColumn)
            {
                if (index == 0)
                {
                    lineStr = "List_BG1_1";
                }
                else if (index == list.Count - 1)
                {
                    lineStr = "List_BG1_1";
                    rotation = _down;
                }
            }
            else
            {
                if (index == 0)
                {
                    lineStr = "List_BG1_2";
                }
                else if (index == 2)
                {
                    lineStr = "List_BG1_2";
                    rotation = _rightUp;
                }
                else if (index == list.Count - 1)
                {
                    lineStr = "List_BG1_2";
                    rotation = _rightDown;
                }
                else if (index % 3 == 0 && (list.Count - 1 - index) < 3)
                {
                    lineStr = "List_BG1_2";
                    rotation = _leftDown;
                }
            }

            _channelItems[index].SetSelectLine(lineStr, rotation);
        }


        /// <summary>
        /// One grid cell with normal and highlight states, border lines and an optional SIM badge.
        /// </summary>
        public class BankruptcyChannelItem : UIView
        {
            private ApiModel.Channel _channel;

            private GameObject _normal;
            private GameObject _select;

            private Image _normalLogo;
            private Image _selectLogo;
            private Image _selectLineImg;

            private GameObject _horLine;
            private GameObject _verLine;

            private Image _normalSim;
            private Image _selectSim;

            /// <summary>
            /// Vertical border positions: raised by 2 on the bottom row and lowered by 2 elsewhere,
            /// as SetBoundaryLine picks.
            /// </summary>
            private Vector3 _up = new Vector3(95, 2f, 0);
            private Vector3 _down = new Vector3(95, -2f, 0);

            private BankruptcyChannelView _view;

            internal void Init(BankruptcyChannelView view)
            {
                _view = view;

                _normal = GetChildGameObject("PaymentProvider_Normal");
                _select = GetChildGameObject("PaymentProvider_Highlight");

                _normalLogo = GetChildUIImage("PaymentProvider_Normal/PaymentProvider/PaymentProvider_Icon");
                _selectLogo = GetChildUIImage("PaymentProvider_Highlight/PaymentProvider/PaymentProvider_Icon");

                _selectLineImg = GetChildUIImage("PaymentProvider_Highlight/Image_Line");

                _horLine = GetChildGameObject("PaymentProvider_Normal/HorizontalLine");
                _verLine = GetChildGameObject("PaymentProvider_Normal/VerticalLine");

                _normalSim = GetChildUIImage("PaymentProvider_Normal/PaymentProvider/PaymentProvider_SIM");
                _selectSim = GetChildUIImage("PaymentProvider_Highlight/PaymentProvider/PaymentProvider_SIM");

                // Padding cells with no channel ignore clicks; otherwise the cell is marked
                // selected in the parent view before the goods are requested.
                this.GetComponent<Button>().onClick.AddListener(delegate
                {
                    if (_channel != null)
                    {
                        Manager.SoundManager.Instance().PlayActionSound(Manager.AudioClipType.Common_ClickBtn);
                        _view.SetSelectItem(this);
                        dispatcher.Dispatch(ViewEvent.LoadChannelGoods, _channel);
                        dispatcher.Dispatch(ViewEvent.HideBankruptChannelChoose);
                    }
                });
            }

            /// <summary>
            /// Needs a non-null channel. SetNativeSize runs before the SIM scaling, so repeated
            /// calls do not compound the shrink: a 200 by 100 logo becomes 160 by 80 each time.
            /// _simCard values other than None, First and Second leave the badges as they were.
            /// </summary>
            public void SetData(ApiModel.Channel channel)
            {
                _channel = channel;

                _selectLogo.sprite = BaseShopMediator.GetSelectedIcon(_channel._channelName);
                _selectLogo.SetNativeSize();
                _normalLogo.sprite = BaseShopMediator.GetNormalIcon(_channel._channelName);
                _normalLogo.SetNativeSize();

                switch (_channel._simCard)
                {
                    case SimCardEnum.None:
                        _normalSim.gameObject.SetActive(false);
                        _selectSim.gameObject.SetActive(false);
                        break;
                    case SimCardEnum.First:
                        _normalSim.gameObject.SetActive(true);
                        _selectSim.gameObject.SetActive(true);
                        _normalSim.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache("SIM1");
                        _selectSim.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache("SIM1");
                        _selectLogo.rectTransform.sizeDelta *= 0.8f;
                        _normalLogo.rectTransform.sizeDelta *= 0.8f;
                        break;
                    case SimCardEnum.Second:
                        _normalSim.gameObject.SetActive(true);
                        _selectSim.gameObject.SetActive(true);
                        _normalSim.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache("SIM2");
                        _selectSim.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache("SIM2");
                        _selectLogo.rectTransform.sizeDelta *= 0.8f;
                        _normalLogo.rectTransform.sizeDelta *= 0.8f;   
                        break;
                }
            }

            public void SetSelect(bool isSelect)
            {
                // Exactly one of the normal and highlight roots is active.
                _normal.SetActive(!isSelect);
                _select.SetActive(isSelect);
            }

            public void SetBoundaryLine(bool isRight, bool isBottom)
            {
                _verLine.SetActive(!isRight);
                _verLine.transform.localPosition = isBottom ? _up : _down;
                _horLine.SetActive(!isBottom);
            }

            public void SetSelectLine(string spriteName, Quaternion rot)
            {
                _selectLineImg.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(spriteName);
                _selectLineImg.transform.localRotation = rot;
            }
        }
    }
}
