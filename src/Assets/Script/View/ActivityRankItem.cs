/*
 * Shows one row of an activity ranking from a PlayerInfoData: head image, up to three award slots,
 * a chip icon, a rank-based background and badge, the name and a count. Init caches the child
 * references and records each award image's starting size. SetItemData hides the row for null and
 * ignores a repeat of the same object reference; otherwise it calls RefreshView. The sprite lists
 * set in the inspector are indexed by rank and iconType, and their last entries serve rows ranked
 * below third.
 */
using System;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
	public class ActivityRankItem : ScrollItem
	{
		/// <summary>
		/// Indexes 0 to 2 are for ranks 1 to 3. The second-last entry is the player's own row
		/// outside the top three, and the last entry is everyone else.
		/// </summary>
		[SerializeField] public List<Sprite> itemBgList;
		[SerializeField] public List<Sprite> rankImageList;
		[SerializeField] public List<Sprite> iconImageList;

		CircleImage _headImage;
		GameObject _award1Obj;
		GameObject _award2Obj;
		GameObject _award3Obj;
		GameObject _noJoinTipObj;
		Image _award1Image;
		Image _award2Image;
		Image _award3Image;
		Image _bgImage;
		Image _rankingImage;
		Image _iconImage;
		Text _award1Text;
		Text _award2Text;
		Text _award3Text;
		Text _rankingText;
		Text _rankSelfText;
		Text _nickNameText;
		Text _iconText;
		Vector2 _orignalLeftSizeDelta;
		Vector2 _orignalMiddleSizeDelta;
		Vector2 _orignalRightSizeDelta;
		/// <summary>
		/// Keeps the award sizes from the first Init call, so sizes changed later by loaded images
		/// are not recorded as the originals.
		/// </summary>
		bool _isImgOriginSizeInited = false;

		PlayerInfoData _rankItemData;

		#region override

		public override void Init()
		{
			_headImage = transform.Find("Image_Head").GetComponent<CircleImage>();
			_award1Obj = GetChildGameObject("Award_Panel/Award1");
			_award2Obj = GetChildGameObject("Award_Panel/Award2");
			_award3Obj = GetChildGameObject("Award_Panel/Award3");
			_noJoinTipObj = GetChildGameObject("Award_Panel/Text");
			_award1Image = GetChildUIImage("Award_Panel/Award1/Image_Award");
			_award2Image = GetChildUIImage("Award_Panel/Award2/Image_Award");
			_award3Image = GetChildUIImage("Award_Panel/Award3/Image_Award");
			_bgImage = gameObject.GetComponent<Image>();
			_rankingImage = GetChildUIImage("Image_Level");
			_iconImage = GetChildUIImage("Image_Chip");
			_award1Text = GetChildUIText("Award_Panel/Award1/Text");
			_award2Text = GetChildUIText("Award_Panel/Award2/Text");
			_award3Text = GetChildUIText("Award_Panel/Award3/Text");
			_rankingText = GetChildUIText("Image_Level/Text1");
			_rankSelfText = GetChildUIText("Image_Level/Text");
			_nickNameText = GetChildUIText("Text_Name");
			_iconText = GetChildUIText("Text_ChipNum");
			if (!_isImgOriginSizeInited)
			{
				_orignalLeftSizeDelta = _award1Image.GetComponent<RectTransform>().sizeDelta;
				_orignalMiddleSizeDelta = _award2Image.GetComponent<RectTransform>().sizeDelta;
				_orignalRightSizeDelta = _award3Image.GetComponent<RectTransform>().sizeDelta;
				_isImgOriginSizeInited = true;
			}
		}

		/// <summary>
		/// The same object passed again is skipped even if its fields changed. An object that is
		/// not a PlayerInfoData leaves the row shown with nothing refreshed.
		/// </summary>
		public override void SetItemData(object pData)
		{
			if (pData == null)
			{
				transform.gameObject.SetActive(false);
				_rankItemData = null;
				return;
			}

			if (_rankItemData == pData)
			{
				return;
			}

			_rankItemData = pData as PlayerInfoData;
			transform.gameObject.SetActive(true);
			RefreshView(_rankItemData);
			
		}

		public void RefreshView(PlayerInfoData pData)
		{
			if (pData != null)
			{
				//头像
				_headImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");
				// The default head is set first so it stays visible until the remote image
				// replaces it.
				LocalImageLoader.GetInstance().LoadImageTexture(_headImage, pData.play.headUrl,
					EM_LocalLoaderType.HeadImg);
				//奖励
				if (pData.award == null || pData.award.awardList.Count < 1)
				{
					_award1Obj.SetActive(false);
					_award2Obj.SetActive(false);
					_award3Obj.SetActive(false);
				}
				else if (pData.award.awardList.Count == 1)
				{
					_award1Obj.SetActive(true);
					_award2Obj.SetActive(false);
					_award3Obj.SetActive(false);
					// On a successful load, the slot is set back to the size recorded in Init.
					LocalImageLoader.GetInstance().LoadImageTexture(_award1Image, pData.award.awardList[0].url, EM_LocalLoaderType.ActivityImg, (img, ret) =>
					{
						if(ret)
							_award1Image.GetComponent<RectTransform>().sizeDelta = _orignalLeftSizeDelta;
					});
					_award1Text.text = pData.award.awardList[0].name;
				}
				else if (pData.award.awardList.Count == 2)
				{
					_award1Obj.SetActive(true);
					LocalImageLoader.GetInstance().LoadImageTexture(_award1Image, pData.award.awardList[0].url, EM_LocalLoaderType.ActivityImg, (img, ret) =>
					{
						if(ret)
							_award1Image.GetComponent<RectTransform>().sizeDelta = _orignalLeftSizeDelta;
					});
					_award1Text.text = pData.award.awardList[0].name;
					_award2Obj.SetActive(true);
					LocalImageLoader.GetInstance().LoadImageTexture(_award2Image, pData.award.awardList[1].url, EM_LocalLoaderType.ActivityImg, (img, ret) =>
					{
						if(ret)
							_award2Image.GetComponent<RectTransform>().sizeDelta = _orignalMiddleSizeDelta;
					});
					_award2Text.text = pData.award.awardList[1].name;
					_award3Obj.SetActive(false);
				}
				else if (pData.award.awardList.Count == 3)
				{
					_award1Obj.SetActive(true);
					LocalImageLoader.GetInstance().LoadImageTexture(_award1Image, pData.award.awardList[0].url, EM_LocalLoaderType.ActivityImg, (img, ret) =>
					{
						if(ret)
							_award1Image.GetComponent<RectTransform>().sizeDelta = _orignalLeftSizeDelta;
					});
					_award1Text.text = pData.award.awardList[0].name;
					_award2Obj.SetActive(true);
					LocalImageLoader.GetInstance().LoadImageTexture(_award2Image, pData.award.awardList[1].url, EM_LocalLoaderType.ActivityImg, (img, ret) =>
					{
						if(ret)
							_award2Image.GetComponent<RectTransform>().sizeDelta = _orignalMiddleSizeDelta;
					});
					_award2Text.text = pData.award.awardList[1].name;
					_award3Obj.SetActive(true);
					LocalImageLoader.GetInstance().LoadImageTexture(_award3Image, pData.award.awardList[2].url, EM_LocalLoaderType.ActivityImg, (img, ret) =>
					{
						if(ret)
							_award3Image.GetComponent<RectTransform>().sizeDelta = _orignalRightSizeDelta;
					});
					_award3Text.text = pData.award.awardList[2].name;
				}

				//icon
				if (pData.iconType > 0 && pData.iconType < 4)
				{
					SetIconImage(iconImageList[pData.iconType - 1]);
				}

				//底框
				if (pData.play.rank > 0 && pData.play.rank < 4) 
				{
					SetBackGroundImage(itemBgList[pData.play.rank - 1]);
					SetRankImage(rankImageList[pData.play.rank - 1]);
				}
				else
				{
					SetBackGroundImage(itemBgList[itemBgList.Count - 1]);
					SetRankImage(rankImageList[rankImageList.Count - 1]);
					if (pData.play.isSelf == 1)
					{
						SetBackGroundImage(itemBgList[itemBgList.Count - 2]);
						SetRankImage(rankImageList[rankImageList.Count - 2]);
					}

					if (pData.inRank)
					{
						SetRankText(pData.play.isSelf == 1, pData.play.rank.ToString());
					}
					else
					{
						// A player outside the ranking shows the rank combined with a "+" marker
						// instead of the bare rank.
						SetRankText(pData.play.isSelf == 1, StringBuilderHelper.GetPathString(pData.play.rank.ToString(), "+"));
					}
				}

				//金币
				ShowNoJoinTip(pData.isJoin == 0);
				//名字_theme
				SetNameColor(pData.play.isSelf == 1 && pData.play.rank > 3);
				SetIcoinColor(pData.play.isSelf == 1 && pData.play.rank > 3);
				_nickNameText.StringIntercept(pData.play.userName, "...");
				// Counts whose absolute value is 1000 or more go through FormatUtil; for example,
				// "999" is shown as is, while "1500" is formatted.
				if(Math.Abs(long.Parse(pData.play.iconCount)) >= 1000)
					_iconText.text = FormatUtil.GetFormatSize(pData.play.iconCount);
				else
					_iconText.text = pData.play.iconCount;
			}
		}

		#endregion

		public void SetBackGroundImage(Sprite pSprite)
		{
			if (_bgImage != null && pSprite != null)
			{
				_bgImage.sprite = pSprite;
			}
		}

		public void SetRankImage(Sprite pSprite)
		{
			if (_rankingImage != null && pSprite != null)
			{
				_rankingImage.sprite = pSprite;
				_rankingImage.SetNativeSize();
				_rankingText.gameObject.SetActive(false);
				_rankSelfText.gameObject.SetActive(false);
			}
		}

		public void SetIconImage(Sprite pSprite)
		{
			if (_iconImage != null && pSprite != null)
			{
				_iconImage.sprite = pSprite;
				_iconImage.SetNativeSize();
			}
		}

		/// <summary>
		/// The no-join tip and the count text and icon are always in opposite states. Each one is
		/// toggled only when its current state differs.
		/// </summary>
		public void ShowNoJoinTip(bool pShow)
		{
			//!pShow，实际上是有显示数据则显示金币图片或数量
			if (_noJoinTipObj != null && _noJoinTipObj.activeSelf != pShow)
			{
				_noJoinTipObj.SetActive(pShow);
			}

			if (_iconText != null && _iconText.gameObject.activeSelf == pShow)
			{
				_iconText.gameObject.SetActive(!pShow);
			}

			if (_iconImage != null && _iconImage.gameObject.activeSelf == pShow)
			{
				_iconImage.gameObject.SetActive(!pShow);
			}
		}

		/// <summary>
		/// Exactly one of the two rank texts is active: the self text for the player's own row and
		/// the ordinary text otherwise.
		/// </summary>
		public void SetRankText(bool pIsSelf, string pRank)
		{
			if (_rankSelfText != null && _rankingText != null)
			{
				_rankSelfText.gameObject.SetActive(pIsSelf);
				_rankingText.gameObject.SetActive(!pIsSelf);
				if (pIsSelf)
					_rankSelfText.text = pRank;
				else
					_rankingText.text = pRank;
			}
		}

		public void SetNameColor(bool pIsSelf)
		{
			if (_nickNameText != null)
			{
				if (pIsSelf)
					_nickNameText.color = new Color32(206, 251, 212, 255);
				else
					_nickNameText.color = new Color32(122, 57, 21, 255);
			}
		}

		public void SetIcoinColor(bool pIsSelf)
		{
			if (_iconText != null)
			{
				if (pIsSelf)
					_iconText.color = new Color32(206, 251, 212, 255);
				else
					_iconText.color = new Color32(206, 123, 4, 255);
			}
		}

		public void SetDefaultHead()
		{
			if (_headImage != null)
			{
				_headImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");
			}
		}

		public override void Reset()
		{

		}

		/// <summary>
		/// Refreshing only puts the default head back; the other fields keep their current content.
		/// </summary>
		public override void RefreshData()
		{
			SetDefaultHead();
		}
	}
}
