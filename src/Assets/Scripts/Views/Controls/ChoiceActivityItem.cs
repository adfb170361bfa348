/*
 * A scroll-list cell that shows one activity choice. SetItemData stores an ActivityChoiceData and
 * loads its image from imageUrl. Once that load succeeds, the caption is set according to
 * showType. A click routes by clickSkipType to a view event, a page or a URL, each with its own
 * sound. Init must run before data is set, since it finds the RawImage, Text and Button and
 * attaches the click listener. Disabling the cell hides the image and caption and forgets the
 * data, so giving it the same object again reloads it.
 */
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;

namespace VELLAVO.Views
{
    public class ChoiceActivityItem : ScrollItem
    {
		private RawImage _showRawImage;

		private Button _showButton;

		private Text showText;

		/// <summary>
		/// Data currently shown. SetItemData compares it by reference to skip reloading the same
		/// object.
		/// </summary>
		private ActivityChoiceData _choiceData;
    
		/// <summary>
		/// 初始化
		/// </summary>
		public override void Init()
		{
			GameObject rawImageGo = GetChildGameObject("Image");
			if (rawImageGo != null)
			{
				_showRawImage = rawImageGo.GetComponent<RawImage>();
			}
			showText = GetChildUIText("Text");
			_showButton = GetComponent<Button>();
			if (_showButton != null)
			{
				_showButton.onClick.AddListener(() =>
				{
					_SkipAppView();
				});
			}
		}

		/// <summary>
		/// Clearing _choiceData here means a later SetItemData call with the same object is not
		/// stopped by the reference check.
		/// </summary>
		private void OnDisable()
		{
			SetRawImageShow(false);
			_choiceData = null;
		}

		public override void SetItemData(object pData)
		{
			// Null data hides the whole cell instead of showing a placeholder.
			if (pData == null)
			{
				gameObject.SetActive(false);
				_choiceData = null;
				return;
			}
			// The same reference means the image and text are already in place, so nothing is
			// reloaded.
			if (_choiceData == pData)
			{
				return;
			}
			// An object that is not an ActivityChoiceData becomes null here. ShowImageOrText then
			// does nothing, yet the cell is still activated below.
			_choiceData = pData as ActivityChoiceData;
			ShowImageOrText();
			if (!gameObject.activeInHierarchy)
			{
				gameObject.SetActive(true);
			}
		}

		public void ShowImageOrText()
		{
			if (_showRawImage != null && _choiceData != null)
			{
				string url = _choiceData.imageUrl;
				// The callback can run after the cell was disabled or given new data, so it
				// rereads _choiceData and returns when it is null.
				LocalImageLoader.GetInstance().LoadRawImageTexture(_showRawImage, url, EM_LocalLoaderType.ActivityImg, delegate (RawImage img, bool ret)
				{
					if (ret)
					{
						if (_choiceData == null) return;
						// showType 0 empties the caption and scales it to zero, and 1 shows
						// configText. showType 2 fills the localized RankReward format with
						// dataArray items 0, 1 and 2, so [a, b, c] fills placeholders {0}, {1} and
						// {2}. With fewer than three items, the previous text stays.
						if(_choiceData.showType == 0 && showText != null)
						{
							showText.text = string.Empty;
							showText.gameObject.transform.localScale = Vector3.zero;
						}
						else if (_choiceData.showType == 1 && showText != null)
						{
							showText.text = _choiceData.configText;
							showText.gameObject.transform.localScale = Vector3.one;
						}
						else if(_choiceData.showType == 2 && showText != null)
						{
							if(_choiceData.dataArray != null && _choiceData.dataArray.Count >= 3)
							{
								showText.text = string.Format(LocalizationManager.Instance().GetLocalizationText("RankReward"), _choiceData.dataArray[0], _choiceData.dataArray[1], _choiceData.dataArray[2]);
								showText.gameObject.transform.localScale = Vector3.one;
							}
						}
						// The image and caption are switched on only after a successful load, so
						// the text appears together with a loaded image.
						SetRawImageShow(true);
					}
					else
					{
						SetRawImageShow(false);
					}
				});
			}
		}

		private void _SkipAppView()
		{
			if (_choiceData != null)
			{
				// Unknown skip types only play the click sound. Type 16 opens clickSkipUrl in the
				// device browser through Application.OpenURL.
				switch (_choiceData.clickSkipType)
				{
					case 1://天界
						SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
						dispatcher.Dispatch("SkipActivityLabel", _choiceData.labelId);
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
						Application.OpenURL(_choiceData.clickSkipUrl);
						break;
					case 17://邀请码
						SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow", 0f, true);
						dispatcher.Dispatch("ShowRoomListView");
						break;
					case 18://我的系统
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
		/// Toggles only the Button component, so the cell stays visible but ignores clicks while
		/// disabled.
		/// </summary>
		public void RefreshBtnEnble(bool isShow)
		{
			if (_showButton != null)
			{
				_showButton.enabled = isShow;
			}
		}

		public void SetRawImageShow(bool isShow)
		{
			// If either reference is missing, nothing is toggled. The RawImage component is
			// disabled while its object stays active, but the caption's whole object is switched
			// on or off.
			if (_showRawImage != null && showText != null)
			{
				_showRawImage.enabled = isShow;
				showText.gameObject.SetActive(isShow);
			}
		}
	}
}
