/*
 * Shows one role's skins as a pool of item objects plus a detail area for the selected skin, and
 * turns clicks into dispatched events. Init must run first: it finds the child widgets and hooks
 * the operate button, and any widget left null is skipped later. RefreshView clears the selection,
 * then UpdateViewData picks a skin and redraws the items and the details. Clicking an item changes
 * the selection and sends a preview, while the operate button asks to use or unlock the selected
 * skin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 角色属性的皮肤页：皮肤列表，点选预览，已拥有的可使用，未拥有的去解锁
    public class RolePropertySkinView : UIView
    {
        private Transform _content;
        private Text _skinName;
        private Text _unlockDesc;
        private Button _operateBtn;
        private Text _operateText;

        /// <summary>
        /// Items are only ever added, never destroyed. A shorter skin list hides the extra items,
        /// so item i always stands for skin i.
        /// </summary>
        private List<GameObject> _items = new List<GameObject>();

        private string _roleId = "";
        private RoleSkinCfgApi _skinCfg;
        private OneSkinCfgApi _selectSkin;

        public void Init(RolePropertyView parentView)
        {
            _content = GetChildTransform("Scroll_View/Viewport/Content");
            _skinName = GetChildUIText("Text_SkinName");
            _unlockDesc = GetChildUIText("Text_UnlockDesc");
            _operateBtn = GetChildUIButton("Button_Operate");
            _operateText = GetChildUIText("Button_Operate/Text");
            if (_operateBtn != null)
            {
                _operateBtn.onClick.AddListener(OnClickOperate);
            }
        }

        // 切换角色或取到皮肤配置后刷新，默认选中正在使用的皮肤
        public void RefreshView(string role_id, RoleSkinCfgApi skinCfg)
        {
            _roleId = role_id;
            _selectSkin = null;
            UpdateViewData(skinCfg);
        }

        // 皮肤配置变化(使用、解锁后)，保持当前选中
        public void UpdateViewData(RoleSkinCfgApi skinCfg)
        {
            _skinCfg = skinCfg;
            if (_skinCfg == null)
            {
                return;
            }

            // If a skin was selected before, the skin with the same id is kept, or else the first
            // skin. Only when there was no earlier selection does the skin in use win. For
            // example, after RefreshView the list [A, B in use, C] selects B, and after a click on
            // C an update keeps C.
            List<OneSkinCfgApi> skins = _skinCfg.cur_role_skin_cfg_list;
            OneSkinCfgApi select = null;
            for (int i = 0; i < skins.Count; i++)
            {
                if (_selectSkin != null && skins[i].skin_id == _selectSkin.skin_id)
                {
                    select = skins[i];
                }
                if (_selectSkin == null && skins[i].isUsing)
                {
                    select = skins[i];
                }
            }
            if (select == null && skins.Count > 0)
            {
                select = skins[0];
            }
            // With an empty list the selection becomes null, and RefreshSelectInfo then leaves the
            // detail texts as they were.
            _selectSkin = select;

            RefreshItems();
            RefreshSelectInfo();
        }

        private void RefreshItems()
        {
            List<OneSkinCfgApi> skins = _skinCfg.cur_role_skin_cfg_list;
            // New items are made only while the list is longer than the pool and a content parent
            // exists. A missing prefab stops the growth, so later skins get no item.
            while (_items.Count < skins.Count && _content != null)
            {
                GameObject prefab = LoadPrefabSync("Item_RoleSkin");
                if (prefab == null)
                {
                    break;
                }
                GameObject go = Instantiate(prefab);
                go.transform.SetParent(_content, false);
                // The index is copied to a local so each handler keeps its own slot number,
                // instead of reading the count at click time.
                int index = _items.Count;
                go.GetComponent<Button>().onClick.AddListener(() => OnClickItem(index));
                _items.Add(go);
            }

            for (int i = 0; i < _items.Count; i++)
            {
                GameObject go = _items[i];
                if (i >= skins.Count)
                {
                    go.SetActive(false);
                    continue;
                }
                OneSkinCfgApi skin = skins[i];
                go.SetActive(true);
                go.transform.Find("Text_Name").GetComponent<Text>().text = skin.skin_name;
                go.transform.Find("Image_Using").gameObject.SetActive(skin.isUsing);
                // Every skin that is not owned shows the lock, however it can be unlocked.
                go.transform.Find("Image_Lock").gameObject.SetActive(skin.GetSkinOwnType != OneSkinCfgApi.EM_SkinOwnType.Own);
                go.transform.Find("Image_New").gameObject.SetActive(skin.is_new);
                go.transform.Find("Image_Select").gameObject.SetActive(skin == _selectSkin);
                LocalImageLoader.GetInstance().LoadImageTexture(go.transform.Find("Image_Skin").GetComponent<Image>(), skin.skin_url, EM_LocalLoaderType.ItemImg);
            }
        }

        private void RefreshSelectInfo()
        {
            if (_selectSkin == null)
            {
                return;
            }
            if (_skinName != null)
            {
                _skinName.text = _selectSkin.skin_name;
            }

            OneSkinCfgApi.EM_SkinOwnType ownType = _selectSkin.GetSkinOwnType;
            if (_unlockDesc != null)
            {
                // The unlock text is shown only for ActUnlock skins, but it is set in every case.
                _unlockDesc.gameObject.SetActive(ownType == OneSkinCfgApi.EM_SkinOwnType.ActUnlock);
                _unlockDesc.text = _selectSkin.act_unlock_desc;
            }
            if (_operateBtn != null)
            {
                // The button shows only for an owned skin not in use, labelled Use, or for a
                // CurrencyUnlock skin, labelled Unlock. Otherwise it is hidden.
                bool canUse = ownType == OneSkinCfgApi.EM_SkinOwnType.Own && !_selectSkin.isUsing;
                bool canUnlock = ownType == OneSkinCfgApi.EM_SkinOwnType.CurrencyUnlock;
                _operateBtn.gameObject.SetActive(canUse || canUnlock);
                if (_operateText != null)
                {
                    _operateText.text = LocalizationManager.Instance().GetLocalizationText(canUse ? "Use" : "Unlock");
                }
            }
        }

        private void OnClickItem(int index)
        {
            // A click before any config arrived, or an index past the current list, is ignored.
            if (_skinCfg == null || index >= _skinCfg.cur_role_skin_cfg_list.Count)
            {
                return;
            }
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
            _selectSkin = _skinCfg.cur_role_skin_cfg_list[index];
            RefreshItems();
            RefreshSelectInfo();

            // 大厅里的角色换上预览的皮肤
            PreviewSkinInfo info = new PreviewSkinInfo();
            info.m_roleId = _roleId;
            info.m_skin_id = _selectSkin.skin_id;
            dispatcher.Dispatch("PrewviewRoleSkin", info);
        }

        private void OnClickOperate()
        {
            if (_selectSkin == null)
            {
                return;
            }
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
            // An owned skin asks to be used; a CurrencyUnlock skin opens the unlock view with the
            // role and skin ids. Any other ownership type does nothing.
            if (_selectSkin.GetSkinOwnType == OneSkinCfgApi.EM_SkinOwnType.Own)
            {
                dispatcher.Dispatch("RequestUseSkin", new object[] { _roleId, _selectSkin.skin_id });
            }
            else if (_selectSkin.GetSkinOwnType == OneSkinCfgApi.EM_SkinOwnType.CurrencyUnlock)
            {
                dispatcher.Dispatch("ShowRolePropertyUnlockView", new object[] { RolePropertyUnlockView.RolePropertyUnlockType.Skin, _roleId, _selectSkin.skin_id });
            }
        }
    }
}
