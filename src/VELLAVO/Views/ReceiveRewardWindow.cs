/*
 * Implements a reward popup configured through a fluent IRewardWindowInfo built by WindowInfo().
 * Callers chain setters such as Title, RewardCount and OKEvent and pass the result to
 * SetRewardWindowInfo. FadeIn then resets the number animation, plays the show animation, enables
 * the OK button once that finishes and copies the settings onto the widgets. Pressing OK plays the
 * optional number animation, hides the window and dispatches every queued OK event in order.
 * Pressing close dispatches the single cancel event and fades out. The info object is read on each
 * FadeIn and click, so it must be set before the window is shown.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Common;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
	public interface IRewardWindowInfo
	{       
		string _showTitle { get; set; }
 
		string _showContent { get; set; } 

		bool _showCloseBtn { get; set; }

		bool _playMaskAnim { get; set; }

		bool _closeWithoutMask { get; set; }

		bool _playNumAnim { get; set; }

		string _showRewardCount { get; set; }

		List<IEvent> _receiveEvents { get; set; }

		IEvent _cancleEvent { get; set; }

		IRewardWindowInfo Title(string strTile);

		IRewardWindowInfo Content(string strContent);

		IRewardWindowInfo ShowClose(bool isShowClose);

		IRewardWindowInfo PlayMaskAnim(bool playMaskAnim);
		  
		IRewardWindowInfo CloseWithoutMask(bool closeWithoutMask);
 
		IRewardWindowInfo PlayNumAnim(bool playNumAnim);
 
		IRewardWindowInfo RewardCount(string rewardCount);
 
		IRewardWindowInfo CancleEvent(string strEventName, object eventData);

		IRewardWindowInfo OKEvent(string strEventName, object eventData);
	}
}

namespace VELLAVO.Views
{
	public partial class ReceiveRewardWindow : UIView
	{
		private Text _titleText;
		private Button _closeBtn;
		private Button _okBtn;
		private ImageText _number;
		private Animation _numAnimation;
		private Text _contentText;
		private UICurveAnimation _panelAnimation;

		//当前显示的数据数据
		IRewardWindowInfo _rewardWindowInfo;

		/// <summary>
		/// Defaults are mask and number animations on and a normal fade-out; the close button stays
		/// hidden and there are no events until chained setters change them.
		/// </summary>
		public static IRewardWindowInfo WindowInfo()
		{
			return new RewardWindowInfo()
			{
				_playMaskAnim = true,
				_closeWithoutMask = false,
				_playNumAnim = true
			};
		}

		private class RewardWindowInfo : IRewardWindowInfo
		{
			public string _showTitle { get; set; }

			public string _showContent { get; set; }

			public bool _showCloseBtn { get; set; }

			public bool _playMaskAnim { get; set; }

			public bool _closeWithoutMask { get; set; }

			public bool _playNumAnim { get; set; }

			public string _showRewardCount { get; set; }

			public IEvent _cancleEvent { get; set; }

			public List<IEvent> _receiveEvents { get; set; }

			public IRewardWindowInfo Title(string strTile)
			{
				this._showTitle = strTile;
				return this;
			}

			public IRewardWindowInfo Content(string strContent)
			{
				this._showContent = strContent;
				return this;
			}

			public IRewardWindowInfo ShowClose(bool isShowClose)
			{
				this._showCloseBtn = isShowClose;
				return this;
			}

			public IRewardWindowInfo PlayMaskAnim(bool playMaskAnim)
			{
				this._playMaskAnim = playMaskAnim;
				return this;
			}

			public IRewardWindowInfo CloseWithoutMask(bool closeWithoutMask)
			{
				this._closeWithoutMask = closeWithoutMask;
				return this;
			}

			public IRewardWindowInfo PlayNumAnim(bool playNumAnim)
			{
				this._playNumAnim = playNumAnim;
				return this;
			}

			public IRewardWindowInfo RewardCount(string rewardCount)
			{
				this._showRewardCount = rewardCount;
				return this;
			}

			/// <summary>
			/// Keeps one cancel event: the first call creates it, a later call with a name
			/// overwrites its type and data, and an empty name leaves the existing event unchanged.
			/// </summary>
			public IRewardWindowInfo CancleEvent(string strEventName, object eventData)
			{
				if (_cancleEvent == null)
				{
					_cancleEvent = new TmEvent();
				}

				if (!string.IsNullOrEmpty(strEventName))
				{
					_cancleEvent.type = strEventName;
					_cancleEvent.data = eventData;
				}

				return this;
			}

			/// <summary>
			/// Appends one event per named call, so OKEvent("A", x).OKEvent("B", null) dispatches A
			/// with x and then B with no data; an empty name only makes sure the list exists.
			/// </summary>
			public IRewardWindowInfo OKEvent(string strEventName, object eventData)
			{
				if (_receiveEvents == null)
				{
					_receiveEvents = new List<IEvent>();
				}

				if (!string.IsNullOrEmpty(strEventName))
				{
					IEvent evt = new TmEvent();
					evt.type = strEventName;
					evt.data = eventData;
					_receiveEvents.Add(evt);
				}


				return this;
			}
		}
	}
}

namespace VELLAVO.Views
{
	public partial class ReceiveRewardWindow : UIView
	{
		protected override void Awake()
		{
			base.Awake();
			Init();
		}

		public void Init()
		{
			//标题
			_titleText = GetChildUIText("Panel/TitleBG/Title/Text");
			//关闭按钮
			_closeBtn = GetChildUIButton("Panel/CloseBtn");
			_okBtn = GetChildUIButton("Panel/Button");
			_closeBtn.gameObject.AddComponent<ButtonAudio>().audioClipIdx = "CommonClickBtn";
			_okBtn.gameObject.AddComponent<ButtonAudio>().audioClipIdx = "CommonClickBtn";
			//数字
			_number = GetChildGameObject("Panel/Number").AddComponent<ImageText>();
			// ImageText is added above at runtime, while the Animation is expected to already
			// exist on the same object.
			_numAnimation = _number.gameObject.GetComponent<Animation>();
			//文字
			_contentText = GetChildUIText("Panel/Text");
			//面板组动画
			_panelAnimation = GetChildGameObject("Panel").GetComponent<UICurveAnimation>();
			//按钮事件
			_okBtn.onClick.AddListener(OnOK);
			_closeBtn.onClick.AddListener(OnClose);
		}
		
		public void SetRewardWindowInfo(IRewardWindowInfo info)
		{
			this._rewardWindowInfo = info;
		}

		protected void OnOK()
		{
			// Stays disabled until EnableOkBtn runs after the next FadeIn, so repeated clicks
			// cannot start a second coroutine or dispatch the OK events twice.
			_okBtn.interactable = false;
			StartCoroutine(OkClickCoroutine());
		}

		IEnumerator OkClickCoroutine()
		{
			yield return null;
			
			

			if(_rewardWindowInfo._playNumAnim)
			{
				SoundManager.Instance().PlayActionSound("Common_OpenAwardPop");
				_numAnimation.Play();

				// Waits the clip's full length so the count animation finishes before the window
				// hides.
				yield return new WaitForSeconds(_numAnimation.clip.length);
			}
			
			
			if(_rewardWindowInfo._closeWithoutMask)//直接隐藏自己
			{
				// Awaits the panel hide animation instead of fading out, so the events below are
				// dispatched only after it finishes; after FadeOut they follow straight away.
				yield return _panelAnimation.HideAnimation(0f,false);
			}
			else
			{
				FadeOut(false);//隐藏自己
			}
		
			
			if(_rewardWindowInfo != null && _rewardWindowInfo._receiveEvents != null)
			{
				var normalEvents = _rewardWindowInfo._receiveEvents;
				for (int i = 0; i < normalEvents.Count; i++)
				{
					var defaultEvent = normalEvents[i];
					if (defaultEvent.data != null)
					{
						dispatcher.Dispatch(defaultEvent.type, defaultEvent.data);
					}
					else
					{
						dispatcher.Dispatch(defaultEvent.type);
					}
				}
			}
		}

		protected void OnClose()
		{
			if (_rewardWindowInfo != null && _rewardWindowInfo._cancleEvent != null)
			{
				if (_rewardWindowInfo._cancleEvent.data != null)
				{
					dispatcher.Dispatch(_rewardWindowInfo._cancleEvent.type, _rewardWindowInfo._cancleEvent.data);
				}
				else
				{
					dispatcher.Dispatch(_rewardWindowInfo._cancleEvent.type);
				}
			}

			FadeOut(false);
		}

		public override void FadeIn()
		{
			// Play, Rewind, Sample and Stop pose the number at the clip's first frame, so a
			// reopened window does not show the previous end state.
			if (null != _numAnimation)
			{
				_numAnimation.Play();
				_numAnimation.Rewind();
				_numAnimation.Sample();
				_numAnimation.Stop();
			}
			
			
			
			// When this object is inactive in the hierarchy, the UIGroupAnimation on this object
			// runs instead of the panel animation.
			var task = this.gameObject.activeInHierarchy ? _panelAnimation.ShowAnimation(0f) : this.GetComponent<UIGroupAnimation>().ShowAnimation(0f);
			StartCoroutine(EnableOkBtn(task));	
			RefreshView();
		}

		IEnumerator EnableOkBtn(CoroutineSynTask task)
		{
			yield return task;
			_okBtn.interactable = true;
		}

		public void RefreshView()
		{
			// An empty title, content or count leaves the previous text in place, while the close
			// button's visibility is set on every call.
			if (!string.IsNullOrEmpty(_rewardWindowInfo._showTitle))
			{
				_titleText.text = _rewardWindowInfo._showTitle;
			}
			if (!string.IsNullOrEmpty(_rewardWindowInfo._showContent))
			{
				_contentText.text =_rewardWindowInfo._showContent;
			}
			if (_rewardWindowInfo._showCloseBtn)
			{
				_closeBtn.gameObject.SetActive(true);
			}
			else
			{
				_closeBtn.gameObject.SetActive(false);
			}
			if (!string.IsNullOrEmpty(_rewardWindowInfo._showRewardCount))
			{
				_number.ShowPublicChipsText(_rewardWindowInfo._showRewardCount);
			}
		}
	}
}
