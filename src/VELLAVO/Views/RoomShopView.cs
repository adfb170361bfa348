/*
 * A full-screen shop popup with two tabs: one to buy coins through a payment channel the user
 * picks from a drop-down, and one to exchange diamonds for coins. Init looks up child objects,
 * attaches the goods list and tab components, wires the buttons and picks the animation names from
 * the screen shape, so it must run before any other call. The channel list comes in through
 * SelectChannel, which fills the drop-down and dispatches "LoadChannelGoods". Goods come in
 * through SelectChannelAndRefreshGoods or SetExchangeListPage, and each acts only when
 * _curPayMentType, set by RefreshPayTypeUI, matches its tab. User actions go out as dispatcher
 * events, and AudioTabControl adds a switch sound to the tab control.
 */
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using VELLAVO.ApiModel;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Common;
using System.Collections;
using DG.Tweening;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
	//房间商店界面
	public class RoomShopView : UIView
	{
		/// <summary>
		/// Goods panels for the coin tab; at most one is active, picked by the channel's
		/// _paymentType in SelectChannelAndRefreshGoods, while the exchange tab always uses
		/// _comPayMent.
		/// </summary>
		GameObject _comPayMent;
		GameObject _cardsPayMent;
		
		Button _popDownBtn; //支付渠道下拉菜单
		Image _popDownNormalIcon;
		Image _popDownSelectIcon;
		Image _popDownChannelIcon;
		GameObject _popDownArrowIcon;
		TFInputField _inputField;

		RoomShopGoodsListView _comGoodsListView;
		RoomShopGoodsListView _cardsGoodsListView;

		Text _noGoodData;

		Button _cardRechargeBtn;
		GameObject _popDownView;
		GameObject _popDownListModel;
		GameObject _popDownListParent;
		/// <summary>
		/// Pooled drop-down entries: InitPopDownView only adds to this list and hides entries
		/// beyond the current channel count instead of destroying them.
		/// </summary>
		List<PopDownListItem> _popDownItemList = new List<PopDownListItem>();
		/// <summary>
		/// World position of the store background, captured once in Init and returned as is by
		/// GetRoomShopPosition.
		/// </summary>
		Vector3 _storePosition;

		Channel _selectChannel;//当前选择的支付渠道，考虑到渠道A为当前最优渠道且可用，用户选择B渠道，但是此时A恢复可用，B变为不可用，此时就需要定义变量_selectChannel

		GameObject _storeUI;

		Animation _anim;
		GameObject loadingView;
		GameObject _diamondParent;
		Text _diamondText;
		ScrollRect _comScrollRect;
		Text _localPayTips;
		/// <summary>
		/// Gate for incoming data: SelectChannelAndRefreshGoods and SetExchangeListPage return
		/// early unless this matches their tab.
		/// </summary>
		public PayMentTabType _curPayMentType;
		List<Channel> _curChannelList;

		internal void Init()
		{

            _popUpViewType = PopUpViewType.FullScreenType;
            _storeUI = GetChildGameObject("StoreUI");
			_storePosition = GetChildGameObject ("StoreUI/StoreBG").transform.position;
			_comPayMent = GetChildGameObject ("StoreUI/ComPaymentCode");
			_cardsPayMent = GetChildGameObject ("StoreUI/CardPaymentCode");
			//隐藏商品界面
			_comPayMent.SetActive (false);
			_cardsPayMent.SetActive(false);

			_popDownNormalIcon = GetChildUIImage("StoreUI/Payment_Provider_BG/ArrowIcon/Image_Arrow_Normal");
			_popDownSelectIcon = GetChildUIImage("StoreUI/Payment_Provider_BG/ArrowIcon/Image_Arrow_Select");
			_popDownChannelIcon = GetChildUIImage("StoreUI/Payment_Provider_BG/Payment_Provider_Icon");
			_popDownArrowIcon = GetChildGameObject ("StoreUI/Payment_Provider_BG/ArrowIcon");
			_inputField = GetChildUITFInputField ("StoreUI/CardPaymentCode/IdCard/RoomShopInputField");

			//添加商品类型脚本
			_comGoodsListView = GetChildGameObject ("StoreUI/ComPaymentCode/Viewport/Content").AddComponent<RoomShopGoodsListView> ();
			_cardsGoodsListView = GetChildGameObject ("StoreUI/CardPaymentCode/Viewport/Content").AddComponent<RoomShopGoodsListView> ();

			_noGoodData = GetChildUIText ("StoreUI/Text_NoData");

			_popDownView = GetChildGameObject ("StoreUI/Payment_Provider_View");
			_popDownView.SetActive (false);
			_popDownListParent = GetChildGameObject ("StoreUI/Payment_Provider_View/Viewport/Content");
			_popDownListModel = GetChildGameObject ("StoreUI/Payment_Provider_View/Viewport/Content/Item_Payment_Provider");

			_diamondParent = GetChildGameObject ("StoreUI/MeDiamonds");
			_diamondText = GetChildUIText("StoreUI/MeDiamonds/Text_NUB");

			_localPayTips = GetChildUIText ("StoreUI/Payment_Provider_View/Text_Tips");

       
			// Only the ScrollRect of the ComPaymentCode panel is kept, so the scroll-to-top after
			// each refresh affects that panel alone.
			GameObject cardsPayMentCode = GetChildGameObject ("StoreUI/ComPaymentCode");
			if (cardsPayMentCode != null) {
				_comScrollRect = cardsPayMentCode.GetComponent<ScrollRect> ();
			}

			_anim = GetComponent<Animation> ();

			loadingView = GetChildGameObject("StoreUI/Loading");
			if(loadingView != null){
				loadingView.SetActive(false);
			}

			// InitClick fills _arrTab before InitDownTabBar hands it to the tab control, and
			// InitAnimName needs _storeUI, which was found above.
			InitClick();
			InitAnimName ();

			UpdateDiamondsText ();
		}

		private void InitClick(){

            // A Button added at runtime to the raycast target; clicking it plays the close sound
            // and runs FadeOut.
            GameObject clickRaycast = GetChildGameObject("Click_RaycastTarget");
            Button clickRaycastBtn = clickRaycast.AddComponent<Button>();
            clickRaycastBtn.interactable = true;
            clickRaycastBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow", playAtSameTime: true);
                FadeOut();
            });

			_popDownBtn = GetChildUIButton ("StoreUI/Payment_Provider_BG");
			// One button toggles the drop-down, using whether the drop-down view is currently
			// active.
			_popDownBtn.onClick.AddListener (() => {
				SoundManager.Instance().PlayActionSound ("CommonClickBtn", playAtSameTime: true);
				if(_popDownView.activeInHierarchy){
					HidePopDownView();
				}else{
					ShowPopDownView();
				}
			});
			// Kept hidden until RefreshPayTypeUI selects the coin tab or UpdatePopDownBtn shows
			// it.
			_popDownBtn.gameObject.SetActive (false);

			_cardRechargeBtn = GetChildUIButton("StoreUI/CardPaymentCode/Button");
			// An empty or null card id shows a localized 2-second tip; any other text, whitespace
			// included, is wrapped in a new Goods that carries only _cashCardId and is dispatched
			// with the current channel.
			_cardRechargeBtn.onClick.AddListener(()=>{
				SoundManager.Instance ().PlayActionSound ("CommonClickBtn", playAtSameTime: true);
				string cardId = _inputField.text;
				if (!string.IsNullOrEmpty(cardId)) {
					Goods goods = new Goods ();
					goods._cashCardId = cardId;
					dispatcher.Dispatch ("BuyCardCoinGoods", new object[]{ _selectChannel,goods});
				} else {
					Debug.Log ("please input correct cardId");
					TipParamConfig param = new TipParamConfig (Type_Common_Tip.Type_Middle_Common_Tip);
					param.Content = LocalizationManager.Instance ().GetLocalizationText ("PayCardCode_Is_Null");
					param.ShowTime = 2.0f;
					dispatcher.Dispatch ("ShowCommonTip",param);
				} 
			});


            //充值Tab
            GameObject rechargeBtn = GetChildGameObject("StoreUI/Tab/Button_Recharge");
            // Add order fixes the tab indices: recharge is 0 and exchange is 1, matching
            // OpenShopArea and the index passed to OnTopTabChange. If the recharge object is
            // missing, exchange becomes index 0.
            if (null != rechargeBtn)
            {
                rechargeBtn.SetActive(true);
                _arrTab.Add(rechargeBtn);
                DownTabItemView downtabItemView = rechargeBtn.AddComponent<DownTabItemView>();
                _arrTabItems.Add(downtabItemView);
            }

            //兑换Tab
            GameObject exchangeBtn = GetChildGameObject("StoreUI/Tab/Button_Exchange");
            if (null != exchangeBtn)
            {
                exchangeBtn.SetActive(true);
                _arrTab.Add(exchangeBtn);
                DownTabItemView downtabItemView = exchangeBtn.AddComponent<DownTabItemView>();
                _arrTabItems.Add(downtabItemView);
            }

            InitDownTabBar();
        }
        

        public override void FadeIn()
        {
            base.FadeIn();
            _PlayEnterAniamtion();
        }

        /// <summary>
        /// Clears the loading, drop-down and no-data state and restores the right menu buttons,
        /// then leaves the base close to the hide coroutine.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            HideDataLoading();
            HidePopDownView ();
            ShowTextNoData (false, false);
            dispatcher.Dispatch ("ShowRightMenuButtons");

            if (null != _anim)
            {
                StartCoroutine(PlayHideAniamtion(isNeedDestroy));
            }
        }

        /// <summary>
        /// Waits the full length of the disappear clip so base.FadeOut runs only after the
        /// animation ends.
        /// </summary>
        IEnumerator PlayHideAniamtion(bool isNeedDestroy)
        {
            _anim.Play(_disappearAnimName);
            yield return Yielders.GetWaitForSeconds(_anim.GetClip(_disappearAnimName).length);
            base.FadeOut(isNeedDestroy);
        }

        /// <summary>
        /// When shown, the text is filled with the localized "No_Goods" string; the first argument
        /// does not change what is shown.
        /// </summary>
        public void ShowTextNoData(bool bIsLoading , bool bIsShow)
        {
            if (null != _noGoodData)
            {
                _noGoodData.gameObject.SetActive(bIsShow);
                if (bIsShow)
                {
                    _noGoodData.text = LocalizationManager.Instance().GetLocalizationText("No_Goods");
                }
            }
        }

        GameObject _tab;
        BaseTabControl _tabCtl;
        
        // 标签栏和图标栏
        void InitDownTabBar()
        {
            _tab = GetChildGameObject("StoreUI/Tab");
            if (null == _tab)
            {
                UnityEngine.Debug.LogError("RoomShopView|initTab|_tab = null");
                return;
            }
            // The callback is assigned before SetItems, so tab selection is reported through
            // OnTopTabChange.
            _tabCtl = _tab.AddComponent<AudioTabControl>();
            _tabCtl.ItemSelectedCallback = OnTopTabChange;
            _tabCtl.SetItems(_arrTab);
        }

        /// <summary>
        /// 顶部标签页切换
        /// </summary>
        /// <param name="selectIndex"></param>
        void OnTopTabChange(int selectIndex)
        {
            // _arrTabItems is parallel to _arrTab, so only the item at selectIndex is highlighted
            // before the index is dispatched.
            int itemCount = _arrTabItems.Count;
            for (int i = 0; i < itemCount; i++)
            {
                _arrTabItems[i].SetSelect(selectIndex == i);
            }
            dispatcher.Dispatch("EventTopTabChange", selectIndex);
        }

        public void OpenShopArea(ShopOpenType opentype)
        {
            // COINS_TYPE selects tab 0 and EXCHANGE_TYPE tab 1; any other area type changes
            // nothing.
            switch (opentype._areaType)
            {
                case ShopJumpAreaType.COINS_TYPE:
                    _tabCtl.SetSelectedTab(0, true);
					break;
				case ShopJumpAreaType.EXCHANGE_TYPE:
					_tabCtl.SetSelectedTab(1, true);
					break;
				default:
					break;
			}
		}
	

		//选择支付渠道
		public void SelectChannel(List<Channel> channelList)
		{
			// The drop-down is rebuilt before goods are requested. Without a previous selection
			// the first channel is requested, so an empty list throws ArgumentOutOfRangeException
			// here.
			_curChannelList= channelList;
			InitPopDownView ();
			if (_selectChannel != null) {
				//之前选择的渠道还存在，则发送消息加载当前选择渠道的商品
				dispatcher.Dispatch ("LoadChannelGoods", _selectChannel);
			} else {
				//之前没有选择渠道（即第一次打开界面）则加载第一个渠道的商品信息
				dispatcher.Dispatch ("LoadChannelGoods", _curChannelList[0]);
			}
            //本地支付开关打开且 渠道总数大于2（线上渠道有默认2个） 提示信息才显示
            if (UserInfoManager.Instance()._localPaySwitch != null && UserInfoManager.Instance()._localPaySwitch.IsOpenLocalPay() && channelList.Count > 2)
            {
                _localPayTips.gameObject.SetActive(true);
            }
            else
            {
                _localPayTips.gameObject.SetActive(false);
            }
		}

		//设置当前选择渠道
		void SetSelectChannel(Channel channel){
		    // Passing a null list first switches to the new channel with the no-data text showing,
		    // then asks for that channel's goods.
		    SelectChannelAndRefreshGoods(channel, null);
		    dispatcher.Dispatch ("LoadChannelGoods", channel);
		}

		/// <summary>
		/// 设置当前选择渠道并刷新当前选择渠道的商品列表
		/// </summary>
		/// <param name="channel">Channel.</param>
		public void SelectChannelAndRefreshGoods(Channel channel,List<Goods> list){
			// On the exchange tab the call is ignored entirely, so _selectChannel keeps its old
			// value.
			if (PayMentTabType.CoinsType != _curPayMentType ) {
				Debug.LogWarning ("SelectChannelAndRefreshGoods _curPayMentType != PayMentTabType.CoinsType");
				return;
			}

			// Assigned before the null check, so a null channel clears the current selection as
			// well as showing the no-data text.
			this._selectChannel = channel;
			if (channel == null) {
				Debug.LogError ("SelectChannelAndRefreshGoods channel = null");
				ShowTextNoData (false, true);
				return;
			}

			if (null == list || list.Count == 0) {
				ShowTextNoData (false, true);
			} else {
				ShowTextNoData (false, false);
			}

			// A _paymentType of 2 routes the goods to the card-id panel; any other value uses the
			// common panel.
			if (channel._paymentType == 2) {
				_comPayMent.SetActive(false);
				_cardsPayMent.SetActive(true);
				_cardsGoodsListView.SetGoods (channel, list);
			} else {
                _comPayMent.SetActive(true);
				_cardsPayMent.SetActive(false);
				_comGoodsListView.SetGoods (channel, list);
			}
			// Both steps read _selectChannel, and the null check above guarantees UpdatePopDownBtn
			// can read its _channelName.
			RefreshSelectPopDownChannel ();
			UpdatePopDownBtn ();

			//刷新UI将商品滚动条退到首部
			if (null != _comScrollRect) {
				// A normalized vertical position of 1 is the top of a ScrollRect.
				_comScrollRect.verticalNormalizedPosition = 1f;
			}
		}

		//获取兑换商品列表
		public void SetExchangeListPage(List<DiamondsExchangeGoods> pList){
			if (_curPayMentType != PayMentTabType.ExchangeCoinsType ) {
				Debug.LogWarning ("SelectChannelAndRefreshGoods _curPayMentType != PayMentTabType.ExchangeCoinsType");
				return;
			}

			if(null == pList || pList.Count == 0){
				ShowTextNoData(false ,true);
			}else{
				ShowTextNoData(false ,false);
			}
            // Exchange goods always fill the common list, which RefreshPayTypeUI activated for
            // this tab.
            _comGoodsListView.SetExchangeGoods(pList);

			//刷新UI将商品滚动条退到首部
			if (_comScrollRect != null) {
				_comScrollRect.verticalNormalizedPosition = 1f;
			}
		}

		//刷新支付类型UI界面
		public void RefreshPayTypeUI(PayMentTabType payType){
			// The coin tab does not choose a goods panel here; SelectChannelAndRefreshGoods does
			// that once goods arrive. Other tab values are only stored.
			this._curPayMentType = payType;
			if (PayMentTabType.CoinsType == payType) {
				_diamondParent.SetActive (false);
				_popDownView.SetActive (false);
				_popDownBtn.gameObject.SetActive (true);
				return;
			} 
			
			if (PayMentTabType.ExchangeCoinsType == payType) {
				_popDownView.SetActive (false);
				_diamondParent.SetActive (true);
				_comPayMent.SetActive (true);
				_cardsPayMent.SetActive (false);
				_popDownBtn.gameObject.SetActive (false);
			} 

		}
		

		//初始化下拉菜单视图
		void InitPopDownView(){
			if (_curChannelList == null) {
				return;
			}
			// The template is hidden so it never shows as an entry itself; clones are made from
			// it.
			_popDownListModel.SetActive (false);
			//对比清除旧数据
			while (_popDownItemList.Count < _curChannelList.Count) {
				GameObject obj = UnityEngine.Object.Instantiate (_popDownListModel);
				obj.transform.SetParent(_popDownListParent.transform , false);
				obj.SetActive (false);
				PopDownListItem popDownItem = obj.AddComponent<PopDownListItem> (); 
				popDownItem.Init ();
				_popDownItemList.Add (popDownItem);
			}

			for (int i = 0; i < _popDownItemList.Count; i++) {
				if (i < _curChannelList.Count) {
					_popDownItemList [i].SetChannelInfo (_curChannelList[i]);
					_popDownItemList [i].gameObject.SetActive (true);
				} else {
					_popDownItemList [i].gameObject.SetActive (false);
				}
			}
			// With a single channel there is nothing to switch to, so the arrow is hidden and the
			// button is made non-interactable.
			if (_curChannelList.Count > 1) {
				_popDownArrowIcon.SetActive (true);
				_popDownBtn.interactable = true;
			} else {
				_popDownArrowIcon.SetActive (false);
				_popDownBtn.interactable = false;
			}
		}

		//刷新选择的支付渠道
		void RefreshSelectPopDownChannel(){

			for (int i = 0; i < _popDownItemList.Count; i++) {
				// Each entry is highlighted by comparing its own channel with _selectChannel
				// through CompareWith.
				_popDownItemList [i].SetSelect (_popDownItemList [i]._channel.CompareWith (_selectChannel));
			}
		}

		//刷新下拉菜单按钮
		void UpdatePopDownBtn(){
			if (null == _popDownChannelIcon) {
				return;
			}

			_popDownBtn.gameObject.SetActive (true);
			//设置下拉菜单显示的渠道图标信息
			_popDownChannelIcon.sprite = BaseShopMediator.GetRoomSelectedIcon (_selectChannel._channelName);
			_popDownChannelIcon.SetNativeSize ();
		}
			
		void ShowPopDownView(){

			_popDownNormalIcon.gameObject.SetActive (false);
			_popDownSelectIcon.gameObject.SetActive (true);
			_popDownView.SetActive (true);
		}

		/// <summary>
		/// 关闭下拉菜单
		/// </summary>
		/// <param name="channel"></param>
		public void HidePopDownView(Channel channel = null){
			_popDownNormalIcon.gameObject.SetActive (true);
			_popDownSelectIcon.gameObject.SetActive (false);
			_popDownView.SetActive (false);
			if (channel == null) {
				return;
			}
			if (channel != _selectChannel) {
                HideDataLoading();
				SetSelectChannel (channel);
			}
			
		}

        /// <summary>
        /// 抬起UI移动
        /// </summary>
        /// <param name="item"></param>
        public void PointUpRoomShopMove(PopDownListItem item)
        {
            // An item is highlighted only when its payment type, channel name and business name
            // all equal those of _selectChannel, which must already be set.
            if (item._channel == null)
            {
                item.SetSelect(false);
                return;
            }
            if (item._channel._paymentType == _selectChannel._paymentType &&
              item._channel._channelName == _selectChannel._channelName &&
              item._channel._businessName == _selectChannel._businessName)
            {
                item.SetSelect(true);
                return;
            }
            item.SetSelect(false);
        }

        /// <summary>
        /// 清除账户卡密信息表
        /// </summary>
        public void ClearInputFieldText()
        {
            Debug.Log("ClearInputFieldText");
            if (null != _inputField)
                _inputField.text = "";
        }


        public void RefreshGoodsTextColor()
        {
            // Only the common goods list is refreshed.
            if (null != _comGoodsListView)
                _comGoodsListView.RefreshGoodsTextColor();
        }

        #region 界面动画
        //进入界面的动画名字
        string _appearAnimName = "PfbStoreUI_Appear";
        //退出界面的动画名字
        string _disappearAnimName = "PfbStoreUI_Disappear";

        /// <summary>
        /// 播放玩家界面出现动画
        /// </summary>
        void _PlayEnterAniamtion()
        {
            if (null != _anim)
            {
                _anim.Play(_appearAnimName);
            }
        }

        /// <summary>
        /// True for screens wider than 2:1: 2400x1080 gives 2.22 and qualifies, while 1920x1080
        /// gives 1.78 and does not.
        /// </summary>
        bool IsAdaptRotation()
        {
            float width = Screen.width;
            float height = Screen.height;

            return (width / height > 2f);
        }

        void InitAnimName()
        {
            
            // On wide screens the store panel is re-anchored and moved to x 483 and y _storeUIPosY
            // (0 by default), and the "2" clip variants are used.
            if (IsAdaptRotation())
            {
                _storeUI.GetComponent<RectTransform>().anchorMin = _storeUIAnchorMin;
                _storeUI.GetComponent<RectTransform>().anchorMax = _storeUIAnchorMax;
                

                Vector3 Anchored = _storeUI.GetComponent<RectTransform>().anchoredPosition3D;
                Anchored.x = _storeUIPosX;
                Anchored.y = _storeUIPosY;
                _storeUI.GetComponent<RectTransform>().anchoredPosition3D = Anchored;

                _appearAnimName = "PfbStoreUI_Appear2";
                _disappearAnimName = "PfbStoreUI_Disappear2";

            }
            else
            {
                _appearAnimName = "PfbStoreUI_Appear";
                _disappearAnimName = "PfbStoreUI_Disappear";
            }

        }


        #endregion

        /// <summary>
        /// Only used by the wide-screen branch of InitAnimName; min and max share the same x, so
        /// the anchor is a vertical line spanning the full height.
        /// </summary>
        Vector2 _storeUIAnchorMin = new Vector2(0.6666111f, 0);
        Vector2 _storeUIAnchorMax = new Vector2(0.6666111f, 1);

        float _storeUIPosX = 483f;
        float _storeUIPosY;

        public Vector3 GetRoomShopPosition()
        {
            return _storePosition;
        }

        /// <summary>
        /// Parallel lists: _arrTab[i] is the tab object and _arrTabItems[i] its highlight view.
        /// </summary>
        List< GameObject> _arrTab = new List<GameObject>();
        List<DownTabItemView> _arrTabItems = new List<DownTabItemView>();

        /// <summary>
        /// itemview
        /// </summary>
        class DownTabItemView : UIView
        {
            public GameObject _goNormal;
            public GameObject _goHightLight;

            /// <summary>
            /// Looks up both child states; SetSelect skips either one that was not found.
            /// </summary>
            protected override void Awake()
            {
                _goHightLight = GetChildGameObject("Image_Highlight");
                _goNormal = GetChildGameObject("Text_Normal");
            }

            public void SetSelect(bool bShow)
            {
                if (null != _goNormal)
                    _goNormal.SetActive(!bShow);

                if (null != _goHightLight)
                    _goHightLight.SetActive(bShow);
            }

        }

        #region 加载数据
        /// <summary>
        /// Hides the no-data text and shows the loading object, if it was found in Init.
        /// </summary>
        public override void ShowDataLoading(bool isShowMask = false, Vector3 position = new Vector3(), float waitTime = 0.5f)
        {
            if(loadingView != null){
				ShowTextNoData (isShowMask, false);
				loadingView.SetActive (true);
			}
        }

        public override void HideDataLoading(bool isStrongTurn = false)
        {
            if(loadingView != null){
				loadingView.SetActive(false);
			}
        }

        public void UpdateDiamondsText()
        {
            if (_diamondText != null)
            {
                // Shows the diamond count held by UserInfoManager at the time of the call.
                _diamondText.text = UserInfoManager.Instance()._selfBaseInfo._diamondsCount.ToString();
            }
         }
        #endregion

		public void ClearAllItem(){
			// Clears only the common goods list, not the card panel's list.
			_comGoodsListView.ClearAllItem ();
		}
	}

    /// <summary>
    /// Tab control that plays the tab switch sound only when the base release handler reports
    /// success, and returns the base result unchanged.
    /// </summary>
    public class AudioTabControl : BaseTabControl
    {
        protected override bool onItemOnUp(int index)
        {
            bool result = base.onItemOnUp(index);
            if (result)
            {
                SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn", playAtSameTime: true);
            }
            return result;
        }
    }
}
