/*
 * Runs a group of tab items given as GameObjects. Awake puts the virtual onItemOn* handlers into
 * the callback properties and calls InitItems. InitItems attaches a BaseTabEventHandler to each
 * item, routes its pointer events to those callbacks with the item's index, and selects tab 0
 * without firing a callback. Highlighting is drawn only through HighlightItemHandler, and
 * ItemSelectedCallback fires when the selection changes. Enter and down flag an item in
 * _ItemSelectState, exit clears every flag, and a release commits a new selection only for a
 * different tab that is still flagged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
    /// <summary>
    /// 基础TAB组件
    /// </summary>
    public class BaseTabControl : MonoBehaviour,IBaseTabControl
    {
        // 当前选中的索引
        protected int _lastSelectedIdx = 0;

        // 选项组
        public List<GameObject> _Items = null;

        // 回调 TAB选中事件
        TabCallback _SelectedCallback;
        // 回调 设置选中的选项的Hightlight GameObject
        HighlightHandler _HighlightItemHandler;

        /// <summary>
        /// Hover and press callbacks. Awake fills them with the onItemOn* handlers below, and
        /// callers can replace them through the properties.
        /// </summary>
        TabCallback _onItemOnDown;
        TabCallback _onItemOnExit;
        TabCallback _onItemOnEnter;
        TabUpCallback _onItemOnUp;
        public List<GameObject> GroupItems
        {
            get
            {
                return this._Items;
            }
        }
        public TabCallback ItemSelectedCallback
        {
            get
            {
                return this._SelectedCallback;
            }
            set
            {
                this._SelectedCallback = value;
            }
        }
        public HighlightHandler HighlightItemHandler
        {
            get
            {
                return this._HighlightItemHandler;
            }
            set
            {
                this._HighlightItemHandler = value;
            }
        }

        public TabCallback ItemOnDownCallback
        {
            get
            {
                return _onItemOnDown;
            }

            set
            {
                _onItemOnDown = value;
            }
        }

        public TabCallback ItemOnExitCallback
        {
            get
            {
                return _onItemOnExit;
            }

            set
            {
                _onItemOnExit = value;
            }
        }

        public TabCallback ItemOnEnterCallback
        {
            get
            {
                return _onItemOnEnter;
            }

            set
            {
                _onItemOnEnter = value;
            }
        }

        public TabUpCallback ItemOnUpCallback
        {
            get
            {
                return _onItemOnUp;
            }

            set
            {
                _onItemOnUp = value;
            }
        }

        /// <summary>
        /// Awake is private, so subclasses change behaviour by overriding InitItems or the
        /// onItemOn* handlers.
        /// </summary>
        private void Awake()
        {
            ItemOnExitCallback = onItemOnExit;
            ItemOnEnterCallback = onItemOnEnter;

            ItemOnDownCallback = onItemOnDown;
            ItemOnUpCallback = onItemOnUp;

            InitItems();
        }

        /// <summary>
        /// A null or empty _Items leaves the control untouched. Null entries get neither an event
        /// handler nor a state flag.
        /// </summary>
        public virtual void InitItems()
        {
            if (this._Items == null || this._Items.Count <= 0)
            {
                return;
            }

            int itemCount = this._Items.Count;
            for (int i = 0; i < itemCount; ++i)
            {
                var item = this._Items[i];
                if (item != null)
                {
                    // One flag is appended for each non-null item; none are cleared here.
                    this._ItemSelectState.Add(false);

                    var itemEventHandler = item.GetComponent<BaseTabEventHandler>();
                    if (null == itemEventHandler)
                    {
                        itemEventHandler = item.AddComponent<BaseTabEventHandler>();
                    }
                    if (null != itemEventHandler)
                    {
                        // Each closure looks up the index through GetIndex when the event fires.
                        // It therefore follows the item's current position in _Items, and passes
                        // -1 once the item has left the list.
                        itemEventHandler._OnDown = delegate (PointerEventData evt)
                        {
                            if (ItemOnDownCallback != null)
                            {
                                int index = GetIndex(itemEventHandler.gameObject);
                                ItemOnDownCallback(index);
                            }
                        };

                        itemEventHandler._OnUp = delegate (PointerEventData evt)
                        {
                            if (ItemOnUpCallback != null)
                            {
                                int index = GetIndex(itemEventHandler.gameObject);
                                // A release that happens during a drag is deferred: _mouseMove
                                // waits until the first touch stops being stationary or moving,
                                // then delivers the up callback with the index captured here.
                                if (evt.dragging)
                                {
                                    StartCoroutine(_mouseMove(index));
                                    return;
                                }
                                ItemOnUpCallback(index);
                            }
                        };

                        itemEventHandler._OnExit = delegate ()
                        {
                            if (ItemOnExitCallback != null)
                            {
                                ItemOnExitCallback(GetIndex(itemEventHandler.gameObject));
                            }
                        };

                        itemEventHandler._OnEnter = delegate ()
                        {
                            if (ItemOnEnterCallback != null)
                            {
                                ItemOnEnterCallback(GetIndex(itemEventHandler.gameObject));
                            }
                        };
                    }
                }
            }

            // Tab 0 starts highlighted without firing ItemSelectedCallback, and _lastSelectedIdx
            // becomes 0.
            SetSelectedTab(0, false);
        }
        /// <summary>
        /// 移动判断鼠标抬起
        /// </summary>
        protected IEnumerator _mouseMove(int curSelectIdx)
        {
            // Checks once per frame at end of frame. With no touches, as with a mouse, the loop is
            // skipped and the callback runs immediately.
            while (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved))
            {
                yield return new WaitForEndOfFrame();
            }
            ItemOnUpCallback(curSelectIdx);
        }

        protected int GetIndex(GameObject go)
        {
            // Returns -1 for a null object, a null list, or an object that is not in the list.
            if (go == null || this._Items == null)
            {
                return -1;
            }

            if (_Items.Contains(go))
            {
                return _Items.IndexOf(go);
            }
            return -1;
        }

        public virtual void SetItems(List<GameObject> items)
        {
            if(items == null)
            {
                return;
            }

            // The list is used as given rather than copied, and InitItems runs again on it.
            this._Items = items;

            InitItems();
        }

        // 设置默认的选中TAB页
        public virtual void SetSelectedTab(int curIndex, bool bWithCallback = true)
        {
            // A null list, or an index outside 0 to Count-1, is ignored with no change. Otherwise
            // all items are unhighlighted, the chosen one is highlighted and the callback fires if
            // requested. _lastSelectedIdx is updated only after that, so inside the callback
            // GetLastSelectedIndex still returns the previous tab.
            if (this._Items == null)
            {
                return;
            }

            if(curIndex < 0 || curIndex >= this._Items.Count)
            {
                return;
            }
            
            // 设置所有选项的状态为false
            for (int i = 0; i < this._Items.Count; ++i)
            {
                this.SetItemHighlighted(this._Items[i], i, false);
            }

            // 设置当前选择的索引为高亮
            if (null != this._Items[curIndex])
            {
                this.SetItemHighlighted(this._Items[curIndex], curIndex, true);
            }

            // 执行回调
            if (bWithCallback && this.ItemSelectedCallback != null)
            {
                this.ItemSelectedCallback(curIndex);
            }

            this._lastSelectedIdx = curIndex;
        }

        public int GetLastSelectedIndex()
        {
            return _lastSelectedIdx;
        }

        public void SetLastSelectedIndex(int pIndex)
        {
            // Changes only the stored index; no highlight is drawn and no callback fires.
            _lastSelectedIdx = pIndex;
        }

        // 设置为Hightingh的显示
        protected virtual void SetItemHighlighted(GameObject obj, int index, bool value)
        {
            // Drawing is left entirely to HighlightItemHandler; with no handler set, highlighting
            // has no visible effect.
            if (this.HighlightItemHandler != null)
            {
                this.HighlightItemHandler(obj, index, value);
            }
        }

        /// <summary>
        /// Flags the item currently being pressed or hovered; onItemOnUp commits a selection only
        /// for an item that is still flagged.
        /// </summary>
        protected List<bool> _ItemSelectState = new List<bool>();

        protected virtual void onItemOnEnter(int index)
        {
            // Entering an item flags that item alone.
            for (int i = 0; i < this._ItemSelectState.Count; i++)
            {
                _ItemSelectState[i] = index == i;
            }
        }

        protected virtual void onItemOnExit(int index)
        {
            // Leaving any item clears every flag, so a release after the pointer has left does not
            // change the selection.
            for (int i = 0; i < this._ItemSelectState.Count; i++)
            {
                _ItemSelectState[i] = false;
            }
        }

        protected virtual void onItemOnDown(int index)
        {
            if (this._Items == null)
            {
                return;
            }

            // During a press, the current tab stays highlighted and the pressed tab is highlighted
            // as well, unless they are the same tab.
            for (int i = 0; i < this._ItemSelectState.Count; i++)
            {
                _ItemSelectState[i] = index == i;
            }

            // 清除上一次选中的状态
            if (this._lastSelectedIdx >= 0 && this._lastSelectedIdx < this._Items.Count
                && this._Items[this._lastSelectedIdx])
            {
                this.SetItemHighlighted(this._Items[this._lastSelectedIdx], this._lastSelectedIdx, true);
            }

            // 设置高亮状态
            if (index >= 0 && index < this._Items.Count && this._Items[index] && index != this._lastSelectedIdx)
            {
                this.SetItemHighlighted(this._Items[index], index, true);
            }
        }

        protected virtual bool onItemOnUp(int index)
        {
            if (index >= 0 && index < this._Items.Count && this._Items[index])
            {
                this.SetItemHighlighted(this._Items[index], index, false);
            }

            // Example: tab 0 is selected, then tab 2 is pressed and released without leaving it.
            // Its flag is true and 2 differs from 0, so only tab 2 is highlighted,
            // SetSelectedTab(2) fires ItemSelectedCallback, and true is returned. If the pointer
            // had left tab 2 first, exit would have cleared the flags, the highlight would return
            // to tab 0, and false would be returned.
            bool selectedChanged = (index != this._lastSelectedIdx) && index >= 0 && index < this._ItemSelectState.Count && (this._ItemSelectState[index] == true);
            if (selectedChanged)
            {
                // 设置当前索引的状态
                for (int i = 0; i < this._Items.Count; i++)
                {
                    this.SetItemHighlighted(this._Items[i], i, index == i);
                }

                this.SetSelectedTab(index);
            }
            else
            {
                for (int i = 0; i < this._Items.Count; i++)
                {
                    this.SetItemHighlighted(this._Items[i], i, (this._lastSelectedIdx == i));
                }
            }

            return selectedChanged;
        }
    }
}
