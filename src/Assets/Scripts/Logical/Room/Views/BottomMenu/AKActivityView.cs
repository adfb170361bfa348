/*
 * Full-screen activity center panel with a scrolling activity list and a free-award block. Init
 * finds the free-award object and the list, reads the room's small blind, picks fade clips by
 * screen aspect ratio and requests free-award info. FadeIn plays the appear clip and, while
 * m_bNeedRefreshData is set, requests the activity list. SetActivityDetail tags each received item
 * with the room blind and passes the list to the scroll view. If the appear clip is still playing,
 * it keeps the items in detailList until _delayRefreshData runs when the clip ends. OnHide plays
 * the disappear clip and calls FadeOut after it through a DOTween sequence, which OnShow kills if
 * the panel reopens first. Free-award and countdown calls are forwarded to AKFreeAwardInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class AKActivityView : UIView
    {
		private const string C_OBJ_PRIZEINFO = "Panel/Activity_Center/ViewPort/Content/FreeChips";
		private const string C_OBJ_ITEMLIST = "Panel/Activity_Center";
		private const string C_OBJ_PANEL = "Panel";

		private const string C_FADE_OUT_ANIM = "Activity_Table_Disappear";
		private const string C_FADE_OUT_ANIM2 = "Activity_Table_Disappear2";
		private const string C_FADE_IN_ANIM = "Activity_Table_Appear";
		private const string C_FADE_IN_ANIM2 = "Activity_Table_Appear2";
		/// <summary>
		/// Set by UpdateRoomBlind and copied into every activity item in SetActivityDetail.
		/// </summary>
		private long m_RoomBlind = 0;   // 活动田房间ID, 取值为当前场次最小盲注, 默认值为0;
		private float _panelPosY;
		/// <summary>
		/// These anchors and this position are applied to the panel only on screens wider than 2:1,
		/// in InitAnimName.
		/// </summary>
		private Vector2 _panelAnchorMin = new Vector2(0.71f, 0f);
		private Vector2 _panelAnchorMax = new Vector2(0.71f, 1f);
		private float _panelPosX = 416;

        /// <summary>
        /// Starts true, so the first FadeIn requests the list; a non-null list in SetActivityDetail
        /// clears it, and ChangeDataRefreshState can set it again.
        /// </summary>
        private bool m_bNeedRefreshData = true;

		private ScrollView m_ScvActivityItems;
		private AKFreeAwardInfo m_FreeAwardInfo;

		public BaseRoomPopWindow v_PopWin { set; get; }
		public bool v_NeedApplyDetailOnEnable{set;get;}
		public bool NeedChangeRoom { get; set; }
		public long ChangeRoomBlind { get; set; }

		private Animation m_AnimFade;
		private AnimationClip m_ClipFadeIn = null;
		private AnimationClip m_ClipFadeOut = null;
		Sequence m_closeSeq = null;
		
        public void Init()
        {
			_popUpViewType = PopUpViewType.FullScreenType;

			// The Button on the view's own root closes the panel: it plays the close sound and
			// runs OnHide.
			Button btnClose = GetComponent<Button>();
			if(btnClose != null)
			{
				btnClose.onClick.AddListener(delegate{
					SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f);
					OnHide();
				});
			}
			Transform trans = transform.Find(C_OBJ_PRIZEINFO);
			if(trans != null)
			{
				trans.gameObject.SetActive(true);
				// AKFreeAwardInfo is added at runtime to the FreeChips object, which is also
				// forced active.
				m_FreeAwardInfo = trans.gameObject.AddComponent<AKFreeAwardInfo>();
				m_FreeAwardInfo.Init();
			}
			trans = transform.Find(C_OBJ_ITEMLIST);
			if(trans != null)
			{
				m_ScvActivityItems = trans.GetComponent<ScrollView>();
				if (null != m_ScvActivityItems) {
					m_ScvActivityItems.Init();
				}
				// The list's world position is taken once here and returned by
				// GetActivityCenterPosition.
				m_activityPosition = trans.transform.position;
				m_scrollRect = trans.GetComponent<ScrollRect>();
			}

			// v_PopWin must already be set for the blind to be read; otherwise m_RoomBlind stays
			// 0.
			this.UpdateRoomBlind();
			m_AnimFade = GetComponent<Animation>();
			_panel = GetChildGameObject(C_OBJ_PANEL);
			InitAnimName();
			dispatcher.Dispatch("ApplyFreeAwardInfo");
			
        }

        /// <summary>
        /// True for screens wider than 2:1. For example, 2340x1080 gives about 2.17 and returns
        /// true, while 1920x1080 gives about 1.78 and returns false.
        /// </summary>
        bool IsAdaptRotation()
        {
            float height = Screen.height;
            float width = Screen.width;
            float aspectRatio = width / height;
            return aspectRatio > 2f;
        }

		/// <summary>
		/// On wide screens the panel is anchored at x 0.71 over the full height, placed at
		/// (_panelPosX, _panelPosY), and the "2" clip variants are used; otherwise the standard
		/// clips are used. Without an Animation component the clips stay null and the open and
		/// close delays become 0.
		/// </summary>
		private void InitAnimName()
        {
            if (IsAdaptRotation())
            {
                if (m_rectPanel == null)
                {
                    m_rectPanel = _panel.GetComponent<RectTransform>();
                }
                if (m_rectPanel != null)
                {
                    m_rectPanel.anchorMin = _panelAnchorMin;
                    m_rectPanel.anchorMax = _panelAnchorMax;
                    Vector3 vec3 = m_rectPanel.anchoredPosition3D;
                    vec3.x = _panelPosX;
                    vec3.y = _panelPosY;
                    m_rectPanel.anchoredPosition3D = vec3;
                }

                if (m_AnimFade == null)
                {
                    return;
                }

                m_ClipFadeIn = m_AnimFade.GetClip(C_FADE_IN_ANIM2);
                m_ClipFadeOut = m_AnimFade.GetClip(C_FADE_OUT_ANIM2);
            }
            else if(m_AnimFade != null)
				{
					m_ClipFadeIn = m_AnimFade.GetClip(C_FADE_IN_ANIM);
					m_ClipFadeOut = m_AnimFade.GetClip(C_FADE_OUT_ANIM);
					
			}

			}
        GameObject _panel;
        private RectTransform m_rectPanel;
        private ScrollRect m_scrollRect;
		
		void _reachToTop()
		{
			if(null == m_scrollRect)
			{
				return;
			}
			// Scrolls to the top only when the list is not already there.
			if(!Mathf.Approximately(m_scrollRect.verticalNormalizedPosition,1))
            m_scrollRect.verticalNormalizedPosition = 1;
		}

        public void UpdateRoomBlind()
        {
            // If the desk or room info is not there yet, the previous blind is kept.
            if (v_PopWin == null || v_PopWin._gameDesk == null || v_PopWin._gameDesk.v_RoomInfo == null)
            {
                return;     // 游戏还没有执行 
            }
            this.m_RoomBlind = v_PopWin._gameDesk.v_RoomInfo._roomSmallBlind;
        }
        public long GetCurRoomBlind()
        {
            return this.m_RoomBlind;
        }
		
		/// <summary>
		/// Buttons are re-enabled and the appear clip starts before data is requested, so a reply
		/// that arrives during the clip is held back by _bPlayingEnterAni.
		/// </summary>
		public override void FadeIn()
        {
            base.FadeIn();
			RefreshBtnEnble(true);
			OnShow();

			//刷新活动数据
			if(m_bNeedRefreshData)
			{
				// The list and red point requests go out only while m_bNeedRefreshData is true.
				dispatcher.Dispatch("AK_ApplyGetActivityListInfo");
				dispatcher.Dispatch("ApplyActRedPointCount");
			}
			
			dispatcher.Dispatch("HideRoomGuide");

			_reachToTop();

			SetFreeAwardInfo();
        }

		public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
			dispatcher.Dispatch("ShowRightMenuButtons");
        }

		public bool GetIsGaming()
        {
            if (null == v_PopWin || null == v_PopWin._gameDesk)
            {
                return false;
            }
			return v_PopWin._gameDesk.IsGaming;
        }

		public void ChangeDataRefreshState(bool bNeedRefresh)
		{
			m_bNeedRefreshData = bNeedRefresh;
		}

		public void SetActivityDetail(List<AKActivityDetail> pListDetail)
		{
			if (null == m_ScvActivityItems)
			{
				Debug.LogError("AkActivityView.SetActivityDetail,m_ScvActivityItems is null");
				
				return;
			}

			if (detailList == null)
			{
				detailList = new List<object>();
			}
			else
			{
				detailList.Clear();
			}
			
			// A null list shows an empty data source and keeps the refresh flag set, so the next
			// FadeIn asks again.
			if (pListDetail == null)
			{
				Debug.Log("AkActivityView.SetActivityDetail,pListDetail is null");
				m_ScvActivityItems.SetDataSource(detailList);
				return;
			}

			ChangeDataRefreshState(false);
			
			foreach (AKActivityDetail detail in pListDetail)
			{
				detail.m_curRoomBlind = this.m_RoomBlind;
				detailList.Add(detail);
			}

			// During the appear clip the items stay in detailList, and _delayRefreshData passes
			// them on when the clip ends.
			if (_bPlayingEnterAni)
			{
				Debug.Log("AkActivityView.SetActivityDetail,is playingFadeInAni");
				return;
			}
			m_ScvActivityItems.SetDataSource(detailList);
			// The list is cleared after it is handed over, so _delayRefreshData finds it empty and
			// does not pass it a second time.
			detailList.Clear();
		}

		IList<object> detailList;
		List<CommonRewardInfo> _rewardInfolist;
        //显示活动领取奖励成功的界面

        public void ShowTakeActivityAwardSuccess(int pItemIndex)
		{
			if(m_ScvActivityItems == null)
			{
				return;
			}
			// The item at the index is cast to AKActivityDetail; a null item shows nothing.
			AKActivityDetail currentDetail = (AKActivityDetail)m_ScvActivityItems.GetItemData(pItemIndex);
			if(currentDetail == null)
			{
				return;
			}
				// The same list is reused for every claim, so each call replaces the previous
				// entries.
				if(_rewardInfolist == null)
				{
					_rewardInfolist = new List<CommonRewardInfo>();
				}
				else
				{
					_rewardInfolist.Clear();
				}

				CommonRewardInfo rewardInfo =new CommonRewardInfo();
				rewardInfo.m_type = currentDetail.m_type;
				rewardInfo.m_url = currentDetail.m_iconUrl;
				rewardInfo.m_desc = currentDetail.m_rewardName;
				rewardInfo.count = currentDetail.rewardCount;

				// The enum fields are stored as ints in the reward entry.
				rewardInfo.roleCardType = (int)currentDetail.roleCardType;
				rewardInfo.roleCardTime = currentDetail.roleCardTime;
				rewardInfo.roleCardRound = currentDetail.roleCardRound;
				rewardInfo.m_matLevel = (int)currentDetail.matLevel;
				_rewardInfolist.Add(rewardInfo);
				// A second entry is added only when the item reports haveTwoReward.
				if(currentDetail.haveTwoReward)//第二个奖励
				{
					CommonRewardInfo rewardInfo2 = new CommonRewardInfo();
					rewardInfo2.m_type = currentDetail.m_type2;
					rewardInfo2.m_url = currentDetail.m_iconUrl2;
					rewardInfo2.m_desc = currentDetail.m_rewardName2;
					rewardInfo2.count = currentDetail.rewardCount2;

					rewardInfo2.roleCardType = (int)currentDetail.roleCardType2;
					rewardInfo2.roleCardTime = currentDetail.roleCardTime2;
					rewardInfo2.roleCardRound = currentDetail.roleCardRound2;
					rewardInfo2.m_matLevel = (int)currentDetail.matLevel2;
					_rewardInfolist.Add(rewardInfo2);
				}
				CommonRewardWindow rewardWin =new CommonRewardWindow();
				rewardWin.m_rewardList = _rewardInfolist;
				// The window itself is opened by whoever handles "ShowReceiveRewardView".
				dispatcher.Dispatch("ShowReceiveRewardView", rewardWin);
		}

        //设置免费奖励
        public void SetFreeAwardInfo()
        {
			// This and each forwarding method below do nothing when the FreeChips object was not
			// found in Init.
			if(m_FreeAwardInfo != null)
			{
				m_FreeAwardInfo.RefreshInfo();
			}
        }

        //刷新倒计时
		public void OnCountDownUpdateCallback(int curCountDownSecs)
		{
			if(m_FreeAwardInfo != null)
			{
				m_FreeAwardInfo.OnCountDownUpdateCallback(curCountDownSecs);
			}
		}

		public void OnCountDownEndCallback()
		{
			if(m_FreeAwardInfo != null)
			{
				m_FreeAwardInfo.OnCountDownEndCallback();
			}
		}

        public void PlayRollAnim(string chip)
        {
			if(m_FreeAwardInfo != null)
			{
				m_FreeAwardInfo.PlayRollAnim(chip);
			}
        }

		////开宝箱结束
		public void ShowTakeFreeAwardResult(long chipCount)
		{
			if(m_FreeAwardInfo != null)
			{
				m_FreeAwardInfo.ShowTakeAwardSuccess(chipCount);
			}
		}

		public Vector3 GetActivityCenterPosition()
		{
			return m_activityPosition;
		}
	 	private Vector3 m_activityPosition = Vector3.zero;

		#region 蛇形动画bug:快速开关会出现提前开始和结束的异常情况。
		/// <summary>
		/// Set while the appear clip plays; cleared by _delayRefreshData and by OnHide.
		/// </summary>
		bool _bPlayingEnterAni = false;
		
		private void OnShow()
		{
			if (m_closeSeq != null)
			{
				// A pending close is killed without running its callback, so a quick reopen is not
				// closed by the earlier OnHide.
				m_closeSeq.Kill(false);
				m_closeSeq = null;
			}
			AppearAnimarion();
			
		}
		
		public void OnHide()
		{
			HideDataLoading(false);
			
			// With no fade-out clip the delay is 0, so the close callback does not wait for any
			// animation.
			float closeTime = 0;
			if (null != m_AnimFade && null != m_ClipFadeOut) {
				m_AnimFade.clip = m_ClipFadeOut;
				m_AnimFade.Play();
				closeTime = m_ClipFadeOut.length;
			}
			
			if (gameObject.activeInHierarchy) //DOTween 问题
			{
				// The sequence is stored so that OnShow can cancel it.
				m_closeSeq = DG.Tweening.DOTween.Sequence();
				m_closeSeq.AppendInterval(closeTime);
				m_closeSeq.AppendCallback(()=>{
					OnCloseAnimFinish();
				});
			}
			else
			{
				OnCloseAnimFinish();
			}
			
			// Cleared here so that a list arriving after OnHide is not kept waiting in detailList.
			_bPlayingEnterAni = false;
			
		}
		
		void OnCloseAnimFinish()
		{
			// FadeOut(false) keeps the object, and the override dispatches "ShowRightMenuButtons".
			FadeOut(false);
			m_closeSeq = null;
		}
		
		void AppearAnimarion(){
			// The refresh delay equals the fade-in clip length, or 0 when no clip is found; an
			// inactive object refreshes at once.
			float playTime = 0;
			if (null != m_AnimFade && null != m_ClipFadeIn) {
				m_AnimFade.clip = m_ClipFadeIn;
				m_AnimFade.Play();
				playTime = m_ClipFadeIn.length;
				_bPlayingEnterAni = true;
			}
			if (this.gameObject.activeInHierarchy) {
				Debug.Log("AkActivity.AppearAnimarion,NeedDelayRefreshData");
				Sequence delayRefreshSeq = DG.Tweening.DOTween.Sequence();
				delayRefreshSeq.AppendInterval(playTime);
				delayRefreshSeq.AppendCallback(()=>{
					_delayRefreshData();
				});
			} else {
				_delayRefreshData();
			}
		}
		
		void _delayRefreshData()
		{
			// The flag is cleared before the checks, so a later SetActivityDetail passes its items
			// straight through even when nothing is stored.
			_bPlayingEnterAni = false;
			
			if (null == m_ScvActivityItems)
			{
				Debug.LogError("AkActivity.DelayRefreshData,m_ScvActivityItems is null");
				
				return;
			}
			
			if (detailList == null || detailList.Count == 0)
			{
				Debug.Log("AkActivity.DelayRefreshData,detailList count is 0");
				
				return;
			}
			
			m_ScvActivityItems.SetDataSource(detailList);
			detailList.Clear();
		}
		#endregion

		/// <summary>
		/// Enables or disables the free-award button and every award button in the list; the list
		/// is cast to AKActivityScrollView for this.
		/// </summary>
		public void RefreshBtnEnble(bool isShow)
		{
			if (m_FreeAwardInfo != null)
			{
				m_FreeAwardInfo.RefreshBtnEnble(isShow);
			}
			if (m_ScvActivityItems != null)
			{
				(m_ScvActivityItems as AKActivityScrollView).RefrshAllAwardBtnEnble(isShow);
			}
		}
    }
}
