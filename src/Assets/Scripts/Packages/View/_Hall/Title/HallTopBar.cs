/*
 * Drives the hall's top bar: the player's avatar, name, chip and diamond counts, plus the
 * login-award, sign-in, activity, bankruptcy and treasure-chest icons. Init must run first,
 * because it finds every child by hierarchy path, wires the click handlers and fills the profile
 * fields from UserInfoManager. The click handlers dispatch named events such as ShowShopView.
 * OnEnable, OnApplicationPause and the login-award timer callbacks re-read LoginAwardModel, so the
 * award label and its looping animation follow the model. The bankruptcy icon runs its own
 * TimerManager countdown under one key, and chest status calls are forwarded to the
 * HallChestEnterButtonView that Init attaches.
 */
namespace VELLAVO.Views
{
	using System;
	using VELLAVO;
	using VELLAVO.ApiModel;
	using VELLAVO.CtrlEvent;
	using VELLAVO.Manager;
	using VELLAVO.Utils;
	using UnityEngine;
	using UnityEngine.UI;

	public class HallTopBar : UIView
	{
		/// <summary>
		/// Key under which the bankruptcy countdown is registered with TimerManager and later
		/// unregistered; StartBankruptIconTimer and StopBankruptTimer must use this same string.
		/// </summary>
		private string _bankruptIconTimer = "BankruptIconTimer";
		private CircleImage _avatar;
		private Text _name;
		private Text _chip;
		private Button _chipBtn;
		private Text _diamonds;
		private Button _diamondsBtn;
		private Button _button_Information;
		private Button _button_LoginAward;
		private Button _button_SignInAward;
		private Button _button_Bankrupt;
		private Button _button_Activity;
		private Text _bankruptIconText;
		private Animation _activityAnimation;
		private GameObject _activityEffect;
		private GameObject _signInAward;
		private Animation _signInAwardAnim;
		private GameObject _signInActivityEF_Hint;
		private GameObject _signInEFCircleLight1;
		private GameObject _signInEFCircleLight2;
		private GameObject _signInEFHalo;
		private GameObject _signInPStarts;
		private Animation _loginAwardNumAni_Icon;
		private GameObject _goLoginAwardEffect;
		private GameObject _goLoginAwardActivityEF_Hint;
		private GameObject _goLoginAward_EF_Circle_Light1;
		private GameObject _goLoginAward_EF_Circle_Light2;
		private GameObject _goLoginAward_EF_Mask_Light;

		private Text _text_Reward;
		private Outline _text_Reward_Outline;
		/// <summary>
		/// Stays -1 until award info is first read. OnEnable and RefreshLoginAwardIconStatu clamp
		/// it to zero or more, while OnHandleLoginAwardTimer stores the value it is given as is.
		/// </summary>
		private int _loginAwardCountDownTime = -1;

		/// <summary>
		/// Hex strings parsed by ColorUtility.TryParseHtmlString in RefreshTextNumbertColor; the
		/// label uses the text pair and its Outline uses the outline pair.
		/// </summary>
		private const string Text_Reward_Normal_Color = "#FFE2CF";//正常色
		private const string Text_Reward_Outline_Normal_Color = "#3E168A";//正常色
		private const string Text_Reward_Warning_Color = "#FF2525";//警示色
		private const string Text_Reward_Outline_Warning_Color = "#570006";//警示色

		private HallChestEnterButtonView _chestEnterButtonView;

		private VELLAVO.ApiModel.LoginAwardInfo _awardInfo;

		void OnEnable()
		{
			_awardInfo = LoginAwardModel.Instance.GetLoginAwardInfo;
			if (_awardInfo != null)
			{
				int temp = _awardInfo.OutTime;
				// A negative OutTime counts as expired, so -5 becomes 0.
				temp = (temp < 0) ? 0 : temp;
				_loginAwardCountDownTime = temp;

				// The attention animation plays only once the countdown has reached zero and
				// rewards are left. For example, OutTime 0 with LeftCount 2 plays it, OutTime 30
				// stops it, and LeftCount 0 stops it whatever the time.
				bool isPlay = _loginAwardCountDownTime <= 0 && _awardInfo.LeftCount > 0;
				PlayLoginAwardAni(isPlay);
			}

			// Returns at once if Init has not yet set the sign-in Animation.
			ShowSignInAward();

			//显示大厅倒计时活动
			ShowHallActivityAnimation();
		}

		void OnDisable()
		{
			// Stopping also samples frame 0 and hides the effect objects, so the icon is at rest
			// when the bar is shown again.
			PlayLoginAwardAni(false);
		}

		/// <summary>
		/// Must run before the other methods: many fields set here, such as _avatar, _signInAward
		/// and _button_Bankrupt, are used later without null checks.
		/// </summary>
		public void Init()
		{
			_avatar = GetChildGameObject("Panel/InformationBar/Panel/MyAvatar").GetComponent<CircleImage>();
			// Default sprite shown until SetAvatar's asynchronous head image load reports back.
			_avatar.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");

			_name = GetChildUIText("Panel/InformationBar/Panel/Text_Name");
			_chip = GetChildUIText("Panel/InformationBar/Panel/Chips/Image_ChipsBG/Text_ChipsNUB");
			_diamonds = GetChildUIText("Panel/InformationBar/Panel/Diamonds/Image_BG/Text_NUB");

			_chipBtn = GetChildUIButton("Panel/InformationBar/Panel/Chips");
			_diamondsBtn = GetChildUIButton("Panel/InformationBar/Panel/Diamonds");

			_button_LoginAward = GetChildUIButton("Panel/Icon/Activity/Button_LoginAward");

			GameObject go = GetChildGameObject("Panel/Icon/Activity/Button_LoginAward/LoginAwardNumAni_Icon");
			_loginAwardNumAni_Icon = go.GetComponent<Animation>();
			_goLoginAwardEffect = GetChildGameObject("Panel/Icon/Activity/Button_LoginAward/LoginAwardNumAni_Icon/Effect");
			_goLoginAwardActivityEF_Hint = GetChildGameObject("Panel/Icon/Activity/Button_LoginAward/LoginAwardNumAni_Icon/ActivityEF_Hint");
			_goLoginAward_EF_Circle_Light1 = GetChildGameObject("Panel/Icon/Activity/Button_LoginAward/LoginAwardNumAni_Icon/EF_Circle_Light1");
			_goLoginAward_EF_Circle_Light2 = GetChildGameObject("Panel/Icon/Activity/Button_LoginAward/LoginAwardNumAni_Icon/EF_Circle_Light2");
			_goLoginAward_EF_Mask_Light = GetChildGameObject("Panel/Icon/Activity/Button_LoginAward/LoginAwardNumAni_Icon/EF_Mask_Light");

			GameObject goText_Reward = GetChildGameObject("Panel/Icon/Activity/Button_LoginAward/Text_Reward");
			// The reward label is optional; every later use of _text_Reward and
			// _text_Reward_Outline checks for null.
			if (null != goText_Reward)
			{
				_text_Reward = goText_Reward.GetComponent<Text>();
				_text_Reward.text = "";
				_text_Reward_Outline = goText_Reward.GetComponent<Outline>();
			}

			_signInAward = GetChildGameObject("Panel/Icon/SignIn");
			// Starts hidden; only ShowSignInAwardIcon(true) reveals it.
			_signInAward.SetActive(false);
			_signInAwardAnim = _signInAward.GetComponent<Animation>();
			_button_SignInAward = GetChildUIButton("Panel/Icon/SignIn/Button_SignInAward");
			_signInActivityEF_Hint = GetChildGameObject("Panel/Icon/SignIn/Button_SignInAward/ActivityEF_Hint");
			_signInEFCircleLight1 = GetChildGameObject("Panel/Icon/SignIn/Button_SignInAward/EF_Circle_Light");
			_signInEFCircleLight2 = GetChildGameObject("Panel/Icon/SignIn/Button_SignInAward/EF_Circle_Light2");
			_signInEFHalo = GetChildGameObject("Panel/Icon/SignIn/Button_SignInAward/EF_Halo");
			_signInPStarts = GetChildGameObject("Panel/Icon/SignIn/Button_SignInAward/P_Starts");

			_activityAnimation = GetChildAnimation("Panel/Icon/ActivityCenter/ActivityCenter_Icon");
			_activityEffect = GetChildGameObject("Panel/Icon/ActivityCenter/ActivityCenter_Icon/ActivityEF_Hint");
			_button_Activity = GetChildUIButton("Panel/Icon/ActivityCenter/ActivityCenter_Icon");
			_button_Bankrupt = GetChildUIButton("Panel/Icon/Bankrupt/Button_Bankrupt");
			// Hidden until ShowBankruptIcon(true), which also starts its countdown display.
			_button_Bankrupt.gameObject.SetActive(false);
			_bankruptIconText = GetChildUIText("Panel/Icon/Bankrupt/Button_Bankrupt/Text_Reward");
			// Attaches the chest button controller at runtime; ShowCloseStatus, ShowUnlockStatus,
			// UpdateUnlockTime and ShowOpenStatus forward to it.
			_chestEnterButtonView = GetChildGameObject("Panel/Icon/SurpriseTreasureChest/Button_TreasureBox").AddComponent<HallChestEnterButtonView>();
			_chestEnterButtonView.Init();

			// Has to follow the lookups above because the handlers are added to the buttons just
			// found.
			InitClickEvent();
			//中心显示头像、昵称、金币、钻石
			SetAvatar(UserInfoManager.Instance()._selfBaseInfo);
			SetName(UserInfoManager.Instance()._selfBaseInfo._name);
			SetChips(UserInfoManager.Instance()._selfBaseInfo._chipsCount);
			SetDiamonds(UserInfoManager.Instance()._selfBaseInfo._diamondsCount);
		}

		private void InitClickEvent()
		{
			// Found here rather than in Init, so RefreshDownBtnState only affects it once
			// InitClickEvent has run.
			_button_Information = GetChildGameObject("Panel/InformationBar").GetComponent<Button>();

			this._button_Information.onClick.AddListener(
			delegate()
			{
				// Opens the profile window for the local user in edit mode, asking it to refresh
				// and passing the current role and skin ids.
				PersonalShowFromInfo fromInfo = new PersonalShowFromInfo();
				fromInfo._showViewFromType = PersonalShowFromType.FromHallSelfInfo;
				fromInfo._isEdit = true;
				fromInfo._needRefreshData = true;
				fromInfo._userID = UserInfoManager.Instance()._selfBaseInfo._userID;
				fromInfo._modelID = UserInfoManager.Instance()._roleInfo.RoleID;
				fromInfo._avatarID = UserInfoManager.Instance()._roleInfo.SkinId;

				dispatcher.Dispatch("ShowSelfInfoWindow", fromInfo);
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");

			});

			this._chipBtn.onClick.AddListener(
			delegate()
			{
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
				ShopOpenType shopOpenType = new ShopOpenType();
				// Same ShowShopView event as the diamonds button; only the area type chooses which
				// shop section opens.
				shopOpenType._areaType = ShopJumpAreaType.COINS_TYPE;
				dispatcher.Dispatch("ShowShopView", shopOpenType);
			});

			this._diamondsBtn.onClick.AddListener(
			delegate()
			{
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
				ShopOpenType shopOpenType = new ShopOpenType();
				shopOpenType._areaType = ShopJumpAreaType.DIAMONDS_TYPE;
				dispatcher.Dispatch("ShowShopView", shopOpenType);
			});

			this._button_LoginAward.onClick.AddListener(
			delegate()
			{
				ShowLoginAwardView();
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
			});

			this._button_SignInAward.onClick.AddListener(
			delegate()
			{
				dispatcher.Dispatch("ShowSignInAwardView");
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
			});

			this._button_Activity.onClick.AddListener(
			delegate()
			{
				dispatcher.Dispatch("ShowActivityWindow");
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
			});

			this._button_Bankrupt.onClick.AddListener(
			delegate()
			{
				dispatcher.Dispatch("ShowBankruptcyPayView");
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
			});

			this.GetChildUIButton("Panel/Icon/SurpriseTreasureChest/Button_TreasureBox").onClick.AddListener(
			delegate()
			{
				dispatcher.Dispatch("ShowChestView");
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
			});
		}

		/// <summary>
		/// Play requests are ignored while the bar is inactive in the hierarchy, and OnEnable
		/// evaluates them again; stop requests always go through, so OnDisable can reset the icon.
		/// </summary>
		public void PlayLoginAwardAni(bool bPlay)
		{
			if (!this.gameObject.activeInHierarchy && bPlay)
			{
				return;
			}

			if (null == _loginAwardNumAni_Icon)
			{
				return;
			}

			if (bPlay)
			{
				// Not restarted if already playing, so repeated refreshes don't jump the loop back
				// to its start.
				if (!_loginAwardNumAni_Icon.isPlaying)
				{
					_loginAwardNumAni_Icon.Play();
				}
			}
			else
			{
				_loginAwardNumAni_Icon.Stop();

				AnimationClip clip = _loginAwardNumAni_Icon.clip;
				if (clip != null)
				{
					// Sampling the clip at time 0 puts the icon back to its first-frame pose after
					// Stop.
					clip.SampleAnimation(_loginAwardNumAni_Icon.gameObject, 0);
				}
			}

			// The effect objects follow the same flag; they are left untouched when an early
			// return above is taken.
			ShowLoginAwardEffect(bPlay);
		}

		/// <summary>
		/// 显示大厅活动动画（小红点动画）
		/// </summary>
		public void ShowHallActivityAnimation()
		{
			if (_activityAnimation != null)
			{
				ShowActivityAnimation();
			}
		}

		/// <summary>
		/// On resume, the award info is read again and the bankruptcy countdown is restarted from
		/// the notification's current value.
		/// </summary>
		public void OnApplicationPause(bool pause)
		{
			if (!pause)
			{
				_awardInfo = LoginAwardModel.Instance.GetLoginAwardInfo;
				RefreshLoginAwardIconStatu(_awardInfo);

				RefreshBankruptIconStatu();
			}
		}

		/// <summary>
		/// Does nothing without a bankruptcy notification; stopping first means one timer stays
		/// under the key.
		/// </summary>
		public void RefreshBankruptIconStatu()
		{
			if (UserInfoManager.Instance().GetBankruptPayNtfy() == null)
			{
				return;
			}

			StopBankruptTimer();

			StartBankruptIconTimer();
		}

		private void StartBankruptIconTimer()
		{
			// An expired countdown shows the localized label at size 30 instead of digits at size
			// 38.
			if (UserInfoManager.Instance().GetBankruptPayNtfy()._countDown <= 0)
			{
				_bankruptIconText.text = LocalizationManager.Instance().GetLocalizationText("BankruptIconText");
				_bankruptIconText.fontSize = 30;
				return;
			}

			_bankruptIconText.fontSize = 38;
			TimerManager.Instance.Register(_bankruptIconTimer, UserInfoManager.Instance().GetBankruptPayNtfy()._countDown, 1.0f,
				OnHandleBankruptTimer, OnFinishedBankruptTimer);
		}

		/// <summary>
		/// The tick value is ignored; the text is always taken from the notification's _countDown,
		/// so the display only moves as that field changes.
		/// </summary>
		private void OnHandleBankruptTimer(int delta)
		{
			if (UserInfoManager.Instance().GetBankruptPayNtfy() == null ||
				UserInfoManager.Instance().GetBankruptPayNtfy()._countDown <= 0)
			{
				return;
			}

			if (_bankruptIconText != null)
			{
				_bankruptIconText.text = LoginAwardUtil.
					FomatTimeOfSeconds(UserInfoManager.Instance().GetBankruptPayNtfy()._countDown, true);
			}
		}

		/// <summary>
		/// When the timer ends, the key is unregistered and the icon returns to the localized label
		/// at size 30.
		/// </summary>
		private void OnFinishedBankruptTimer()
		{
			StopBankruptTimer();

			if (_bankruptIconText != null)
			{
				_bankruptIconText.text = LocalizationManager.Instance().GetLocalizationText("BankruptIconText");
				_bankruptIconText.fontSize = 30;
			}
		}

		private void StopBankruptTimer()
		{
			TimerManager.Instance.UnRegister(_bankruptIconTimer);
		}

		private void ShowLoginAwardView()
		{
			dispatcher.Dispatch("ShowLoginAwardView");
		}

		/// <summary>
		/// A null argument is ignored; otherwise the stored info and the clamped countdown are
		/// replaced before the label, animation and colours are refreshed.
		/// </summary>
		public void RefreshLoginAwardIconStatu(VELLAVO.ApiModel.LoginAwardInfo awardInfo)
		{
			if (awardInfo == null)
			{
				return;
			}
			_awardInfo = awardInfo;
			int temp = awardInfo.OutTime;
			temp = (temp < 0) ? 0 : temp;
			_loginAwardCountDownTime = temp;

			LoginAwardStuta(temp);

			RefreshTextNumbertColor();
		}

		/// <summary>
		/// Sets the label only when no rewards are left; while rewards remain, the text is left for
		/// the timer callbacks to write.
		/// </summary>
		void LoginAwardStuta(int loginAwardTime)
		{
			if (_awardInfo == null)
			{
				return;
			}
			bool isAwardFinished = _awardInfo.LeftCount <= 0;

			if (null != _text_Reward)
			{
				if (isAwardFinished)
				{
					//登录领取
					_text_Reward.text = LocalizationManager.Instance().GetLocalizationText("LoginReward");
				}
			}

			// Same rule as OnEnable: animate only at zero time with rewards left.
			bool isPlay = loginAwardTime <= 0 && !isAwardFinished;
			PlayLoginAwardAni(isPlay);
		}

		//刷新数字颜色
		void RefreshTextNumbertColor()
		{
			bool isWarning = false;
			if (_awardInfo != null)
			{
				if (_awardInfo.OutTime > 0)
				{
					isWarning = false;
				}
			}

			if (_text_Reward != null)
			{
				Color color;
				// The label colour and the Outline effect colour are parsed and set separately,
				// each only when its component exists.
				ColorUtility.TryParseHtmlString(isWarning ? Text_Reward_Warning_Color : Text_Reward_Normal_Color, out color);
				_text_Reward.color = color;
			}
			if (_text_Reward_Outline != null)
			{
				Color color;
				ColorUtility.TryParseHtmlString(isWarning ? Text_Reward_Outline_Warning_Color : Text_Reward_Outline_Normal_Color, out color);
				_text_Reward_Outline.effectColor = color;
			}
		}

		/// <summary>
		/// Each effect child is checked on its own, since any of the path lookups in Init may have
		/// found nothing.
		/// </summary>
		public void ShowLoginAwardEffect(bool bShow)
		{
			if (null != _goLoginAwardEffect)
			{
				_goLoginAwardEffect.SetActive(bShow);
			}

			if (null != _goLoginAwardActivityEF_Hint)
			{
				_goLoginAwardActivityEF_Hint.SetActive(bShow);
			}

			if (null != _goLoginAward_EF_Circle_Light1)
			{
				_goLoginAward_EF_Circle_Light1.SetActive(bShow);
			}

			if (null != _goLoginAward_EF_Circle_Light2)
			{
				_goLoginAward_EF_Circle_Light2.SetActive(bShow);
			}

			if (null != _goLoginAward_EF_Mask_Light)
			{
				_goLoginAward_EF_Mask_Light.SetActive(bShow);
			}
		}

		/// <summary>
		/// Receives the remaining seconds. At zero or below it writes nothing and leaves the label
		/// to OnFinishedLoginAwardTimer.
		/// </summary>
		public void OnHandleLoginAwardTimer(int outTime)
		{
			_loginAwardCountDownTime = outTime;
			if (_loginAwardCountDownTime <= 0)
			{
				return;
			}
			if (_text_Reward != null)
			{
				_text_Reward.text = LoginAwardUtil.FomatTimeOfSeconds(_loginAwardCountDownTime, false);
			}
		}

		/// <summary>
		/// Shows the claim label first, then reloads the model so RefreshLoginAwardIconStatu can
		/// restart the animation if rewards remain.
		/// </summary>
		public void OnFinishedLoginAwardTimer()
		{
			if (_text_Reward != null)
			{
				_text_Reward.text = LocalizationManager.Instance().
					GetLocalizationText("LoginReward");
			}

			_awardInfo = VELLAVO.ApiModel.LoginAwardModel.Instance.GetLoginAwardInfo;
			RefreshLoginAwardIconStatu(_awardInfo);
		}

		/// <summary>
		/// With unread red points the icon animation rewinds if running or else starts. Without
		/// them it is frozen on its first frame and its hint effect is hidden.
		/// </summary>
		void ShowActivityAnimation()
		{
			if (IsHavaActivityRedPoint())
			{
				if (_activityAnimation.isPlaying)
				{
					_activityAnimation.Rewind("ActivityCenter_Icon");
				}
				else
				{
					_activityAnimation.Play("ActivityCenter_Icon");
				}
			}
			else
			{
				// Play, a reset to time 0 and Sample apply the first-frame pose before Stop, so
				// the icon does not stay mid-animation.
				_activityAnimation.Play("ActivityCenter_Icon");
				_activityAnimation["ActivityCenter_Icon"].normalizedTime = 0;
				_activityAnimation["ActivityCenter_Icon"].time = 0;
				_activityAnimation.Sample();
				_activityAnimation.Stop("ActivityCenter_Icon");
				_activityEffect.SetActive(false);
			}
		}

		/// <summary>
		/// True only for a red-point count above zero.
		/// </summary>
		bool IsHavaActivityRedPoint()
		{
			if (ActivityRedPointModel.Instance().redPointCount > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 显示签到领取的图标
		/// </summary>
		/// <param name="isShow">If set to <c>true</c> is show.</param>
		public void ShowSignInAwardIcon(bool isShow)
		{
			if (_signInAward != null)
			{
				_signInAward.SetActive(isShow);
			}
		}

		/// <summary>
		/// 显示签到领取的图标特效
		/// </summary>
		public void ShowSignInAward()
		{
			// Animates the sign-in icon when a sign-in award or a free sign-in is available;
			// otherwise freezes it on frame 0 and hides its effects.
			if (_signInAwardAnim == null)
			{
				return;
			}

			if (SignInAwardModel.Instance.IsHaveSignInAward() || SignInAwardModel.Instance.IsHavaSignInFreeNum())
			{
				if (_signInAwardAnim.isPlaying)
				{
					_signInAwardAnim.Rewind("SignIn_Icon");
				}
				else
				{
					_signInAwardAnim.Play("SignIn_Icon");
				}
			}
			else
			{
				// Same freeze-on-first-frame sequence as the activity icon.
				_signInAwardAnim.Play("SignIn_Icon");
				_signInAwardAnim["SignIn_Icon"].normalizedTime = 0;
				_signInAwardAnim["SignIn_Icon"].time = 0;
				_signInAwardAnim.Sample();
				_signInAwardAnim.Stop("SignIn_Icon");

				HideSignInAwardEffect();
			}
		}

		/// <summary>
		/// 隐藏签到领取的图标特效
		/// </summary>
		private void HideSignInAwardEffect()
		{
			if (_signInActivityEF_Hint != null)
			{
				_signInActivityEF_Hint.SetActive(false);
			}
			if (_signInEFCircleLight1 != null)
			{
				_signInEFCircleLight1.SetActive(false);
			}
			if (_signInEFCircleLight2 != null)
			{
				_signInEFCircleLight2.SetActive(false);
			}
			if (_signInEFHalo != null)
			{
				_signInEFHalo.SetActive(false);
			}
			if (_signInPStarts != null)
			{
				_signInPStarts.SetActive(false);
			}
		}

		public void ShowCloseStatus()
		{
			// Chest updates that arrive while the bar's own object is inactive are dropped, not
			// queued.
			if (gameObject.activeSelf)
			{
				_chestEnterButtonView.ShowCloseStatus();
			}
		}

		public void ShowUnlockStatus()
		{
			if (gameObject.activeSelf)
			{
				_chestEnterButtonView.ShowUnlockStatus();
			}
		}

		public void UpdateUnlockTime(string time)
		{
			if (gameObject.activeSelf)
			{
				_chestEnterButtonView.UpdateUnlockTime(time);
			}
		}

		public void ShowOpenStatus()
		{
			if (gameObject.activeSelf)
			{
				_chestEnterButtonView.ShowOpenStatus();
			}
		}

		/// <summary>
		/// Width limit passed to TextExtension.StringIntercept when the name is set.
		/// </summary>
		private const int USER_NAME_MAX_WIDTH = 160;

		UserInfoWindow.ShowFromInfo _from;

		/// <summary>
		/// A null info is ignored. Otherwise the head URL is loaded into the avatar, and on failure
		/// a default sprite is chosen by sex.
		/// </summary>
		public void SetAvatar(UserBaseInfo baseInfo)
		{
			if (baseInfo == null)
			{
				return;
			}

			LocalImageLoader.GetInstance()
				.LoadImageTexture(this._avatar, baseInfo._headUrl,
				EM_LocalLoaderType.HeadImg, (Image img, bool ret) =>
				{
					if (!ret)
					{
						// _sex "0" picks the female default; any other value, including an empty
						// one, picks the male default.
						if (baseInfo._sex.Equals("0"))
						{
							this._avatar.sprite =
							AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_female");
						}
						else
						{
							this._avatar.sprite =
								AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");
						}
					}
				});
		}

		/// <summary>
		/// Only URLs that UserAvatar identifies as system avatars change the image; they are used
		/// directly as cached sprite names.
		/// </summary>
		public void ChangeHeadSysImage(string url)
		{
			if (UserAvatar.IsSystemAvatar(url))
			{
				this._avatar.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(url);
			}
		}

		public void RefreshHeadImage(Texture2D texture)
		{
			if (null != texture)
			{
				// The sprite covers the whole texture with a centred pivot; a null texture leaves
				// the avatar unchanged.
				this._avatar.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}
		public void SetName(string name)
		{
			this._name.text = name;
			TextExtension.StringIntercept(this._name, USER_NAME_MAX_WIDTH);
		}

		public void SetChips(long coinsCount)
		{
			// The count is turned into a string and then formatted by FormatUtil for display.
			this._chip.text = VELLAVO.Utils.FormatUtil.GetFormatSize(coinsCount.ToString());
		}

		public void SetDiamonds(long diamondsCount)
		{
			this._diamonds.text = VELLAVO.Utils.FormatUtil.GetFormatSize(diamondsCount.ToString());
		}

		public void ShowBankruptIcon(bool status)
		{
			if (_button_Bankrupt != null)
			{
				// Showing the icon also restarts its countdown display through
				// RefreshBankruptIconStatu.
				this._button_Bankrupt.gameObject.SetActive(status);
				if (status)
				{
					RefreshBankruptIconStatu();
				}
			}

		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Unregisters the bankruptcy timer so TimerManager stops calling back into this
			// destroyed view.
			StopBankruptTimer();
		}

		public void RefreshDownBtnState(bool isShow)
		{
			// The information bar is switched by enabling its Button component, and only when the
			// state differs; the other buttons use interactable.
			if (_button_Information != null && _button_Information.enabled != isShow)
			{
				_button_Information.enabled = isShow;
			}

			if (_button_Bankrupt != null)
			{
				_button_Bankrupt.interactable = isShow;
			}

			if (_button_SignInAward != null)
			{
				_button_SignInAward.interactable = isShow;
			}

			if (_button_LoginAward != null)
			{
				_button_LoginAward.interactable = isShow;
			}

			if (_button_Activity != null)
			{
				_button_Activity.interactable = isShow;
			}
		}

	}
}
