/*
 * Shows one role group in a scroll list: its name, icon, in-use mark, selection highlight and red
 * dot. It reports clicks through the dispatcher. Init must run before any data is set, because it
 * caches the child objects and wires the click; SetItemData from the list passes through to
 * SetData. Each SetData reads the selection from RoleManager, and a click only dispatches the
 * group id without changing IsSelected itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.CtrlEvent;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 角色系统左侧的角色组列表项：组名、图标、使用中和新消息标记，点击选中该组
    public class RoleGroupItem : ScrollItem
    {
        private Text _groupName;
        private Image _groupIcon;
        private GameObject _selected;
        private GameObject _using;
        private GameObject _newsPoint;
        private RoleGroupCfgApi _groupInfo;
        private bool _isSelected;

        public string GroupID
        {
            get
            {
                // An item without data reports an empty id.
                return _groupInfo != null ? _groupInfo.v_group_id : string.Empty;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // The setter drives the highlight object, so Init must have run before it is used.
                _selected.SetActive(value);
            }
        }

        public override void Init()
        {
            _groupName = GetChildUIText("Text_Name");
            _groupIcon = GetChildUIImage("Image_Icon");
            _selected = GetChildGameObject("Selected");
            _using = GetChildGameObject("Using");
            _newsPoint = GetChildGameObject("RedPoint");
            // A Button is added when the object lacks one, so the click listener always has a
            // target.
            Button button = gameObject.GetComponent<Button>();
            if (button == null)
            {
                button = gameObject.AddComponent<Button>();
            }
            button.onClick.AddListener(OnClickItem);
        }

        public override void SetItemData(object data)
        {
            // Data of any other type becomes null through the as cast. That clears the stored
            // group and leaves the visible fields as they were.
            SetData(data as RoleGroupCfgApi);
        }

        public void SetData(RoleGroupCfgApi info)
        {
            _groupInfo = info;
            if (info == null)
            {
                return;
            }
            _groupName.text = info.v_group_name;
            if (!string.IsNullOrEmpty(info.v_groupIcon_url))
            {
                // The icon path is joined to the configured image host to form the URL passed to
                // the loader.
                string url = StringBuilderHelper.GetPathString(ConfigManager.Instance().GetHostConfig()._imageGetHost, info.v_groupIcon_url);
                LocalImageLoader.GetInstance().LoadImageTexture(_groupIcon, url, EM_LocalLoaderType.ItemImg);
            }
            _using.SetActive(info.IsUsing);
            IsSelected = RoleManager.GetInstance().SelectedGroupID == info.v_group_id;
            ResetNewsStatus();
        }

        // 组有新消息，或组内角色有新角色/新皮肤/可升级时显示红点
        public void ResetNewsStatus()
        {
            if (_groupInfo == null)
            {
                _newsPoint.SetActive(false);
                return;
            }
            bool hasNews = _groupInfo.HasNews;
            List<RoleCfgApi> roles = RoleManager.GetInstance().GetRoleListByGroupID(_groupInfo.v_group_id);
            if (roles != null)
            {
                // The loop stops at the first role with news. If the group itself has news, no
                // role is checked.
                for (int i = 0; i < roles.Count && !hasNews; i++)
                {
                    string roleId = roles[i].role_id;
                    hasNews = RoleManager.GetInstance().IsContainsNewRoleID(roleId)
                        || RoleManager.GetInstance().IsContainsNewAvatarID(roleId)
                        || RoleManager.GetInstance().IsContainsCanUpgradeID(roleId);
                }
            }
            _newsPoint.SetActive(hasNews);
        }

        private void OnClickItem()
        {
            // Clicks on an empty or already selected item are ignored, so choosing the current
            // group again dispatches nothing.
            if (_groupInfo == null || _isSelected)
            {
                return;
            }
            SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
            dispatcher.Dispatch(RoleSystemEvent.SelectGroup, _groupInfo.v_group_id);
        }
    }
}
