/*
 * Runs a shop recharge screen with a left column of payment channels grouped by bar type, a right
 * panel showing either common goods or card goods, and an advert carousel with page tags. Init
 * caches child objects and wires the buttons, and it must run before the other methods because
 * they use those cached fields. RefreshLeftChannel builds pooled channel tabs from PaymentModel
 * and hands them to a tab control. The control's selection callback, OnTabTypeChange, leads to
 * ShowChannelGoods, which dispatches a load event chosen by the current payment type.
 * SetChannelGoods fills a goods list only when its payment type and channel still match the
 * current selection. Exchange mode swaps the channel list for one exchange tab and fills the
 * common list with exchange goods.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using DG.Tweening;

using VELLAVO;
using VELLAVO.Manager;
using strange.extensions.injector;
using strange.extensions.dispatcher.api;
using VELLAVO.Utils;
using VELLAVO.Common;

namespace VELLAVO.Views
{
    public class ShopRechargeView : UIView
    {
        /// <summary>
        /// Group views are pooled by index and reused across refreshes; RefreshLeftChannel hides
        /// all of them before rebuilding.
        /// </summary>
        private List<LeftTypeView> _barTypeViews = new List<LeftTypeView>();

        GameObject _leftTab = null;

        /// <summary>
        /// _arrTab and _arrTabItems always grow together in GetLeftItem, so index i in one matches
        /// index i in the other; the tab control gets the whole _arrTab, including items hidden
        /// after a refresh.
        /// </summary>
        List<GameObject> _arrTab = new List<GameObject>();
        List<LeftTabItemView> _arrTabItems = new List<LeftTabItemView>();
        /// <summary>
        /// Cursor over the pool: the index of the last tab item handed out in the current refresh,
        /// or -1 before any.
        /// </summary>
        int _arrTabItemsIndex = -1;

        /// <summary>
        /// Added once to the left content object and kept for later refreshes.
        /// </summary>
        BaseTabControl _leftTabCtl = null;

        Transform _exchangeParant;
        LeftTabItemView _exchangeItem;

        ScrollRect _channelsRect = null;

        AdvertisingListView _advertismentListView = null;
        GameObject _advertiseMent = null;

        GameObject _commonRechargeView = null;
        GameObject _cardRechargeView = null;

        ScrollRect _commonGoodsRect = null;
        RechargeGoodsListView _commonGoodsListView = null;

        ScrollRect _cardGoodsRect = null;
        RechargeGoodsListView _cardGoodsListView = null;

        Text _text_NoData_Recharge1 = null;
        Text _text_NoData_Recharge2 = null;

        private List<AdvertiseInfo> _advertList = new List<AdvertiseInfo>();
        Button _buyCardPayBtn;
        TFInputField _cardInputField;

        GameObject _pageTagModel;
        GameObject _pageTagParent;
        private List<GameObject> _pageTagList = new List<GameObject>();

        GameObject _ImageLine1;
        GameObject _ImageLine2;
        GameObject _rechargeScroll1;
        GameObject _rechargeScroll2;

        GameObject _feedBack; 
        Vector3 _rightViewPosition;
        /// <summary>
        /// Set true at the end of RefreshLeftChannel.
        /// </summary>
        public bool _isRequestChannelFlag = false;
        /// <summary>
        /// ShowChannelGoods picks the load event by this value, and SetChannelGoods ignores results
        /// for any other type.
        /// </summary>
        public PayMentTabType _curPayMentType = PayMentTabType.DiamondsType ;
        public bool _IsAlreadyFadeIn = false;
        /// <summary>
        /// Index into _arrTabItems of the selected channel; it survives refreshes and is reselected
        /// by EnableLeftGoodsTabBar.
        /// </summary>
        int _selectedIndex = 0; 
        /// <summary>
        /// Set by SetChannelGoods only when goods arrive while the view is active in the hierarchy.
        /// </summary>
        public bool _IsAlreadyInit = false;
       
        /// <summary>
        /// Looks up the fixed child hierarchy under Right_View and Left_Button and attaches the
        /// list components. Only the two no-data texts are null-checked, so the other paths are
        /// expected to exist.
        /// </summary>
        internal void Init()
        {
            _rightViewPosition = GetChildGameObject("Right_View").transform.position;
            _advertiseMent = GetChildGameObject("Right_View/Advertisement");
            _commonRechargeView = GetChildGameObject("Right_View/Recharge_1");
            _cardRechargeView = GetChildGameObject("Right_View/Recharge_2");
            _channelsRect = GetChildGameObject("Left_Button/Scroll_View").GetComponent<ScrollRect>();
             
            _advertismentListView = GetChildGameObject("Right_View/Advertisement").AddComponent<AdvertisingListView>();
            _commonGoodsRect = GetChildGameObject("Right_View/Recharge_1/Scroll_View").GetComponent<ScrollRect>();
            _commonGoodsListView = GetChildGameObject("Right_View/Recharge_1/Scroll_View/Viewport/Content").AddComponent<RechargeGoodsListView>();
            _cardGoodsListView = GetChildGameObject("Right_View/Recharge_2/Scroll_View/Viewport/Content").AddComponent<RechargeGoodsListView>();
            _cardGoodsRect = GetChildGameObject("Right_View/Recharge_2/Scroll_View").GetComponent<ScrollRect>();

            var text1 = GetChildGameObject("Right_View/Recharge_1/Text_NoData");
            if (text1 != null)
            {
                _text_NoData_Recharge1 = text1.GetComponent<Text>();
            }
            var text2 = GetChildGameObject("Right_View/Recharge_2/Text_NoData");
            if (text2 != null)
            {
                _text_NoData_Recharge2 = text2.GetComponent<Text>();
            }

            // The page tag in the prefab is a hidden template; SetAdvertPageTags clones it, so
            // only the clones are ever shown.
            _pageTagModel = GetChildGameObject("Right_View/Advertisement/Page/Item_Page_Tag");
            _pageTagModel.SetActive(false);
            _pageTagParent = GetChildGameObject("Right_View/Advertisement/Page");
            _ImageLine1 = GetChildGameObject("Right_View/Recharge_1/Image_Line");
            _ImageLine2 = GetChildGameObject("Right_View/Recharge_2/Image_Line");
            _rechargeScroll1 = GetChildGameObject("Right_View/Recharge_1/Scroll_View");
            _rechargeScroll2 = GetChildGameObject("Right_View/Recharge_2/Scroll_View");
            _exchangeParant = GetChildTransform("Left_Button/ExchangeParant");
            // InitClick must come last, because it uses _advertismentListView, which is assigned
            // above.
            InitClick();
        }

        /// <summary>
        /// Wires the feedback and help buttons to dispatch their popup events, wires the card
        /// recharge button, and links advert page changes to the page tag highlight.
        /// </summary>
        void InitClick()
        {
            _feedBack = GetChildGameObject("Feedback_Button/Panel_Button/Button_FeedBack");
            GetChildUIButton("Feedback_Button/Panel_Button/Button_FeedBack").onClick.AddListener(delegate ()
            {
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                dispatcher.Dispatch("ShowFeedbackView");
            });
            GetChildUIButton("Feedback_Button/Panel_Button/Button_Help").onClick.AddListener(delegate ()
            {
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                dispatcher.Dispatch("ShowShopHelpView");
            });

            _cardInputField = GetChildUITFInputField("Right_View/Recharge_2/Imput/ShopInputField");
            _buyCardPayBtn = GetChildUIButton("Right_View/Recharge_2/Button_Recharge");

            // Card purchase: the typed text is used as the card id and stamped on a goods entry of
            // the selected channel, then sent with that channel as BuyCardCoinGoods.
            _buyCardPayBtn.onClick.AddListener(delegate ()
            {
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                var cardText = _cardInputField.text;

                if (!string.IsNullOrEmpty(cardText))
                {
                    Channel selectChanel = null;
                    // The first tab item reporting IsSelect supplies the channel.
                    for (int i = 0; i < _arrTabItems.Count; i++)
                    {
                        if (_arrTabItems[i].IsSelect())
                        {
                            selectChanel = _arrTabItems[i]._channel;
                            break;
                        }
                    }
                
                    if (selectChanel == null)
                    {
                        Debug.Log("selectChanel == null");
                        return;
                    }
                    List<Goods> selGoods = null;
                    // The goods list is looked up by channel name in the dictionary for the
                    // current payment type; for any other type selGoods stays null and nothing is
                    // dispatched.
                    if(_curPayMentType == PayMentTabType.ChipType)
                    {
                        selGoods = PaymentModel.Instance._channelChipListDic[selectChanel._channelName];
                    }
                    else if(_curPayMentType == PayMentTabType.DiamondsType)
                    {
                        selGoods = PaymentModel.Instance._channelDiamondListDic[selectChanel._channelName];
                    }
                    if(selGoods != null)
                    {
                        // Only the first goods entry of the channel is used, and the card id
                        // travels on that entry.
                        var good = selGoods[0];
                        good._cashCardId = cardText;

                        dispatcher.Dispatch("BuyCardCoinGoods", new object[] { selectChanel, good });
                    }
                }
                else
                {
                    Debug.Log("please input correct cardId");
                    // Empty input shows a centred tip for 2 seconds, records PaymentCodeNull as
                    // the guide reason and sends the feedback button's world position with
                    // StoreFeedBack.
                    TipParamConfig _tipConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    _tipConfig.Content = LocalizationManager.Instance().GetLocalizationText("PayCardCode_Is_Null");
                    _tipConfig.ShowTime = 2.0f;
                    dispatcher.Dispatch("ShowCommonTip", _tipConfig);
                     
                    NoviceGuideData.GetInstance()._shopGuideReason = ShopGuideReason.PaymentCodeNull;
                    dispatcher.Dispatch("StoreFeedBack", _feedBack.transform.position);
                }
                
            });

            if (null != _advertismentListView)
            {
                // Each advert page change moves the highlight to the page tag with the same index.
                _advertismentListView.SetChangePageCallback((index) =>
                {
                    SetPageTagHight(index);
                });
            }
        }

        /// <summary>
        /// The tab control is created once, but its callback, items and selection are set again on
        /// every call. SetSelectedTab with true fires OnTabTypeChange for _selectedIndex, which
        /// loads goods for the previously selected channel after a refresh.
        /// </summary>
        void EnableLeftGoodsTabBar()
        {
            _leftTab = GetChildGameObject("Left_Button/Scroll_View/Viewport/Content");

            if (null == _leftTab)
            {
                Debug.LogError("BackpackView|initTab|_tab = null");
                return;
            }
            if (null == _leftTabCtl)
            {
                _leftTabCtl = _leftTab.AddComponent<AudioTabControl>();
            }
            _leftTabCtl.ItemSelectedCallback = OnTabTypeChange;
            _leftTabCtl.SetItems(_arrTab);
            _leftTabCtl.SetSelectedTab(_selectedIndex, true);
        }

        /// <summary>
        /// Same setup as EnableLeftGoodsTabBar, but without setting the selection callback or
        /// selecting a tab.
        /// </summary>
        void EnableLeftExchangeTabBar()
        {
            _leftTab = GetChildGameObject("Left_Button/Scroll_View/Viewport/Content");

            if (null == _leftTab)
            {
                Debug.LogError("BackpackView|initTab|_tab = null");
                return;
            }
            if (null == _leftTabCtl)
            {
                _leftTabCtl = _leftTab.AddComponent<AudioTabControl>();
            }
           _leftTabCtl.SetItems(_arrTab);
        }

        /// <summary>
        /// Marks only the item at selectIndex as selected and stores the index. Goods are loaded
        /// only when the index falls inside the item list, and any data loading indicator is hidden
        /// first.
        /// </summary>
        void OnTabTypeChange(int selectIndex)
        {
            Debug.Log(StringBuilderHelper.GetPathString(new string[] { "OnTabTypeChange:", selectIndex.ToString() }));
            for (int i = 0; i < _arrTabItems.Count; i++)
            {
                _arrTabItems[i].SetSelect(selectIndex == i);
                
            }
            _selectedIndex = selectIndex;

            if (selectIndex < _arrTabItems.Count)
            {
                dispatcher.Dispatch("HideDataLoading");
                ShowChannelGoods();
            }
        }

        /// <summary>
        /// Routes through the tab control, so with bWithCallback true OnTabTypeChange runs as if
        /// the user had clicked.
        /// </summary>
        public void SetSelectTab(int index, bool bWithCallback = true)
        {
            if (_leftTabCtl == null)
            {
                Debug.LogError("BackpackView | ShowDefaultTab | _leftTabCtl = null");
                return;
            }

            _leftTabCtl.SetSelectedTab(index, bWithCallback);
        }

        /// <summary>
        /// Hands out pooled tab items in order. A new prefab is loaded only when the cursor sits on
        /// the last existing item. With 3 items and cursor 2, a fourth item is created, appended to
        /// both lists and returned at index 3. After a reset to -1, the same pool returns item 0
        /// without loading anything.
        /// </summary>
        private LeftTabItemView GetLeftItem()
        {
            if (_arrTabItemsIndex == _arrTabItems.Count - 1)
            {
                var item = LoadChildWindowSync<LeftTabItemView>("Recharge_PaymentProvider");
                item.Init();
                _arrTab.Add(item.gameObject);
                _arrTabItems.Add(item);
            }
            return _arrTabItems[++_arrTabItemsIndex];
        }

        /// <summary>
        /// Rebuilds the left channel column from PaymentModel's bar type groups, reusing pooled
        /// group views and tab items. It then reselects the stored tab, which triggers a goods
        /// load.
        /// </summary>
        public void RefreshLeftChannel()
        {
            _exchangeParant.gameObject.SetActive(false);
            _channelsRect.gameObject.SetActive(true);

           // Each BarTypeChannels entry becomes one group view holding one tab item per channel.
           List<BarTypeChannels> leftChannelList = PaymentModel.Instance._channelsWithBarType._barTypeChannels;

            for (int i = 0; i < _barTypeViews.Count; i++)
            {
                _barTypeViews[i].Hide();
            }
            // Resetting the cursor makes GetLeftItem reuse pooled items from index 0.
            _arrTabItemsIndex = -1;

            bool IconBagType0 = true;

            for (int i = 0; i < leftChannelList.Count; ++i)
            {
                var typeChannels = leftChannelList[i];
                if (typeChannels._channelList == null || typeChannels._channelList.Count <= 0)
                {
                    //left cell no channel. so skip the channel
                    continue;
                }
                // The group view is fetched by the source index i, and its bar type label is set
                // from the group.
                var typeView = GetLeftTypeView(i);
                typeView.SetType(typeChannels._leftBarType);
                for (int j = 0; j < typeChannels._channelList.Count; ++j)
                {
                    var item = GetLeftItem();
                    // Passing false keeps the item's local layout when it is moved under the group
                    // view.
                    item.transform.SetParent(typeView.transform, false);
                    item.SetChannel(typeChannels._channelList[j]);
                    typeView._items.Add(item.gameObject);
                }
                typeView.RefreshItems();

                // IconBagType0 stays true only if every non-empty group has bar type "0". For
                // example, groups "0" and "0" leave it true and the first group view hides its
                // icon, while "0" and "1" make it false and the icon shows.
                if (typeChannels._leftBarType != "0")
                {
                    IconBagType0 = false;
                }
            }

            // Pooled items beyond those used in this refresh are hidden. For example, 6 pooled
            // items with 4 channels hide items 4 and 5.
            for (int i = _arrTabItemsIndex + 1; i < _arrTabItems.Count; ++i)
            {
                _arrTabItems[i].Hide();
            }

            _barTypeViews[0].ShowIcon(!IconBagType0);
            EnableLeftGoodsTabBar();

            _isRequestChannelFlag = true;
        }

        /// <summary>
        /// Returns the pooled group view at index, or loads a new one under the scroll content and
        /// appends it when the index is past the end.
        /// </summary>
        private LeftTypeView GetLeftTypeView(int index)
        {
            if (index > _barTypeViews.Count - 1)
            {
                var typeView = LoadChildWindowSync<LeftTypeView>("Left_Button_Columns");
                typeView.transform.SetParent(_channelsRect.content, false);
                typeView.Init();
                _barTypeViews.Add(typeView);
                return typeView;
            }
            return _barTypeViews[index];
        }


        /// <summary>
        /// Channels with _paymentType 2 use the card panel and all others use the common panel.
        /// Both branches dispatch the same event for each payment type, so only the visible panel
        /// differs.
        /// </summary>
        public void ShowChannelGoods()
        {
            Channel item = _arrTabItems[_selectedIndex]._channel;
            if (item._paymentType == 2)
            {
                ShowCardRechargeView();
                if(_curPayMentType == PayMentTabType.DiamondsType)
                {
                    dispatcher.Dispatch("LoadChannelDiamonds", item);
                }
                else if(_curPayMentType == PayMentTabType.ChipType)
                {
                    dispatcher.Dispatch("LoadChannelGoods", item );
                }                
            }
            else
            {
                ShowCommonRechargeView();
                if (_curPayMentType == PayMentTabType.DiamondsType)
                {
                    dispatcher.Dispatch("LoadChannelDiamonds", item);
                }
                else if (_curPayMentType == PayMentTabType.ChipType)
                {
                    dispatcher.Dispatch ("LoadChannelGoods",item );
                }
            }
        }

        /// <summary>
        /// Shows or hides both no-data labels together and sets their localized No_Goods text when
        /// they are shown.
        /// </summary>
        public void ShowTextNoData(bool bIsLoading,bool bIsShow)
        {
            if (_text_NoData_Recharge1 != null)
            {
                _text_NoData_Recharge1.gameObject.SetActive(bIsShow);
                if (bIsShow)
                {
                    _text_NoData_Recharge1.text = LocalizationManager.Instance().GetLocalizationText("No_Goods");
                }
            }
            if (_text_NoData_Recharge2 != null)
            {
                _text_NoData_Recharge2.gameObject.SetActive(bIsShow);
                if (bIsShow)
                {
                    _text_NoData_Recharge2.text = LocalizationManager.Instance().GetLocalizationText("No_Goods");
                }
            }
        }

        /// <summary>
        /// Applies loaded goods only if they still match what is on screen. The guards run in
        /// order: the payment type must match, the view must be active (which also sets
        /// _IsAlreadyInit), and the list and channel must be non-null, with a null showing the
        /// no-data text.
        /// </summary>
        public void SetChannelGoods(Channel channelInfo, List<Goods> list, PayMentTabType payType)
        {
            if(_curPayMentType != payType)
            {
                return;
            }
            if (this.gameObject.activeInHierarchy)
            {
                _IsAlreadyInit = true;
            }
            else
            {
                return;
            }
            if (list == null)
            {
                Debug.LogError("ShopRechargeView | SetChannelGoods() | list = null");
                ShowTextNoData(false, true);
                return;
            }
            if (channelInfo == null)
            {
                Debug.LogError("ShopRechargeView | SetChannelGoods() | channelInfo = null");
                ShowTextNoData(false, true);
                return;
            }

            int channelIndex = 0;
            int selectTab = 0;

            // A channel name appearing twice resolves to the later index, and a name not found
            // leaves channelIndex at 0.
            for (int i = 0; i < _arrTabItems.Count; ++i)
            {
                if (channelInfo._channelName.Equals(_arrTabItems[i]._channel._channelName))
                {
                    channelIndex = i;
                }
                if (_arrTabItems[i].IsSelect())
                {
                    selectTab = i;
                }
            }
            Debug.Log(StringBuilderHelper.GetPathString(new string[] { "channelIndex =", channelIndex.ToString() }));
            Debug.Log(StringBuilderHelper.GetPathString(new string[] { "selectab =", selectTab.ToString() }));
            if (channelInfo != null)
            {
                // Results for a tab the user has already left are dropped. For example, goods for
                // channel 1 arriving while tab 2 is selected give 1 != 2 and are only logged.
                if (channelIndex == selectTab)
                {
                    // An empty list shows the no-data text while still passing the empty list to
                    // the goods view.
                    ShowTextNoData(false, list.Count == 0);
                    if (channelInfo._paymentType == 2)
                    {
                        SetCardGoods(channelInfo, list);
                    }
                    else
                    {
                        SetCommonGoods(channelInfo, list);
                    }
                }
                else
                {
                    Debug.LogError("is not this select channel");
                }
            }
            else
            {
                Debug.LogError("there is not the channel");
            }

        }

        /// <summary>
        /// Exchange mode hides the channel scroll list, shows the exchange parent and the common
        /// panel, and creates the single exchange tab once, already selected. It relabels and
        /// reactivates that tab on every call.
        /// </summary>
        private void RefreshExchangeView()
        {
            _exchangeParant.gameObject.SetActive(true);
            _channelsRect.gameObject.SetActive(false);

            ShowCommonRechargeView();

            List<string> stringList = new List<string>();
            stringList.Add(LocalizationManager.Instance().GetLocalizationText("StoreExchangeTabText"));
            if (_exchangeItem == null)
            {
                _exchangeItem = LoadChildWindowSync<LeftTabItemView>("Recharge_PaymentProvider");
                _exchangeItem.transform.SetParent(_exchangeParant, false);
                _exchangeItem.Init();
                _exchangeItem.SetSelect(true);
            }
            _exchangeItem.SetNormalText(stringList[0]);
            _exchangeItem.gameObject.SetActive(true);
            _exchangeItem.transform.SetParent(_exchangeParant, false);
        }

         
        /// <summary>
        /// Always switches to exchange mode first, so a null list still leaves the exchange layout
        /// visible with the no-data text.
        /// </summary>
        public void SetExchangeListPage(List<DiamondsExchangeGoods> pList)
        {
            RefreshExchangeView();
            if (pList == null)
            {
                Debug.LogError("ShopRechargeView | SetExchangeListPage() | pList = null");
                ShowTextNoData(false, true);
                return;
            }
            ShowTextNoData(false, pList.Count == 0);
            SetExchangeGoods(pList);
        }




        /// <summary>
        /// Returns Vector3.zero until InitClick has found the feedback button.
        /// </summary>
        public Vector3 GetFeedBackPos()
        {
            if (_feedBack != null)
            {
                return _feedBack.transform.position;
            }
            return Vector3.zero;
        }


        /// <summary>
        /// This world position is captured once in Init and is not updated if the panel moves
        /// later.
        /// </summary>
        public Vector3 GetTabDetailsPosition()
        {
            return _rightViewPosition;
        }

        /// <summary>
        /// Returns the selected channel's name, or an empty string when _selectedIndex is outside
        /// the item list.
        /// </summary>
        public string IsHideSelectTabLoading()
        {
            if (_selectedIndex < _arrTabItems.Count)
            {
                return _arrTabItems[_selectedIndex]._channel._channelName;
            }
            return "";
        }


        /// <summary>
        /// Only the common list is refreshed, because exchange goods are shown there.
        /// </summary>
        public void RefreshExchangePriceColor()
        {
            _commonGoodsListView.RefreshPriceColor();
        }


        /// <summary>
        /// Both panel switches turn the advert area on; SetNoAdvertiseContent can hide it again.
        /// </summary>
        public void ShowCommonRechargeView()
        {
            _commonRechargeView.SetActive(true);
            _cardRechargeView.SetActive(false);
            _advertiseMent.SetActive(true);
        }

        public void ShowCardRechargeView()
        {
            _commonRechargeView.SetActive(false);
            _cardRechargeView.SetActive(true);
            _advertiseMent.SetActive(true);
        }

        /// <summary>
        /// A vertical normalized position of 1 is the top of a ScrollRect, so each new goods list
        /// starts scrolled to the top.
        /// </summary>
        private void SetCommonGoods(Channel channaleInfo, List<Goods> list)
        {
            _commonGoodsRect.verticalNormalizedPosition = 1;
            _commonGoodsListView.SetCommonGoods(channaleInfo, list);
        }

        private void SetCardGoods(Channel channaleInfo, List<Goods> list)
        {
            
            _cardGoodsRect.verticalNormalizedPosition = 1;
            _cardGoodsListView.SetCardGoods(channaleInfo, list);
        }

        private void SetExchangeGoods(List<DiamondsExchangeGoods> list)
        {
            _commonGoodsListView.SetDiamondsExchangeGoods(list);
        }

        /// <summary>
        /// Switches the right panel between layouts with and without adverts, keeping every x and
        /// setting fixed heights and y positions. With no adverts, the common scroll grows from 429
        /// to 573 and the card scroll from 348 to 472. The card button moves from 102.5 to 232, the
        /// input from 106 to 236, the card line from 64 to 188, and the common no-data text from
        /// -87.25 to 45.
        /// </summary>
        private void SetNoAdvertiseContent(bool status)
        {
            if (status)
            {
                _advertiseMent.SetActive(false);
                _ImageLine1.SetActive(false);
                float x = _rechargeScroll1.GetComponent<RectTransform>().sizeDelta.x;
                _rechargeScroll1.GetComponent<RectTransform>().sizeDelta = new Vector2(x, 573);
                float x1 = _buyCardPayBtn.GetComponent<RectTransform>().anchoredPosition.x;
                _buyCardPayBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(x1, 232);
                float x2 = _cardInputField.GetComponent<RectTransform>().anchoredPosition.x;
                _cardInputField.GetComponent<RectTransform>().anchoredPosition = new Vector2(x2, 236);
                float x3 = _ImageLine2.GetComponent<RectTransform>().anchoredPosition.x;
                _ImageLine2.GetComponent<RectTransform>().anchoredPosition = new Vector2(x3, 188);
                float x4 = _rechargeScroll2.GetComponent<RectTransform>().sizeDelta.x;
                _rechargeScroll2.GetComponent<RectTransform>().sizeDelta = new Vector2(x4, 472);
                float x5 = _text_NoData_Recharge1.GetComponent<RectTransform>().anchoredPosition.x;
                _text_NoData_Recharge1.GetComponent<RectTransform>().anchoredPosition = new Vector2(x5, 45);

            }
            else
            {
                _advertiseMent.SetActive(true);
                _ImageLine1.SetActive(true);
                float x = _rechargeScroll1.GetComponent<RectTransform>().sizeDelta.x;
                _rechargeScroll1.GetComponent<RectTransform>().sizeDelta = new Vector2(x, 429);
                float x1 = _buyCardPayBtn.GetComponent<RectTransform>().anchoredPosition.x;
                _buyCardPayBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(x1, 102.5f);
                float x2 = _cardInputField.GetComponent<RectTransform>().anchoredPosition.x;
                _cardInputField.GetComponent<RectTransform>().anchoredPosition = new Vector2(x2, 106);
                float x3 = _ImageLine2.GetComponent<RectTransform>().anchoredPosition.x;
                _ImageLine2.GetComponent<RectTransform>().anchoredPosition = new Vector2(x3, 64);
                float x4 = _rechargeScroll2.GetComponent<RectTransform>().sizeDelta.x;
                _rechargeScroll2.GetComponent<RectTransform>().sizeDelta = new Vector2(x4, 348);
                float x5 = _text_NoData_Recharge1.GetComponent<RectTransform>().anchoredPosition.x;
                _text_NoData_Recharge1.GetComponent<RectTransform>().anchoredPosition = new Vector2(x5, -87.25f);
            }
        }

        /// <summary>
        /// A null or empty list switches to the no-advert layout and keeps the previously stored
        /// list. A non-empty list is stored, and its items go to the carousel only while the view
        /// is active in the hierarchy. The page tags are rebuilt either way and the first tag is
        /// highlighted.
        /// </summary>
        public void SetAdvertisment(List<AdvertiseInfo> list)
        {
             
            if (list != null && list.Count > 0)
            {
                _advertList = list;
                SetNoAdvertiseContent(false);
                if (null != _advertismentListView && this.gameObject.activeInHierarchy)
                {
                    _advertismentListView.SetAdvertiseItems(list);
                }
                this.SetAdvertPageTags(list.Count);
                this.SetPageTagHight(0);
            }
            else
            {
                SetNoAdvertiseContent(true);
            }
        }

        /// <summary>
        /// Page tags are pooled clones of the hidden template, placed under Page with unit scale
        /// and identity rotation. The pool grows to at least count clones and never shrinks.
        /// </summary>
        protected void SetAdvertPageTags(int count)
        {
            if (null == _pageTagModel || null == _pageTagParent)
            {
                return;
            }
            for (int i = 0; i < _pageTagList.Count; ++i)
            {
                _pageTagList[i].SetActive(false);
            }
            while (_pageTagList.Count < count)
            {
                var go = GameObject.Instantiate(_pageTagModel);
                go.transform.SetParent(_pageTagParent.transform, false);
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                _pageTagList.Add(go);
            }
            for (int i = 0; i < _pageTagList.Count; ++i)
            {
                _pageTagList[i].SetActive(true);
            }
        }

        /// <summary>
        /// Shows the highlight image on tag num and the normal image on every other tag. For
        /// example, num 1 with 3 tags highlights tag 1 and leaves tags 0 and 2 normal.
        /// </summary>
        public void SetPageTagHight(int num)
        {
            if (_pageTagList == null || _pageTagList.Count == 0)
            {
                return;
            }
            if (num > _pageTagList.Count)
            {
                Debug.LogError("PageTagHight number larger than _pageTagList's count");
                return;
            }
            for (int i = 0; i < _pageTagList.Count; ++i)
            {
                var imgNormal = _pageTagList[i].transform.Find("Image_Normal").gameObject.GetComponent<Image>();
                var imgHighlight = _pageTagList[i].transform.Find("Image_Highlight").gameObject.GetComponent<Image>();
                if (null != imgNormal && null != imgHighlight)
                {
                    imgNormal.gameObject.SetActive(i != num);
                    imgHighlight.gameObject.SetActive(i == num);
                }
            }
        }


        /// <summary>
        /// Selects the tab whose channel name matches, or tab 0 if none does, firing the selection
        /// callback. It then scrolls the list so the selected item is in view: 1 is the top and 0
        /// the bottom.
        /// </summary>
        public void JumpToChannel(string channel)
        {
            int channelIndex = 0;
            for (int i = 0; i < _arrTabItems.Count; ++i)
            {
                if (channel.Equals(_arrTabItems[i]._channel._channelName))
                {
                    channelIndex = i;
                    break;
                }
            }
            _leftTabCtl.SetSelectedTab(channelIndex, true);
            if (_arrTabItems.Count > 1)
            {
                // For example, 5 items with the match at index 1 give (5 - 1 - 1) / 4 = 0.75. The
                // Count > 1 guard keeps the divisor from being zero.
                float tvalue = (float)(_arrTabItems.Count - 1 - channelIndex) / (float)(_arrTabItems.Count - 1);
                _channelsRect.verticalNormalizedPosition = tvalue;
            }
        }

        /// <summary>
        /// The stored adverts are applied again after the active state changes, because
        /// SetAdvertisment only fills the carousel while the view is active.
        /// </summary>
        public void SetSelfActive(bool active)
        {
            this.gameObject.SetActive(active);
            SetAdvertisment(_advertList);
        }

        /// <summary>
        /// Clears the typed card id when the input field exists.
        /// </summary>
        public void ClearInputFieldText()
        {
            if (_cardInputField != null)
            {
                Debug.Log("_cardInputField ClearInputFieldText");
                _cardInputField.text = "";
            }
        }

       
    }
}
