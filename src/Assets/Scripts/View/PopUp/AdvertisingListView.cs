/*
 * Shows a paged, horizontally scrolling strip of advertisement items that moves to the next page
 * by itself every two seconds. Init, called from Awake, adds a PageView to the scroll view and
 * hooks its drag and page-change events so dragging pauses the auto-advance and each page change
 * restarts the two-second timer. SetAdvertiseItems reuses a pool of item views, sizes the page
 * view and starts the looping coroutine. Clicking an item plays a sound and dispatches
 * "JumpShopAreaEvent" with that item's AdvertiseInfo.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using VELLAVO.Manager;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using VELLAVO.Config;

namespace VELLAVO.Views {
	
	public class AdvertisingListView : UIView
	{
		public delegate void PageChangeCallbackDelegate(int index);
		protected override void Awake()
		{
			base.Awake ();
			Init ();
		}

		internal void Init()
		{
            // The PageView is added at runtime, so _pageView and _scrollViewContent exist only
            // after Init has run. SetAdvertiseItems depends on both.
            _pageView = GetChildGameObject("Scroll_View").AddComponent<PageView>();
            // While the user drags, the loop coroutine keeps running but skips PageTo, so it does
            // not fight the user's scroll.
            _pageView.OnBeginDragEvent = () => {
                _canAutoMove = false;
            };

            _pageView.OnEndDragEvent = () => {
                _canAutoMove = true;
            };

            // A finished page change turns auto-move back on and restarts the loop, so the next
            // automatic move comes two seconds after the new page settles.
            _pageView.OnPageChanged = (int index) => {
                _canAutoMove = true;

                if (_pageChangeCallback != null) {
                    _pageChangeCallback(index);
                }
                
                SetLoopShowAdvertise();
            };

            _scrollViewContent = GetChildGameObject("Scroll_View/Viewport/Content");
		}

		#region public API

        public void SetChangePageCallback(PageChangeCallbackDelegate callback) {
            _pageChangeCallback = callback;
        }

        public void SetAdvertiseItems(List<AdvertiseInfo> list)
        {
            // Every pooled item is hidden first. Items beyond list.Count stay hidden and stay in
            // the pool for later calls, because the pool never shrinks.
            for (int i = 0; i < _advertiseItems.Count; i++) {
				_advertiseItems [i].Hide ();
			}

			// Only grows the pool. With 2 pooled items and a list of 5, three new items are loaded
			// and parented under Content.
			while(_advertiseItems.Count < list.Count)
			{
				AdvertiseItem advertiseItem = this.LoadChildWindowSync<AdvertiseItem>("Item_Button_Texture");
				advertiseItem.transform.SetParent (_scrollViewContent.transform);
				_advertiseItems.Add (advertiseItem);
			}

            // The page width is read from each shown item in turn, so the last shown item's width
            // is the one used. With an empty list it stays 0.
            float singlePageWidth = 0;
			for (int i = 0; i < list.Count; i++)
			{
                singlePageWidth = _advertiseItems[i].GetComponent<RectTransform>().rect.width;
				_advertiseItems [i].Show ();
                _advertiseItems[i].setItemData(list[i], i + 1);
			}

            // The width is multiplied by the whole pool count, hidden items included. For example,
            // a pool of 5 with 600-wide items gives 3000 even when only 3 items are shown.
            _pageView.SetEnable(_advertiseItems.Count * singlePageWidth, 0);
            SetLoopShowAdvertise();
        }

        #endregion
        #region private functions

		private void SetLoopShowAdvertise()
        {
            // Uses the pool size, not the number of shown items, to decide whether to loop at all.
            if (_advertiseItems.Count <= 1) {
                return;
            }

            // Stops the previous loop so that only one auto-advance coroutine ever runs.
            if (null != _jumpPageCoroutine) {
                StopCoroutine(_jumpPageCoroutine);
            }

            _jumpPageCoroutine = StartCoroutine(UpdateScrollRectPos());
        }

        private IEnumerator UpdateScrollRectPos()
		{
            while (_advertiseItems.Count > 1) {
                yield return Yielders.GetWaitForSeconds(2f);
                if (_canAutoMove) {
                    int index = _pageView.currentPageIndex;

                    // Wraps from the last pooled page back to the first. With 3 items, index 2
                    // goes to 0; otherwise the index simply goes up by one.
                    if (index >= _advertiseItems.Count - 1) {
                        index = 0;
                        _pageView.PageTo(index);
                    } else {
                        index += 1;
                        _pageView.PageTo(index);
                    }
                }
            }
        }

        #endregion

        #region inner class

        [System.Serializable]
		public class AdvertiseItem : UIView
		{
			protected override void Awake()
			{
				base.Awake ();
				Init ();
			}

			internal void Init()
			{
                _image_Texture = GetChildUIImage("Image_Texture");
                _button = gameObject.GetComponent<Button>();

                // The click dispatches only after setItemData has supplied data. The sound plays
                // even when there is none.
                _button.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
                    if (_advertiseInfo != null) {
                        this.dispatcher.Dispatch("JumpShopAreaEvent", _advertiseInfo);
                    }
                });
            }

            public void setItemData(AdvertiseInfo info, int NUM) {
                _advertiseInfo = info;
                
                // An empty logo URL leaves the previous texture in place. Since items are reused,
                // an old image can stay visible on an item.
                if (!string.IsNullOrEmpty(info._advertiseLogoUrl))
				{
					LocalImageLoader.GetInstance().LoadImageTexture(_image_Texture, info._advertiseLogoUrl, EM_LocalLoaderType.ItemImg);
				}
            }

            Image _image_Texture;
            Button _button;
            AdvertiseInfo _advertiseInfo;
		}
        #endregion

        /// <summary>
        /// Handle to the running loop coroutine, kept so SetLoopShowAdvertise can stop it before
        /// starting another.
        /// </summary>
        public Coroutine _jumpPageCoroutine;

		GameObject _scrollViewContent;
        List<AdvertiseItem> _advertiseItems = new List<AdvertiseItem>();

        PageView _pageView;

        bool _canAutoMove = true;
        PageChangeCallbackDelegate _pageChangeCallback;
    }
}
