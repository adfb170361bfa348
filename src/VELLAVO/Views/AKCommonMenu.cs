/*
 * Drives the in-room top menu. Init reads the screen size, instantiates the button prefab and the
 * signal indicator, sets the shop discount badge and wires the button clicks. After a 1.2 second
 * delay it dispatches requests for the activity red point count and the free award info. Each
 * click plays the same sound, dispatches its own view event and then "RoomCommonClickBtnEvent".
 * Init must run before the public methods, because it creates _menuButtons and finds the
 * animations.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Timers;
using System.Collections.Generic;
using System.Collections;
using VELLAVO.Basement;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.CtrlEvent;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.context.api;
using VELLAVO.ApiModel;
using VELLAVO;

namespace VELLAVO.Views
{
	public class AKCommonMenu : UIBaseView
	{
		private const string C_PARENT_BTN = "Panel";
		private const string C_PARENT_SIGNAL = "Panel/PanelSignal";

		private const string C_RES_BUTTONS = "PfbCommonMenuBtns";
		private const string C_RES_SIGNAL = "WifiSignal";

		private const string C_MENU_COUNTDOWN_KEY = "C_MENU_COUNTDOWN_KEY";
		//赠送筹码倒计时key

		private const string C_OPEN_TASK  = "Task_Highlight";
		private const string C_CLOSE_TASK = "Task_Normal";

        /// <summary>
        /// Delay before Request sends its two dispatches.
        /// </summary>
        private const float C_EnterRoomAniTime = 1.2f;

		/// <summary>
		/// Set by FinishLoginRewardCountDownCallBack and read by UpdateTaskBookAniState to choose
		/// the highlight clip.
		/// </summary>
		public bool bCanGetloginReward{ get; set; }
		// 离开房间有弹框后再获取免费奖励信息

		internal const string ApplyRefreshFreeAwardInfo = "ApplyRefreshFreeAwardInfo";
		//请求刷新免费领取数值

		private float _width = 1280f;
		/// <summary>
		/// These are defaults only; Init replaces both with the real screen size before AdaptUI
		/// reads their ratio.
		/// </summary>
		private float _height = 720f;
		//抬头组件
		private AKMenuBtnAdapt _menuButtons;
        /// <summary>
        /// Tip animation under the Mall button, found in AddBtnListener and shown by
        /// ShowOutRoomTip.
        /// </summary>
        private Animation _outRoomTipAnim;

        public RoomChestEnterButtonView _chestEnterButtonView;

        private Animation _aniTaskBook;
		/// <summary>
		/// Read by UpdateTaskBookAniState; any value above zero highlights the task button.
		/// </summary>
		public int _actRedPointCount{ get; set; }
		// 活动红点数
    
		public void Init()
		{
			_width = Screen.width; 
			_height = Screen.height;
            
            // Order matters: LoadAsset creates and names the button prefab, so the
            // "Panel/PfbCommonMenuBtns/..." paths used by SetShopDiscountStatus and AddBtnListener
            // resolve only after it runs.
            LoadAsset();
            SetShopDiscountStatus();
            AddBtnListener();

			StartCoroutine(Request ());
		}

		public void StartOutRoomTipAnim()
		{
			// Needs AddBtnListener to have found the Mall button's tip first; otherwise
			// _outRoomTipAnim is still null.
			StartCoroutine(ShowOutRoomTip());
		}

		public void ShowRightButtons()
		{
			_menuButtons.ShowRightButtons();
		}

        //加载抬头游戏
        private void LoadAsset()
		{
			//抬头资源
			Transform parentButton = transform.Find (C_PARENT_BTN);
			if (parentButton != null) 
			{
				GameObject buttonObj = GameObjectPool.CreateChildObj (C_RES_BUTTONS, parentButton);
				if (buttonObj != null)
				{
					// Fixes the instance name so that child paths starting with
					// "Panel/PfbCommonMenuBtns" can find it.
					buttonObj.name = C_RES_BUTTONS;
					buttonObj.AddComponent<UIRectStretchHelper>();
					_menuButtons = buttonObj.AddComponent<AKMenuBtnAdapt>();
					_menuButtons.Init();
					
				}
			}

			//网络信号资源
			Transform parentSignal = transform.Find(C_PARENT_SIGNAL);
			if (parentSignal != null) 
			{
				GameObject signalObj = GameObjectPool.CreateChildObj (C_RES_SIGNAL, parentSignal);
				signalObj.SetActive(true);
				AdaptUI (parentSignal);
			}
		}
        
		private void AdaptUI(Transform signalParent)
		{
			// Only screens wider than 2:1, such as 2340 by 1080 (about 2.17), move the signal
			// panel to a fixed anchor and offset. Other screens keep the prefab layout.
			if ((_width / _height) > 2f) {
				(signalParent.GetComponent<RectTransform> ()).anchorMin = new Vector2 (0.2846945f, 1.0f);
				(signalParent.GetComponent<RectTransform> ()).anchorMax = new Vector2 (0.2846945f,1.0f);
				Vector3 pos = (signalParent.GetComponent<RectTransform> ()).anchoredPosition3D;
				pos.x = -373.5f;
				pos.y = -106.899f;
				(signalParent.GetComponent<RectTransform> ()).anchoredPosition3D = pos;
			}
		}

		public void SetShopDiscountStatus()
		{
			ShopDiscountInfo shopDiscountInfo = UserInfoManager.Instance()._shopDiscountInfo;
			GameObject disCountObj = GetChildGameObject ("Panel/PfbCommonMenuBtns/Panel/Button_Mall/Image_Menu/Image_Discount_Bg");

			// With no discount data the badge is hidden; a value that fails to parse leaves the
			// badge as it was.
			if (shopDiscountInfo == null) {
				disCountObj.SetActive (false);
			} else {
				int discountValue = 0;

                if (int.TryParse(shopDiscountInfo._discount, out discountValue)) {
                    // A discount of "20" makes the badge read "+20%"; zero or a negative value
                    // hides it.
                    if (discountValue > 0) {
                        GetChildUIText ("Panel/PfbCommonMenuBtns/Panel/Button_Mall/Image_Menu/Image_Discount_Bg/Text_Number").text = StringBuilderHelper.GetPathString (new string[] {"+", shopDiscountInfo._discount, "%"});
                        disCountObj.SetActive (true);
                    } else {
                        disCountObj.SetActive (false);
                    }
                }
			}
		}

        //增加按钮监听
        private void AddBtnListener()
        {
			Button btn = GetChildUIButton("Panel/PfbCommonMenuBtns/Panel/Button_Menu");
			if (btn != null) 
			{
                btn.onClick.AddListener(
					() => {
						OnMenuClick();
					}
				);
			}

			btn = GetChildUIButton("Panel/PfbCommonMenuBtns/Panel/Button_Mall");
			if (btn != null) 
			{
                btn.onClick.AddListener(
					() => {
						OnMallClick();
					}
				);

                _outRoomTipAnim = btn.transform.Find("Image_Tips_Bg").GetComponent<Animation>();
			}

			btn = GetChildUIButton("Panel/PfbCommonMenuBtns/Panel/Button_Record");
			if (btn != null) 
			{
                btn.onClick.AddListener(
					() => {
						OnRecordClick();
					}
				);
			}

			btn = GetChildUIButton("Panel/PfbCommonMenuBtns/Panel/Button_Chat");
			if (btn != null) 
			{
                btn.onClick.AddListener(
					() => {
						OnChatClick();
					}
				);
			}

			btn = GetChildUIButton("Panel/PfbCommonMenuBtns/Panel/Button_TreasureBox");
            // Attaches and initializes the chest entry component on the treasure box button before
            // its click is wired.
            _chestEnterButtonView = btn.gameObject.AddComponent<RoomChestEnterButtonView>();
            _chestEnterButtonView.Init();
            if (btn != null) 
			{
                btn.onClick.AddListener(
					() => {
						OnChestClick();
					}
				);
			}

			btn = GetChildUIButton("Panel/PfbCommonMenuBtns/Panel/Button_Task");
			if (btn != null) 
			{
                btn.onClick.AddListener(
					() => {
						OnTaskClick();
					}
				);

				// The task button's own Animation, which UpdateTaskBookAniState drives.
				_aniTaskBook = btn.GetComponent<Animation> ();
			}		
        }

		private IEnumerator Request()
        {
            yield return Yielders.GetWaitForSeconds(C_EnterRoomAniTime);

			Dispatcher.Dispatch("ApplyActRedPointCount");

			Dispatcher.Dispatch(ApplyRefreshFreeAwardInfo);
        }

		public void UpdateTaskBookAniState()
		{
			// Skips when the task button has no Animation or is inactive, so a hidden button keeps
			// its current clip.
			if (null == _aniTaskBook || !_aniTaskBook.gameObject.activeSelf) {
				return;
			}

			if (bCanGetloginReward || _actRedPointCount > 0) {
				_aniTaskBook.Play (C_OPEN_TASK);
			} else {
				_aniTaskBook.Play (C_CLOSE_TASK);
			}
		}
        
		private AnimationClip GetClip(Animation ani, string clipName)
		{
			// Returns null for a missing Animation or an empty clip name, without calling GetClip.
			if ((null == ani) || string.IsNullOrEmpty(clipName)) {
				return null;
			}

			return ani.GetClip (clipName);
		}

		//打开菜单
		private void OnMenuClick()
		{
			SoundManager.Instance ().PlayActionSound ("CommonSliderOpenPopWindow", 0.0f, true);
			Dispatcher.Dispatch("AKMenuSwitch");

			Dispatcher.Dispatch ("RoomCommonClickBtnEvent");
		}

		//打开聊天
		private void OnChatClick()
		{
			SoundManager.Instance ().PlayActionSound ("CommonSliderOpenPopWindow", 0.0f, true);
			// Passes ChatType as the payload; OnExpressionClick sends the same event with
			// ChatType.Expression.
			Dispatcher.Dispatch("AKShowChatView", (object)ChatType.QuickQuotations);
			Dispatcher.Dispatch ("RoomCommonClickBtnEvent");
		}

		//打开表情聊天
		private void OnExpressionClick()
		{
			SoundManager.Instance ().PlayActionSound ("CommonSliderOpenPopWindow", 0.0f, true);
			Dispatcher.Dispatch("AKShowChatView", (object)ChatType.Expression);
			Dispatcher.Dispatch ("RoomCommonClickBtnEvent");
		}

		//打开商城
		private void OnMallClick()
		{
			SoundManager.Instance ().PlayActionSound ("CommonSliderOpenPopWindow", 0.0f, true);
			Dispatcher.Dispatch("AKShowRoomShop");
			// Mall, record and task clicks also hide the right-side buttons; menu, chat and chest
			// clicks leave them as they are.
			_menuButtons.HideRightButtons();
			Dispatcher.Dispatch ("RoomCommonClickBtnEvent");
		}

		//打开记录
		private void OnRecordClick()
		{
			SoundManager.Instance ().PlayActionSound ("CommonSliderOpenPopWindow", 0.0f, true);
			Dispatcher.Dispatch("ShowGameRecordView");
			_menuButtons.HideRightButtons();
			Dispatcher.Dispatch ("RoomCommonClickBtnEvent");
		}

		//打开任务活动
		private void OnTaskClick()
		{
			SoundManager.Instance ().PlayActionSound ("CommonSliderOpenPopWindow", 0.0f, true);
			Dispatcher.Dispatch("AKShowActivityView");
			_menuButtons.HideRightButtons();
			Dispatcher.Dispatch ("RoomCommonClickBtnEvent");
		}

		//打开宝箱
		private void OnChestClick()
		{
			SoundManager.Instance ().PlayActionSound ("CommonSliderOpenPopWindow", 0.0f, true);
			Dispatcher.Dispatch("ShowChestView");
			Dispatcher.Dispatch ("RoomCommonClickBtnEvent");
		}

		//刷新免费倒计时按钮状态
		public void FinishLoginRewardCountDownCallBack()
		{
			// Marks the reward as available and refreshes the task animation at once.
			bCanGetloginReward = true;
			UpdateTaskBookAniState ();
		}

        private IEnumerator ShowOutRoomTip()
        {
            _outRoomTipAnim.gameObject.SetActive(true);
            _outRoomTipAnim.Play();

            // The tip stays visible for five seconds before it is hidden.
            yield return Yielders.GetWaitForSeconds(5f);

            _outRoomTipAnim.gameObject.SetActive(false);
        }
	}
}
