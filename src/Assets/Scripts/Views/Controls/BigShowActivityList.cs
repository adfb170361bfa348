/*
 * Shows one large activity banner. SetData either reveals the image area and starts loading the
 * banner texture from imageUrl, or, given null, shows the empty placeholder. Init must run first,
 * because it finds the child objects and attaches the click handler that SetData and ShowBigImage
 * rely on. A click with clickType "1" opens a target view chosen by clickSkipType. A click with
 * clickType "2" shows an already-claimed tip or dispatches GetNoticeRewards with the current data.
 * ClearImage drops the texture and the data so old content is not kept between uses.
 */
using System;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;

namespace VELLAVO.Views
{
    public class BigShowActivityList : UIView
    {
		private GameObject _noContent;
		private GameObject _content;

		private RawImage _showRawImage;

		private Image _loadingImage;

		private Button _bigButton;

		private IEventDispatcher _dispatcher;

		/// <summary>
		/// Current banner data; null until SetData receives a non-null value, and null again after
		/// ClearImage.
		/// </summary>
		ActivityBigShowData _data;

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="dispatcher"></param>
		public void Init(IEventDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
			_noContent = GetChildGameObject("NoContent");
			_content = GetChildGameObject("Image_Show");

			GameObject rawImageGo = GetChildGameObject("Image_Show/Image");
			if (rawImageGo != null)
			{
				_showRawImage = rawImageGo.GetComponent<RawImage>();
			}
			_loadingImage = GetChildUIImage("Image_Show/Image_Load");
			_bigButton = GetChildUIButton("Image_Show");
			// The listener reads _data at click time, so it acts on whatever SetData stored last.
			_bigButton.onClick.AddListener(() =>
			{
				// clickType arrives as a string; any value other than "1" or "2" makes the click
				// do nothing.
				if (_data.clickType.Equals("1"))//跳转到界面
				{
					GotoTargetView();
				}
				else if (_data.clickType.Equals("2"))//跳转链接
				{
					// When received is set, the player gets a localized tip and no second reward
					// request is dispatched.
					if (_data.received)
					{
						TipParamConfig tipData = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
						tipData.Content = LocalizationManager.Instance().GetLocalizationText("ActivityRewardGot");
						dispatcher.Dispatch("ShowCommonTip", tipData);
					}
					else
					{
						_dispatcher.Dispatch("GetNoticeRewards", _data);
					}
				}
			});
		}

		/// <summary>
		/// Removes the texture and forgets the data, but leaves the loading image and the active
		/// states of the panels as they are.
		/// </summary>
		public void ClearImage()
		{
			if (_showRawImage != null)
			{
				_showRawImage.texture = null;
			}
			_data = null;
		}

		public void SetData(ActivityBigShowData pInfo)
		{
			if (pInfo != null)
			{
				// The loading image is shown before the load starts and is hidden by the load
				// callback only when the load succeeds.
				_loadingImage.gameObject.SetActive(true);
				_content.SetActive(true);
				_noContent.SetActive(false);
				_data = pInfo;
				ShowBigImage();
			}
			else
			{
				// Null input leaves _data unchanged; only the visible panels switch to the
				// placeholder.
				_content.SetActive(false);
				_noContent.SetActive(true);
			}
		}

		public void ShowBigImage()
		{
			if (_showRawImage != null && _data != null)
			{
				string url = _data.imageUrl;
				// The callback receives ret as true when a texture was applied. With false, for
				// example after a failed download, the loading image stays visible.
				LocalImageLoader.GetInstance().LoadRawImageTexture(_showRawImage, url, EM_LocalLoaderType.ActivityImg, delegate (RawImage img, bool ret)
				{
					_loadingImage.gameObject.SetActive(!ret);
				});
			}
		}

		private void GotoTargetView()
		{
			if (_data != null)
			{
				// Each listed skip type plays an open sound and then dispatches a view event or
				// opens a page. Any other value only plays the plain click sound.
				switch (_data.clickSkipType)
				{
					case 1://天界
						SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
						dispatcher.Dispatch("SkipActivityLabel", _data.labelId);
						break;
					case 2://信使
						SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowMessageWindow");
						break;
					case 3://FB好友
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowFriendListView", EFriendPage.FriendList);
						break;
					case 4://回流好友
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowFriendListView", EFriendPage.RecallList);
						break;
					case 5://FB粉丝页
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						FBUtils.FBOpenFanPage();
						break;
					case 6://兑换码
						SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowCDKeyView");
						break;
					case 7://商城
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowShopView");
						break;
					case 8://商城点亮钻石
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowShopView");
						break;
					case 9://商城点亮金币
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowShopView");
						break;
					case 10://商城点亮VIP
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowShopView");
						break;
					case 11://商城点亮宝箱
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowShopView");
						break;
					case 12://商城点亮礼包
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowShopView");
						break;
					case 13://设置
						SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowSettingView");
						break;
					case 14://关于
						SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowVersionUpdateView");
						break;
					case 15://公告
						SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowFeedbackView");
						break;
					case 16://输入链接
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						Application.OpenURL(_data.clickSkipUrl);
						break;
					case 17://邀请码
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowRoomListView");
						break;
					case 18:// 我的系统
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowRoleSystemView");
						break;
					default:
						SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
						break;
				}
			}
		}

		/// <summary>
		/// Toggles only the Button component, so the banner stays visible but ignores clicks while
		/// disabled.
		/// </summary>
		public void RefreshBtnEnble(bool isShow)
		{
			if (_bigButton != null)
			{
				_bigButton.enabled = isShow;
			}
		}
	}
}
