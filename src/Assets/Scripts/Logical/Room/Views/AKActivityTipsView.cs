/*
 * Shows activity progress tips one at a time in a pop-up built from the Activity_Table_Pop prefab.
 * Items enter a queue through AddTips. A tip is dequeued only when neither the display coroutine
 * nor the fade-out coroutine is running; its texts, image and progress ring are then filled and
 * the fade-in clip plays. After 3 seconds the fade-out starts, and when that clip's length has
 * passed the pop-up is hidden and the next tip is shown. The claim button dispatches
 * "TipsTakeAward" with the current item, and ShowTakeAwardSuccess later builds the reward list for
 * a receive window. Init must run first, because every UI reference is looked up there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Common;

namespace VELLAVO.Views
{
	public class AKActivityTipsView : UIView
	{
		/// <summary>
		/// Name of the child prefab loaded in Init; it is also the first segment of every child
		/// path looked up there.
		/// </summary>
		private const string C_RES_ACTIVITY_TIPS = "Activity_Table_Pop";
		private const string C_BTN_TAKE_AWARD = "";
		private const string C_ANIM_FADE_IN = "Activity_Table_Pop_Enter";
		private const string C_ANIM_FADE_OUT = "Activity_Table_Pop_Out";
		/// <summary>
		/// Seconds a tip stays fully shown before its fade-out begins.
		/// </summary>
		private const float C_TIPS_EXIST_TIME = 3f;
		private const float C_MAX_WAIT_TIME = 0f;

		private GameObject m_RootTips;
		/// <summary>
		/// The tip shown most recently; both the claim button and ShowTakeAwardSuccess read it, and
		/// it keeps its value after the pop-up hides.
		/// </summary>
		private AKGameActivityTipIItem m_CurActivityDetail;
		private Text m_TextDes;
		private Text m_TextTitle;
		private Text m_TextAward;
		private Image m_ImgAward;

		private Animation m_AnimFade;
		private AnimationClip m_ClipFadeIn;
		private AnimationClip m_ClipFadeOut;
		/// <summary>
		/// Tips still waiting; the tip on screen has already been dequeued.
		/// </summary>
		private Queue<AKGameActivityTipIItem> m_QueDetails = new Queue<AKGameActivityTipIItem>();
		private List<CommonRewardInfo> rewardInfolist = new List<CommonRewardInfo>();
		/// <summary>
		/// Non-null while a tip is in its display time; together with m_CorFadeOut it tells AddTips
		/// the pop-up is busy.
		/// </summary>
		private Coroutine m_CorTipsExist;
		private Coroutine m_CorFadeOut;

		//进度奖励
		private Button btnGetAward;

        private GameObject goProgress;
        private Image imgProgress;
        private RectTransform m_rectProgress2;
		private Text textProgress;

		private RectTransform m_RectAwardProgress;
		private GameObject m_Image_Progress_Mask;

		private AkActivityTipRewardView m_rewardReceviewView;
		public void Init()
		{
			m_RootTips = this.LoadChildGameObjSync(C_RES_ACTIVITY_TIPS, false);
			if(m_RootTips != null)
			{
				m_TextTitle = this.GetChildUIText("Activity_Table_Pop/Text_Activity_Name");
				m_TextDes = this.GetChildUIText("Activity_Table_Pop/Text_Activity_Describe");
				m_TextAward = this.GetChildUIText("Activity_Table_Pop/Reward/Text_Chip");
				m_ImgAward = this.GetChildUIImage("Activity_Table_Pop/Reward/Image_Chip");

				btnGetAward = this.GetChildUIButton("Activity_Table_Pop/Button_GetAward");

				goProgress = this.GetChildGameObject("Activity_Table_Pop/Progress");
				imgProgress = this.GetChildUIImage("Activity_Table_Pop/Progress/Image_Progress_1");
				this.textProgress = this.GetChildUIText("Activity_Table_Pop/Progress/Text_Progress");
				this.m_RectAwardProgress = this.GetChildUIRectTransform("Activity_Table_Pop/Progress/Progress_2");
				this.m_rectProgress2 = this.GetChildUIRectTransform("Activity_Table_Pop/Progress/Progress_2/Image_Progress_2");
				this.m_Image_Progress_Mask =this.GetChildGameObject("Activity_Table_Pop/Progress/Image_Progress_Mask");

				if (btnGetAward != null)
				{
					btnGetAward.onClick.AddListener(delegate
					{
						this._onClickTaskAward();
					});
				}

				// The fade clips come from the Animation component on the pop-up root; if the
				// component or a clip is missing, the matching fade method returns without playing
				// anything.
				m_AnimFade = m_RootTips.GetComponent<Animation>();
				if(m_AnimFade != null)
				{
					m_ClipFadeIn = m_AnimFade.GetClip(C_ANIM_FADE_IN);
					m_ClipFadeOut = m_AnimFade.GetClip(C_ANIM_FADE_OUT);
				}
			}
			else
			{
				Debug.LogErrorFormat("Cannot find : {0}", C_RES_ACTIVITY_TIPS);
			}
		}

		public void ShowTakeAwardSuccess()
		{
			// Does nothing until at least one tip has been shown.
			if(m_CurActivityDetail != null)
			{
				if (rewardInfolist == null)
				{
					rewardInfolist = new List<CommonRewardInfo>();
				}
				else
				{
					rewardInfolist.Clear();
				}

				// The receive window is loaded on the first successful claim and reused
				// afterwards.
				if (m_rewardReceviewView == null)
				{
					m_rewardReceviewView = this.LoadChildWindowSync<AkActivityTipRewardView>("Activity_Table_Pop_Receive");
					if (m_rewardReceviewView == null)
					{
						Debug.LogError("AKActivityTipsView.ShowTakeAwardSuccess,Get prefab failed");
						return;
					}
					m_rewardReceviewView.Init();
				}

				CommonRewardInfo rewardInfo = new CommonRewardInfo();
				rewardInfo.m_url = m_CurActivityDetail.m_imgUrl;
				rewardInfo.m_desc = m_CurActivityDetail.m_rewardDesc;
				rewardInfolist.Add(rewardInfo);

				// A second reward entry is added only when the second image URL is non-empty; with
				// one URL the window gets one entry.
				if (!string.IsNullOrEmpty(m_CurActivityDetail.m_imgUrl2))
				{
					CommonRewardInfo rewardInfo2 = new CommonRewardInfo();
					rewardInfo2.m_url = m_CurActivityDetail.m_imgUrl2;
					rewardInfo2.m_desc = m_CurActivityDetail.m_rewardDesc2;
					rewardInfolist.Add(rewardInfo2);
				}

				m_rewardReceviewView.RefreshRewardContent(rewardInfolist);
			}
		}

		public void AddTips(AKGameActivityTipIItem pDetail)
		{
			if(m_QueDetails == null || pDetail == null)
			{
				return;
			}

			m_QueDetails.Enqueue(pDetail);
			// Display starts here only if this item is the sole queued one and the pop-up is idle.
			// For example, three tips added while idle: the first is dequeued and shown at once,
			// and the next two wait for _onFadeOutAnimFinish to dequeue them.
			if(m_QueDetails.Count == 1 && m_CorFadeOut == null
				&& m_CorTipsExist == null)
			{
				_updateNewTips();
			}
		}

		public void ShowGetRewardBtn(bool bShow)
		{
			if(null == btnGetAward)
			{
				return;
			}
			btnGetAward.gameObject.SetActive(bShow);
		}

		/// <summary>
		/// Takes one tip off the queue and shows it; an empty queue leaves the pop-up as it is.
		/// </summary>
		private void _updateNewTips()
		{
			if(m_QueDetails == null)
			{
				return;
			}
			
			if (m_QueDetails.Count > 0)
			{
				AKGameActivityTipIItem currentDetail = m_QueDetails.Dequeue();
				
				_refreshInfo(currentDetail);
				_playFadeInAnim();
			}
		}

		/// <summary>
		/// Stops the display timer, drops every queued tip and starts the fade-out; the fade finish
		/// then finds the queue empty.
		/// </summary>
		private void _clearAllTips()
		{
			if(m_CorTipsExist != null)
			{
				StopCoroutine(m_CorTipsExist);
				m_CorTipsExist = null;
			}

			if(m_QueDetails != null)
			{
				m_QueDetails.Clear();
			}

			_playFadeOutAnim();
		}

		private void _refreshInfo(AKGameActivityTipIItem pDetail)
		{
			m_CurActivityDetail = pDetail;
			if(m_TextTitle != null)
			{
				m_TextTitle.text = m_CurActivityDetail.m_title;
			}
			if(m_TextDes != null)
			{
				m_TextDes.text = m_CurActivityDetail.m_desc;
			}
			if(m_TextAward != null)
			{
				m_TextAward.text = m_CurActivityDetail.m_rewardDesc;
			}
			if(m_ImgAward != null)
			{
				LocalImageLoader.GetInstance().LoadImageTexture(m_ImgAward, m_CurActivityDetail.m_imgUrl,EM_LocalLoaderType.ActivityImg, delegate(Image img, bool ret) {
					if (ret && null != img) {
						img.gameObject.SetActive(true);
					}
					
				});
			}

			// Only exact equality counts as complete. For example, 5 of 5 shows the claim button
			// and hides the ring; 3 of 5 does the opposite.
			bool isCompleteProgress = m_CurActivityDetail.m_taskProgress.Equals(m_CurActivityDetail.m_need);
            ShowGetRewardBtn(isCompleteProgress);
			if (null != goProgress) {
                goProgress.SetActive(!isCompleteProgress);
            }
            // The ring is updated only for an incomplete tip and only when all six ring references
            // were found in Init.
            if (!isCompleteProgress && null != imgProgress && null != textProgress && null != m_RectAwardProgress && null != m_rectProgress2 && m_Image_Progress_Mask != null)
            {
	            float progressFillAmout = 0f;
	            // With a need of zero or less, no division is done and the fill stays 0, leaving
	            // the image's previous fillAmount.
	            if (m_CurActivityDetail.m_need > 0)
	            {
		            progressFillAmout = (float) m_CurActivityDetail.m_taskProgress / m_CurActivityDetail.m_need;
		            imgProgress.fillAmount = progressFillAmout;
	            }

				textProgress.text = string.Format("{0}/{1}", m_CurActivityDetail.m_taskProgress, m_CurActivityDetail.m_need);

				// The marker turns clockwise by the completed fraction of a full turn. For
				// example, 3 of 4 gives 0.75 and -270 degrees; the marker shows only strictly
				// between 0 and 1.
				m_RectAwardProgress.localEulerAngles = new Vector3(0, 0, progressFillAmout * -360);
				m_RectAwardProgress.gameObject.SetActive(progressFillAmout < 1 && progressFillAmout > 0);

				m_rectProgress2.transform.localEulerAngles = new Vector3(0, 0, -90);
				// The mask is shown below half progress: 1 of 4 shows it, 3 of 4 hides it.
				m_Image_Progress_Mask.SetActive(progressFillAmout < 0.5f);
            }

			// The display timer starts for every shown tip, whether or not its progress is
			// complete.
			m_CorTipsExist = StartCoroutine(_delayHideTipsFinish());
		}

		private IEnumerator _delayHideTipsFinish()
		{
			yield return Yielders.GetWaitForSeconds(C_TIPS_EXIST_TIME);
			_playFadeOutAnim();
			// The handle is cleared after the fade-out has started, so m_CorFadeOut now keeps
			// AddTips from starting a new tip.
			m_CorTipsExist = null;
		}

		private void _playFadeInAnim()
		{
			if (null == m_AnimFade || null == m_ClipFadeIn) {
				return;
			}
			
			m_AnimFade.clip = m_ClipFadeIn;
			m_AnimFade.Play();
			if (null == m_RootTips) {
				return;
			}
			
			m_RootTips.SetActive(true);
		}
		
		private void _playFadeOutAnim()
		{
			if (null == m_AnimFade || null == m_ClipFadeOut) {
				return;
			}
			
			m_AnimFade.clip = m_ClipFadeOut;
			m_AnimFade.Play();
			// The finish coroutine waits exactly the fade-out clip's length before hiding the
			// pop-up.
			m_CorFadeOut = StartCoroutine(_onFadeOutAnimFinish(m_ClipFadeOut.length));
		}

		private IEnumerator _onFadeOutAnimFinish(float pTime)
		{
			yield return Yielders.GetWaitForSeconds(pTime);
			m_RootTips.SetActive(false);
			m_CorFadeOut = null;

			// The next tip is dequeued before the count check, so "RoomPopUpFadeOut" is dispatched
			// whenever no further tip is waiting.
			_updateNewTips();
			if (m_QueDetails.Count == 0) {
				dispatcher.Dispatch("RoomPopUpFadeOut", RoomPopUpId.LittleActivity);
			}
		}

		private void _onClickTaskAward()
		{
			// Ignored until a tip has been shown or if the button was not found.
			if (m_CurActivityDetail == null || null == btnGetAward)
			{
				return;
			}

			SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f);
			dispatcher.Dispatch("TipsTakeAward", m_CurActivityDetail);
			
			// The button hides right after dispatch; the next tip's _refreshInfo sets its
			// visibility again.
			ShowGetRewardBtn(false);
		}

		void OnDisable()
		{
			// Disabling stops both coroutines and drops all queued tips; the handles are cleared
			// so AddTips can start a tip again after re-enable.
			this.StopAllCoroutines();
			m_CorTipsExist = null;
			m_CorFadeOut = null;
			if (m_QueDetails == null)
			{
				return;
			}
			
			m_QueDetails.Clear();
		}
	}
}
