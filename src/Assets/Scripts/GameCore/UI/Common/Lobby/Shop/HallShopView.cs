/*
 * Full-screen shop view that owns a top tab bar (diamonds tab first, chips tab second), the coin
 * and diamond counters, and a child ShopRechargeView that shows goods, channels, ads and exchange
 * lists. Init wires the children and tabs. FadeIn plays the enter animation, fills the counters
 * from UserInfoManager, and either reuses cached channel and ad data or dispatches requests for
 * it. Responses come back through the public setters, which pass data on only when _currentIndex
 * still matches the area it belongs to. _currentIndex, the request flags and the animation flag
 * are shared by these paths, and ExitShop resets them so the next entry starts fresh.
 */
using strange.extensions.pool.api;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class HallShopView : UIView
    {
        #region members

        private Text _myCoinsCountText;
        private Text _myDiamondsCountText;
        /// <summary>
        /// Created in Init. Most public methods here forward to it, so they require Init to have
        /// run first.
        /// </summary>
        public ShopRechargeView _shopRechargeView = null;
        private GameObject _tab = null;
        private BaseTabControl _tabCtl;
        //商店页标题
        private GameObject _storyTitle = null;
        /// <summary>
        /// Set only once a non-empty ad list has been applied. While it is true, FadeIn does not
        /// ask for ads again; ExitShop clears it.
        /// </summary>
        private bool _isRequestAdvertiseFlag = false;
        /// <summary>
        /// The shop area on screen. OnTopTabChange casts the selected tab position to this enum,
        /// and the setters compare against it to drop data for areas not being shown.
        /// </summary>
        private ShopJumpAreaType _currentIndex = ShopJumpAreaType.DIAMONDS_TYPE;

        /// <summary>
        /// Tab buttons and their item views, kept at matching indexes. The order they are added in
        /// sets each tab's index, so the diamond button is index 0 and the chip button index 1.
        /// </summary>
        private List<GameObject> _arrTab = new List<GameObject>();
        private List<TopTabItemView> _arrTabItems = new List<TopTabItemView>();

        //设置返回按钮相关
        private Vector2 _returnAnchorMin = new Vector2(0.1795f, 1);
        /// <summary>
        /// Anchor and position that AdaptApearUI gives the return button on screens wider than 2:1.
        /// </summary>
        private Vector2 _returnAnchorMax = new Vector2(0.1795f, 1);
        private float _returnPosX = -170f;
        private float _returnPosY = -55.5f;

        //设置chips相关
        private Vector2 _chipAnchorMin = new Vector2(0.77f, 1);
        private Vector2 _chipAnchorMax = new Vector2(0.77f, 1);
        private float _chipPosX = 172.5f;
        private float _chipPosY = -56.75f;

        /// <summary>
        /// Set when the enter animation's wait has elapsed. WaitShowChannel polls this flag before
        /// refreshing channels.
        /// </summary>
        private bool _isCompleteEnterAnim = false;
        #endregion

        #region internal methods

        /// <summary>
        /// Must run before any other member: it creates the recharge view, caches the counter texts
        /// and builds the tabs. InitClick calls InitTopTabBar, so both tab lists are filled before
        /// AudioTabControl receives them.
        /// </summary>
        internal void Init()
        {
            this._popUpViewType = PopUpViewType.FullScreenType;

            this._shopRechargeView = this.GetChildGameObject("Story_Recharge").AddComponent<ShopRechargeView>();
            this._shopRechargeView.Init();

            this._myCoinsCountText = this.GetChildUIText("TopBar/Chips/Image_ChipsBG/Text_ChipsNUB");
            this._myDiamondsCountText = this.GetChildUIText("TopBar/Diamonds/Image_BG/Text_NUB");
            this._storyTitle = this.GetChildGameObject("TopBar/Image_Titel");

            this.InitClick();
            this.AdaptApearUI();
        }

        #endregion internal methods

        #region UI

        /// <summary>
        /// 初始化点击事件
        /// </summary>
        private void InitClick()
        {
            /*点击返回按钮*/
            this.GetChildUIButton("TopBar/Button_Return").onClick.AddListener(() => { this.FadeOut(false); this.ExitShop(); });
            ;
            // The return button closes the shop through FadeOut and then ExitShop, and plays the
            // common close sound.
            this.GetChildGameObject("TopBar/Button_Return").AddComponent<ButtonAudio>().audioClipIdx = "CommonClosePopWindow";
            // Each tab button that is found is shown and given a TopTabItemView. A missing child
            // is skipped, which moves any later tab down one index.
            GameObject ore = this.GetChildGameObject("TopBar/Tab/Button_Diamond");
            if (null != ore)
            {
                ore.SetActive(true);
                _arrTab.Add(ore);
                TopTabItemView coinItem = ore.AddComponent<TopTabItemView>();
                _arrTabItems.Add(coinItem);
            }

            GameObject go = this.GetChildGameObject("TopBar/Tab/Button_Chip");
            if (null != go)
            {
                go.SetActive(true);
                _arrTab.Add(go);

                TopTabItemView coinItem = go.AddComponent<TopTabItemView>();
                _arrTabItems.Add(coinItem);
            }

            this.InitTopTabBar();
        }

        /// <summary>
        /// 初始化标签控件。
        /// </summary>
        private void InitTopTabBar()
        {
            this._tab = this.GetChildGameObject("TopBar/Tab");
            if (null == this._tab)
            {
                Debug.LogError("BackpackView|initTab|_tab = null");
                return;
            }

            // The control reports selections through OnTopTabChange. SetItems receives _arrTab in
            // the order the buttons were added.
            this._tabCtl = _tab.AddComponent<AudioTabControl>();
            this._tabCtl.ItemSelectedCallback = OnTopTabChange;
            this._tabCtl.SetItems(this._arrTab);
        }


        private void OnItemHightLight(GameObject sender, bool value)
        {
            if (null == sender)
            {
                Debug.LogError("BackpackView|onHightLight|sender = null");
                return;
            }

            TopTabItemView view = sender.GetComponent<TopTabItemView>();
            if (view != null)
            {
                view.SetSelect(value);
            }

        }

        /// <summary>
        /// Highlights only the tab at selectIndex. The loading check compares against the previous
        /// _currentIndex, so it must run before _currentIndex is overwritten. It hides loading when
        /// channels were already requested, or when no ads are loaded and the tab really changed.
        /// </summary>
        private void OnTopTabChange(int selectIndex)
        {
            Debug.Log("OnTopTabChange selectIndex:" + selectIndex);
            for (int i = 0; i < this._arrTabItems.Count; i++)
            {
                this._arrTabItems[i].SetSelect(selectIndex == i);
            }



            if (this._shopRechargeView._isRequestChannelFlag || (!this._isRequestAdvertiseFlag && selectIndex != (int)this._currentIndex))
            {
                this.HideDataLoading(false);
            }

            // The tab position becomes the area enum directly. With the add order above, 0 is
            // diamonds and 1 is chips.
            this._currentIndex = (ShopJumpAreaType)selectIndex;
            this.dispatcher.Dispatch("EventTopTabChange", selectIndex);

            // Any tab other than the first dismisses the store feedback guide.
            if (selectIndex != 0)
            {
                this.dispatcher.Dispatch("HidePopupGuideView", ENoviceGuideStage.StoreFeedbackStage);
            }

        }

        public void ShowRechargeView(bool isShow)
        {
            if (null == this._shopRechargeView)
            {
                Debug.LogError("_shopRechargeView = null");
                return;
            }

            this._shopRechargeView.SetSelfActive(isShow);
        }

        public void ShowGiftView(bool isShow)
        {
        }

        public void SetSelfCoinsCount(long coinsCount)
        {
            this.UpdateChipsText(coinsCount);
        }

        public void SetSelfDiamondsCount(long diamondsCount)
        {
            this._myDiamondsCountText.text = FormatUtil.GetFormatSize(diamondsCount.ToString());
        }

        public void RefreshExchangePriceColor()
        {
            this._shopRechargeView.RefreshExchangePriceColor();
        }

        /// <summary>
        /// The channel refresh is deferred until the enter animation has finished.
        /// </summary>
        public void SetRechargePaymentChannel()
        {
            StartCoroutine(WaitShowChannel());
        }

        /// <summary>
        /// Checks the flag at the end of each frame, then waits one extra frame before
        /// RefreshLeftChannel. The loop has no timeout; it ends only once the flag is true.
        /// </summary>
        private IEnumerator WaitShowChannel()
        {
            while (true)
            {
                if (_isCompleteEnterAnim)
                {
                    break;
                }
                yield return Yielders.EndOfFrame;
            }
            yield return Yielders.EndOfFrame;
            this._shopRechargeView.RefreshLeftChannel();
        }

        /// <summary>
        /// Goods are applied only when the visible area matches payType: diamond goods need
        /// DIAMONDS_TYPE and chip goods need COINS_TYPE. Responses for the other tab, and any other
        /// payType, are dropped.
        /// </summary>
        public void SetRechargeChannelGoods(Channel channel, List<Goods> list, PayMentTabType payType)
        {
            if (payType == PayMentTabType.DiamondsType)
            {
                if (_currentIndex == ShopJumpAreaType.DIAMONDS_TYPE)
                {
                    this._shopRechargeView.SetChannelGoods(channel, list, payType);
                }
            }
            else if (payType == PayMentTabType.ChipsType)
            {
                if (_currentIndex == ShopJumpAreaType.COINS_TYPE)
                {
                    this._shopRechargeView.SetChannelGoods(channel, list, payType);
                }
            }
        }


        /// <summary>
        /// Exchange goods are shown only while the exchange area is current.
        /// </summary>
        public void SetExchangeListPage(List<DiamondsExchangeGoods> pList)
        {
            Debug.Log("SetExchangeListPage:_currentIndex" + _currentIndex);
            if (_currentIndex == ShopJumpAreaType.EXCHANGE_TYPE)
            {
                this._shopRechargeView.SetExchangeListPage(pList);
            }
        }

        /// <summary>
        /// A null or empty list is still passed to the recharge view but leaves the flag false, so
        /// the next FadeIn asks for ads again.
        /// </summary>
        public void SetAdvertise(List<AdvertiseInfo> list)
        {
            if (null != list && list.Count > 0)
            {
                this._isRequestAdvertiseFlag = true;
            }
            this._shopRechargeView.SetAdvertisment(list);
        }

        public void ClearInputFieldText()
        {
            Debug.Log("ClearInputFieldText");
            this._shopRechargeView.ClearInputFieldText();
        }

        public void JumpToShopArea(AdvertiseInfo info)
        {
            long eventId = info._jumpEventId;
        }

        /// <summary>
        /// Selects the tab for the requested area and records that area. Exchange maps to tab
        /// position 2. Unknown area types change nothing.
        /// </summary>
        public void OpenShopArea(ShopOpenType opentype)
        {
            switch (opentype._areaType)
            {
                case ShopJumpAreaType.DIAMONDS_TYPE:
                    this._tabCtl.SetSelectedTab(0);
                    this._currentIndex = opentype._areaType;
                    break;
                case ShopJumpAreaType.COINS_TYPE:
                    this._tabCtl.SetSelectedTab(1);
                    this._currentIndex = opentype._areaType;
                    break;
                case ShopJumpAreaType.EXCHANGE_TYPE:
                    this._tabCtl.SetSelectedTab(2);
                    this._currentIndex = opentype._areaType;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steps in order: start the enter animation, swap the title for the tabs, refresh both
        /// counters, then reuse already-requested channel goods unless the exchange area is
        /// showing. Ads come from UserInfoManager's cached list when it has entries. Otherwise a
        /// request is dispatched, unless ads are already applied.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();

            this.ShowEnterAnimation();
            this._storyTitle.SetActive(false);
            this._tab.SetActive(true);
            this.UpdateChipsText(UserInfoManager.Instance()._selfBaseInfo._chipsCount);
            this.SetSelfDiamondsCount(UserInfoManager.Instance()._selfBaseInfo._diamondsCount);

            if (this._shopRechargeView._isRequestChannelFlag && this._currentIndex != ShopJumpAreaType.EXCHANGE_TYPE)
            {
                this._shopRechargeView.ShowChannelGoods();
            }

            if (UserInfoManager.Instance()._shopAdvertise != null && UserInfoManager.Instance()._shopAdvertise._advertiseList.Count > 0)
            {
                if (!this._isRequestAdvertiseFlag)
                {
                    this.SetAdvertise(UserInfoManager.Instance()._shopAdvertise._advertiseList);
                }
            }
            else if (!this._isRequestAdvertiseFlag)
            {
                this.dispatcher.Dispatch("RequestShopAdvertise");
            }

            // The recharge view is marked as shown after the feedback position is sent. ExitShop
            // clears this mark.
            this.dispatcher.Dispatch("StoreFeedBack", this._shopRechargeView.GetFeedBackPos());
            this._shopRechargeView._IsAlreadyFadeIn = true;
        }

        /// <summary>
        /// Returns a task that finishes once WaitForEnterAnimation has waited the clip length.
        /// FadeIn does not use the returned task.
        /// </summary>
        public CoroutineSynTask ShowEnterAnimation()
        {
            CoroutineSynTask task = CoroutineSynTask.Create();
            StartCoroutine(WaitForEnterAnimation(task));
            return task;
        }

        private IEnumerator WaitForEnterAnimation(CoroutineSynTask task)
        {
            // The wait time comes from the Animation component's default clip.
            Animation anim = this.gameObject.GetComponent<Animation>();
            anim.Play("Story_Enter");
            yield return Yielders.GetWaitForSeconds(anim.clip.length);
            _isCompleteEnterAnim = true;

            task.Finish();
        }

        /// <summary>
        /// Asks for shop discounts before the base class closes the view.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            this.dispatcher.Dispatch("RequestShopDiscount");
            base.FadeOut(isNeedDestroy);
        }

        /// <summary>
        /// Clears every request and animation flag. As a result, the next FadeIn requests channels
        /// and ads again, and WaitShowChannel waits for a new enter animation. Both the return
        /// button and Escape call this method.
        /// </summary>
        private void ExitShop()
        {
            this._shopRechargeView._isRequestChannelFlag = false;
            this._shopRechargeView._IsAlreadyInit = false;
            this._isRequestAdvertiseFlag = false;
            this._isCompleteEnterAnim = false;

            this.dispatcher.Dispatch("HidePopupGuideView", ENoviceGuideStage.StoreFeedbackStage);
            this.dispatcher.Dispatch("ShowLobbyGuideView");
            this._shopRechargeView._IsAlreadyFadeIn = false;
        }

        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            base.OnPressEscape(bPlayClosePopWindowAudio);
            this.ExitShop();
        }

        /// <summary>
        /// Only screens wider than 2:1 are changed. For example, 2340x1080 gives 2.17 and moves the
        /// return button, while 1920x1080 gives 1.78 and leaves it in place.
        /// </summary>
        private void AdaptApearUI()
        {
            if (this.IsSpecialResolution())
            {
                GameObject obj = this.GetChildGameObject("TopBar/Button_Return");
                if (null != obj)
                {
                    obj.GetComponent<RectTransform>().anchorMin = _returnAnchorMin;
                    obj.GetComponent<RectTransform>().anchorMax = _returnAnchorMax;
                    Vector3 returnPos = obj.GetComponent<RectTransform>().anchoredPosition3D;
                    returnPos.x = _returnPosX;
                    returnPos.y = _returnPosY;
                    obj.GetComponent<RectTransform>().anchoredPosition3D = returnPos;
                }
            }
        }

        private bool IsSpecialResolution()
        {
            float curWidth = Screen.width;
            float curHight = Screen.height;

            // Float division. An exact 2:1 ratio such as 2160x1080 does not count.
            return (curWidth / curHight) > 2.0f;
        }

        #endregion UI

        #region private methods

        private void UpdateChipsText(long coinsCount)
        {
            this._myCoinsCountText.text = FormatUtil.GetFormatSize(coinsCount.ToString());
        }

        /// <summary>
        /// Returns the current area as its int value.
        /// </summary>
        public int isHideRechangeLoading()
        {
            return (int)this._currentIndex;
        }
        #endregion private methods

        /// <summary>
        /// Tab button visuals: the normal text shows when the tab is unselected, and the highlight
        /// image with its text shows when it is selected.
        /// </summary>
        private class TopTabItemView : UIView
        {
            public GameObject _goImageHighlight;
            public GameObject _goTextNormal;
            public GameObject _goTextHighLight;

            /// <summary>
            /// The highlight text is looked up only under the highlight image, so without that
            /// image only the normal text is toggled. The highlight starts hidden.
            /// </summary>
            protected override void Awake()
            {
                this._goImageHighlight = GetChildGameObject("Image_Highlight");
                if (null != this._goImageHighlight)
                {
                    this._goTextHighLight = GetChildGameObject("Image_Highlight/Text_Highlight");
                    this._goImageHighlight.SetActive(false);
                }
                this._goTextNormal = GetChildGameObject("Text_Normal");
            }

            public void OnTouch(bool bShow)
            {
            }

            public void SetSelect(bool bShow)
            {
                if (null != this._goTextNormal)
                {
                    this._goTextNormal.SetActive(!bShow);
                }

                if (null != this._goTextHighLight)
                {
                    this._goTextHighLight.SetActive(bShow);
                }
                if (null != this._goImageHighlight)
                {
                    this._goImageHighlight.SetActive(bShow);
                }
            }
        }
    }
}
