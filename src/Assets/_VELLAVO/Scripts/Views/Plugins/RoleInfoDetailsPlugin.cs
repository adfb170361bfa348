/*
 * Drives the role page: a header for the role in use plus a scrolling list of the other roles.
 * Init resolves the header widgets under Image_Bg. It also attaches and initialises a
 * PersonalRoleShowListView on the scroll content and a PersonalRoleModelPlugin on Image_Bg.
 * UpdateRolePageInfo sends the roles not in use to the list and shows the first role in use in the
 * header and the model. Both list clicks and model clicks dispatch "JumpToShowRoleSystem" through
 * v_Dispatcher, which the owner must set for either to do anything.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using System.Collections.Generic;

using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    public class RoleInfoDetailsPlugin : MonoBehaviour
    {
		#region define
		/// <summary>
		/// Image_Bg hosts the model plugin, and every header widget path below starts under it.
		/// </summary>
		private const string C_PATH_Role_MODEL_PLUGIN = "Image_Bg";

		private const string C_PATH_USING_ROLE_NAME = "Image_Bg/Text_Name";
		private const string C_PATH_USING_ROLE_LEVEL = "Image_Bg/Image_Content_Bg/Text_LV";
		private const string C_PATH_USING_ROLE_START = "Image_Bg/Image_Content_Bg/Image_Start";
		private const string C_PATH_USING_ROLE_TIMER = "Image_Bg/Image_Content_Bg/Text_Number";
        private const string C_PATH_USING_ROLE_EXPERIENCE_TEXT = "Image_Bg/Text_experience";
        private const string C_PATH_Role_SHOW_LISTVIEW = "Scroll View/Viewport/Content";
        /// <summary>
        /// The 3D model view is the button that opens the role system without a payload.
        /// </summary>
        private const string C_PATH_Role_ROLR_BTN= "Image_Bg/RawImage_3D";

        private const int MaxStarCount = 5;
        private const string C_RES_SELECT_Star_IMG = "Start2";
        private const string C_RES_UNSELECT_Star_IMG = "Start1";
        #endregion

        #region private property
        private Text v_UsingRoleNameText;                                 //当前正在使用角色名
        private Text v_UsingRoleLevelText;                                 //当前正在使用角色等级
        private Text v_UsingRoleTimer;                                  //当前角色使用的时间

        private List<Image> v_RoleStarList = new List<Image>();
        private Button v_ClickRoleBtn;
        private Text v_RoleExperienceText;
        private PersonalRoleShowListView v_RoleShowListview;
        private PersonalRoleModelPlugin v_RoleModelPlugin;
        #endregion

        #region function
        /// <summary>
        /// This is assigned by the owner of the panel. While it is null, list clicks and model
        /// clicks send nothing, and model clicks play no sound.
        /// </summary>
        public IEventDispatcher v_Dispatcher { get; set; }
        public void Init()
        {
			if (null == v_UsingRoleNameText)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_USING_ROLE_NAME);
				if (tReturnBtn != null)
				{
                    v_UsingRoleNameText = tReturnBtn.gameObject.GetComponent<Text>();
				}
			}

            if (null == v_UsingRoleLevelText)
            {
                Transform tReturnBtn = this.transform.Find(C_PATH_USING_ROLE_LEVEL);
                if (tReturnBtn != null)
                {
                    v_UsingRoleLevelText = tReturnBtn.gameObject.GetComponent<Text>();
                }
            }
            // Stars are appended in path order, so when all five are found, index i is star i+1.
            // UpdateUsingRole relies on this order.
            for (int i = 0; i < MaxStarCount; i++)
            {
                string tpath = StringBuilderHelper.GetPathString(new string[]
					{
						C_PATH_USING_ROLE_START,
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

            if (null == v_UsingRoleTimer)
			{
				Transform tReturnBtn = this.transform.Find(C_PATH_USING_ROLE_TIMER);
				if (tReturnBtn != null)
				{
                    v_UsingRoleTimer = tReturnBtn.gameObject.GetComponent<Text>();
				}
			}

            if (null == v_ClickRoleBtn)
            {
                Transform tReturnBtn = this.transform.Find(C_PATH_Role_ROLR_BTN);
                if (tReturnBtn != null)
                {
                    v_ClickRoleBtn = tReturnBtn.gameObject.GetComponent<Button>();
                    // The listener is added inside the null guard, so it is wired once for the
                    // button that was found.
                    v_ClickRoleBtn.onClick.AddListener(() =>
                        {
                            OnClickModelCallback();
                        });
                }
            }
            if (null == v_RoleExperienceText)
            {
                Transform tReturnBtn = this.transform.Find(C_PATH_USING_ROLE_EXPERIENCE_TEXT);
                if (tReturnBtn != null)
                {
                    v_RoleExperienceText = tReturnBtn.gameObject.GetComponent<Text>();
                }
            }

            if (null == v_RoleShowListview)
			{
				Transform tItem = this.transform.Find(C_PATH_Role_SHOW_LISTVIEW);
				if (tItem != null)
				{
					// The list view's own Init must run before its SetData, because Init is where
					// it finds its row template.
					PersonalRoleShowListView t_item = tItem.gameObject.AddComponent<PersonalRoleShowListView>();
					if (t_item != null)
					{
						t_item.Init();
                        v_RoleShowListview = t_item;
					}
				}
			}
			if (null == v_RoleModelPlugin)
			{
				Transform tModel = this.transform.Find(C_PATH_Role_MODEL_PLUGIN);
				if (tModel != null)
				{
                    PersonalRoleModelPlugin t_model = tModel.gameObject.AddComponent<PersonalRoleModelPlugin>();
					if (t_model != null)
					{
						t_model.Init();
                        v_RoleModelPlugin = t_model;
					}
				}
			}
        }

		/// <summary>
		/// Roles in use are left out of the list because the header shows them. The click callback
		/// is set after SetData so that rows created by this call also receive it.
		/// </summary>
		public void UpdateRolePageInfo(List<PersonalRoleDetailInfo> pInfoList)
		{
            if (v_RoleShowListview != null)
            {
                List<PersonalRoleDetailInfo> allRoleShowInfo = new List<PersonalRoleDetailInfo>();

                for (int i = 0; i < pInfoList.Count; i++)
                {
                    if (!pInfoList[i].IsUsing)
                    {
                        allRoleShowInfo.Add(pInfoList[i]);
                    }
                }

                v_RoleShowListview.SetData(allRoleShowInfo);
                // An item click forwards the chosen role as the event payload. A null role only
                // logs a warning.
                v_RoleShowListview.SetItemClickCallback((param) =>
                    {
                        if (param == null)
                        {
                            Debug.LogWarning("RoleInfoDetailPlugin SetItemClickCallback param is null");
                            return;
                        }
						if(v_Dispatcher != null)
						{
                            v_Dispatcher.Dispatch("JumpToShowRoleSystem", param);
						}
                    });
            }

            // Only the first role in use is shown. If no role is in use, the header and the model
            // keep what they showed before.
            for (int i = 0; i < pInfoList.Count; i++)
            {
                if (pInfoList[i] != null && pInfoList[i].IsUsing)
                {
                    UpdateUsingRole(pInfoList[i]);
                    return;
                }
            }
		}

		/// <summary>
		/// Forwards visibility to the model plugin. Nothing happens if Init did not find Image_Bg.
		/// </summary>
		public void ShowRole(bool isShow)
		{
            if (v_RoleModelPlugin != null)
            {
                v_RoleModelPlugin.SetRoleStatus(isShow);
            }
        }

        //更新（单一）已选择角色
        private void UpdateUsingRole(PersonalRoleDetailInfo pInfo)
		{
            // Fills the header texts and stars and then the model. A null info leaves everything
            // unchanged.
            if (pInfo == null)
            {
                return;
            }

            v_UsingRoleNameText.text = pInfo.v_Role_Name;
            v_UsingRoleLevelText.text = StringBuilderHelper.GetPathString(new string[]
					{
						"LV.",
						pInfo.v_Role_Level.ToString()
					});
            // An owned role shows its usage count and the in-use label. Any other own state shows
            // the cannot-grow message and the trial label instead.
            if (pInfo.GetOwnState == EM_RoleOwnState.Own)
            {
                v_UsingRoleTimer.text = string.Format(LocalizationManager.Instance().GetLocalizationText("PersonalRoleItemUsingCount"), pInfo.v_Using_Timer.ToString());
                v_RoleExperienceText.text = LocalizationManager.Instance().GetLocalizationText("RoleIsUsingText");
            }
            else
            {
                v_UsingRoleTimer.text = LocalizationManager.Instance().GetLocalizationText("ExperienceRoleCannotGrowUp");
                v_RoleExperienceText.text = LocalizationManager.Instance().GetLocalizationText("RoleIsExperienceText");
            }
            // This uses the same rule as the cards: v_Role_Star 4 fills the first four stars and
            // leaves the fifth empty.
            for (int i = 0; i < MaxStarCount; i++)
            {
                if (v_RoleStarList[i] != null)
                {
                    if (pInfo.v_Role_Star >= i + 1)
                    {
                        v_RoleStarList[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_SELECT_Star_IMG);
                    }
                    else
                    {
                        v_RoleStarList[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(C_RES_UNSELECT_Star_IMG);
                    }
                }
            }

            // The model is updated last, with the role id and skin id.
            SetUsingRoleMode(pInfo.v_Role_ID, pInfo.v_Skin_ID);
		}

		//更新模型（当前使用的人物）
		private void SetUsingRoleMode(string roleId, string skinId)
		{
            if (v_RoleModelPlugin != null)
            {
                v_RoleModelPlugin.UpdateRoleModel(roleId, skinId);
            }
		}

		//当前使用角色模型点击返回回调
		private void OnClickModelCallback()
		{
            // The open sound plays only when the dispatcher is set. Unlike list clicks, this event
            // carries no role.
            if (v_Dispatcher != null)
            {
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                v_Dispatcher.Dispatch("JumpToShowRoleSystem");
            }
		}
        #endregion
    }
}
