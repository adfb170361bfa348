/*
 * Renders one role card and reports clicks on it. Init looks up the card's child widgets once and
 * wires the background button. SetInfo fills the background, name, stars, level, usage text and
 * picture from a PersonalRoleDetailInfo. SetClickCallback stores the handler that a click passes
 * the current info to. Init must run before SetInfo, because SetInfo works only through the
 * references Init cached. A click does nothing until SetInfo has stored info, and the handler runs
 * only once one has been set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using DG.Tweening;

namespace VELLAVO.Views
{
	public class PersonalRoleShowItem : MonoBehaviour
	{
		/// <summary>
		/// Child paths are relative to this item's transform and are resolved with Transform.Find
		/// in Init. "Image_BG" is read twice: once for the clickable Button and once for the
		/// background Image.
		/// </summary>
		private const string C_PATH_BG = "Image_BG";
		private const string C_PATH_USING_TIMER = "Text_Number";
		private const string C_PATH_ROLE_IMAGE = "Image_Role_Texture";
		private const string C_PATH_ROLE_NAME = "Image_Content_Bg/Text_Name";
		private const string C_PATH_ROLE_STAR = "Image_Content_Bg/Image_Start";
		private const string C_PATH_ROLE_LEVEL = "Image_Content_Bg/Text_LV";
		private const string C_PATH_ROLE_EXPERIENCE_TIPS = "Image_Content_Bg/Text_2";

		/// <summary>
		/// The first sprite name is loaded for the role in use and the second for every other role.
		/// Both are loaded through AssetCacheManager.
		/// </summary>
		private const string C_RES_USING_BG_IMG = "List_Bg";
		private const string C_RES_UNUSING_BG_IMG = "List_Bg2";

		/// <summary>
		/// The select sprite is shown for a reached star and the unselect sprite for an unreached
		/// one.
		/// </summary>
		private const string C_RES_SELECT_Star_IMG = "Start2";
		private const string C_RES_UNSELECT_Star_IMG = "Start1";
		/// <summary>
		/// This is the number of star children looked up. Each star path joins C_PATH_ROLE_STAR
		/// with an index from 1 to 5 through StringBuilderHelper.GetPathString.
		/// </summary>
		private const int MaxStarCount = 5;

		/// <summary>
		/// This holds the info last given to SetInfo. The click listener reads this field when the
		/// click happens, so it passes whatever info was set most recently.
		/// </summary>
		private PersonalRoleDetailInfo v_Info;
		private Action<PersonalRoleDetailInfo> v_callback;

		private Image v_Bg;
		private Button v_clickBtn;
		private Text v_UsingTimer;
		private Image v_RoleImage;
		private Text v_RoleName;
		private List<Image> v_RoleStarList = new List<Image>();
		private Text v_RoleLevel;
		private Text v_TipsExperience;

		/// <summary>
		/// Each lookup runs only while its field is still null, so a repeated call keeps references
		/// already found. A child that is not found leaves its field null.
		/// </summary>
		public void Init()
		{
			if (null == v_clickBtn)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_BG);
				if (tReturnBtn != null)
				{
					v_clickBtn = tReturnBtn.gameObject.GetComponent<Button>();
				}
			}
            if (null == v_Bg)
            {
                Transform tReturnBtn = this.transform.Find(C_PATH_BG);
                if (tReturnBtn != null)
                {
                    v_Bg = tReturnBtn.gameObject.GetComponent<Image>();
                }
            }
			if (null == v_UsingTimer)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_USING_TIMER);
				if (tReturnBtn != null)
				{
                    v_UsingTimer = tReturnBtn.gameObject.GetComponent<Text>();
				}
			}
			if (null == v_RoleImage)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_ROLE_IMAGE);
				if (tReturnBtn != null)
				{
                    v_RoleImage = tReturnBtn.gameObject.GetComponent<Image>();
				}
			}
			if (null == v_RoleName)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_ROLE_NAME);
				if (tReturnBtn != null)
				{
                    v_RoleName = tReturnBtn.gameObject.GetComponent<Text>();
				}
			}
			// Stars are appended in path order 1 to 5, so when all five exist, list index i holds
			// star i+1.
			for (int i = 0; i < MaxStarCount; i++)
			{
				string tpath = StringBuilderHelper.GetPathString(new string[]
					{
						C_PATH_ROLE_STAR,
						(i+1).ToString()
					});
				Transform tImg = this.transform.Find(tpath);
				if (tImg != null)
				{
					Image txt = tImg.gameObject.GetComponent<Image>();
					if (txt != null)
					{
						v_RoleStarList.Add(txt);
					}
				}
			}
			if (null == v_RoleLevel)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_ROLE_LEVEL);
				if (tReturnBtn != null)
				{
                    v_RoleLevel = tReturnBtn.gameObject.GetComponent<Text>();
				}
			}
			if (null == v_TipsExperience)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_ROLE_EXPERIENCE_TIPS);
				if (tReturnBtn != null)
				{
                    v_TipsExperience = tReturnBtn.gameObject.GetComponent<Text>();
				}
			}
			// The listener is wired only after the lookups, because it needs v_clickBtn.
			InitClickEvent();
		}

		private void InitClickEvent()
		{
			if (v_clickBtn != null)
			{
				// A click before SetInfo is ignored. The open sound plays only when a callback is
				// present, and the callback then receives v_Info.
				v_clickBtn.onClick.AddListener(() =>
					{
						if (v_Info == null)
						{
							return;
						}
						if (v_callback != null)
						{
							SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
							v_callback(v_Info);
						}
					});
			}
		}

		/// <summary>
		/// Null info leaves the card unchanged. An owned role shows its stars, level and usage
		/// count. Any other own state hides those and shows the experience tip and the trial text
		/// instead.
		/// </summary>
		public void SetInfo(PersonalRoleDetailInfo info)
		{
			if (info != null)
			{
				v_Info = info;
				if (v_Bg != null)
				{
                    if (info.IsUsing)
                    {
                        v_Bg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_USING_BG_IMG);    
                    }
                    else
                    {
                        v_Bg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_UNUSING_BG_IMG);
                    }
				}

                //角色名字
                if (v_RoleName != null)
                {
                    v_RoleName.text = info.v_Role_Name;
                }
                // The experience tip is visible only for a role that is not owned.
                v_TipsExperience.gameObject.SetActive(info.GetOwnState != EM_RoleOwnState.Own);

                for (int i = 0; i < MaxStarCount; i++ )
                {
                    if (v_RoleStarList[i] != null)
                    {
                        v_RoleStarList[i].gameObject.SetActive(info.GetOwnState == EM_RoleOwnState.Own);
                    }
                }
                v_RoleLevel.gameObject.SetActive(info.GetOwnState == EM_RoleOwnState.Own);
				if(info.GetOwnState == EM_RoleOwnState.Own)
				{
                    // The localized template receives the usage count as its first format
                    // argument.
                    v_UsingTimer.text = string.Format(LocalizationManager.Instance().GetLocalizationText("PersonalRoleItemUsingCount"), info.v_Using_Timer.ToString());
				}
				else
				{
                    v_UsingTimer.text = LocalizationManager.Instance().GetLocalizationText("RoleIsExperienceText");
				}

                // The level label is built by joining "LV." and the role level through
                // GetPathString.
                v_RoleLevel.text = StringBuilderHelper.GetPathString(new string[]
					{
						"LV.",
						info.v_Role_Level.ToString()
					});
                // Star i (counted from 0) gets the select sprite when v_Role_Star >= i+1. For
                // example, v_Role_Star 3 fills stars 0 to 2 and leaves 3 and 4 empty. A value of 0
                // fills none, and any value above 5 fills all five.
                for (int i = 0; i < MaxStarCount; i++)
                {
                    if (v_RoleStarList[i] != null)
                    {
                        if (info.v_Role_Star >= i + 1)
                        {
                            v_RoleStarList[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_SELECT_Star_IMG);
                        }
                        else
                        {
                            v_RoleStarList[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_UNSELECT_Star_IMG);
                        }
                    }
                }

				// The picture is hidden while it loads and shown again only when the loader's
				// callback reports success through ret. With an empty URL, the image keeps its
				// earlier sprite and visibility.
				if (!string.IsNullOrEmpty(info.v_RoleUrl))
                {
                    v_RoleImage.gameObject.SetActive(false);
					LocalImageLoader.GetInstance().LoadImageTexture(v_RoleImage, info.v_RoleUrl, EM_LocalLoaderType.ItemImg, (img,ret)=>
					{
						if(ret)
						{
                            v_RoleImage.gameObject.SetActive(true);
                        }
                    });
                }
			}
		}

        /// <summary>
        /// The handler can be set before or after SetInfo, because the listener reads both fields
        /// only when a click happens.
        /// </summary>
        public void SetClickCallback(Action<PersonalRoleDetailInfo> callback)
		{
			v_callback = callback;
		}
	}
}
