/*
 * Drives one prop cell in the backpack grid: it caches its child widgets in Awake, fills them from
 * a TFPropData in RefreshView, and reports clicks by dispatching EventPropItemSelected with the
 * prop's PropIndex. Icons load asynchronously, with a mask shown until the load succeeds; role
 * cards use the masked role image and other props use the goods icon. Selection and in-use markers
 * are separate overlays toggled by SetSelectedItem and SetUsingItem.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using strange.extensions.mediation.impl;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class BackpackPropItem:UIView
    {
        private Text _Text_Name = null;
        private Image _goodImg = null;
        private GameObject _role = null;
        private Image _Image_Role = null;
        private Vector2 _ImgGoodsOriginSize;
        private GameObject _Image_Choice = null;
        private GameObject _Image_ResSelect = null;
        private GameObject _Image_Mask = null;
        private Text _Text_Count = null;
        private Image _Image_Level = null;
        private GameObject _RoleCardInfoGo = null;
        private Text _RoleCardInfoText = null;

        private int _ItemIndex;
        private TFPropData _PropData = null;

        protected override void Awake()
        {
            _Text_Name = GetChildUIText("Text_Name");
            _goodImg = GetChildUIImage("Image_Icon");
            // Captured before any sprite is loaded, so each loaded goods icon can be set back to
            // the prefab's size.
            _ImgGoodsOriginSize = _goodImg.rectTransform.sizeDelta;
            _role = GetChildGameObject("Mask");
            _Image_Role = GetChildUIImage("Mask/Image_SmallRole");
            _Image_Choice = GetChildGameObject("Image_Choice");
            if (_Image_Choice != null)
            {
                // Both overlays start hidden; RefreshView sets the selection from the data, and
                // SetUsingItem controls the in-use marker.
                _Image_Choice.SetActive(false);
            }
            _Image_ResSelect = GetChildGameObject("Image_Selete");
            if (_Image_ResSelect != null)
            {
                _Image_ResSelect.SetActive(false);
            }
            _Image_Mask = GetChildGameObject("Image_Mark");
            _Text_Count = GetChildUIText("Text_Number_Goods");
            _RoleCardInfoGo = GetChildGameObject("Image_Role_Time");
            _RoleCardInfoText = GetChildUIText("Image_Role_Time/Text");
            Button btn = GetComponent<Button>();
            if (null != btn)
            {
                // Cells without a Button component never report clicks.
                btn.onClick.AddListener(
                   () => {
                       OnClickedItem();
                       SoundManager.Instance().PlayActionSound("CommonClickBtn");
                   });
            }
            _Image_Level = GetChildUIImage("Image_Level");

            // Stays -1 until RefreshView runs, so a click before any data is bound dispatches -1.
            _ItemIndex = -1;
        }

        /// <summary>
        /// 是否显示体验卡图标，只有体验卡类型的体验卡显示体验卡图标
        /// </summary>
        /// <value><c>true</c> if this instance is show expression time; otherwise, <c>false</c>.</value>
        private bool IsShowExpressionTimeIcon
        {
            get
            {
                if (_PropData == null)
                {
                    return false;
                }

                bool isResult = false;
                // Only a New_Role_Card that carries roleExpCard can qualify, and then only when
                // its exchange_type equals RoleCardType.Time.
                if (_PropData.propType == TFPropData.PropType.New_Role_Card && _PropData.roleExpCard != null)
                {
                    isResult = (_PropData.roleExpCard.exchange_type == (int)RoleCardType.Time);
                }

                return isResult;
            }
        }

        /// <summary>
        /// 是否显示时间图标
        /// </summary>
        /// <value><c>true</c> if this instance is show time; otherwise, <c>false</c>.</value>
        private bool IsShowTime
        {
            get
            {
                if (_PropData == null)
                {
                    return false;
                }

                bool isResult = false;
                // Expression_Prop and Experience_Prop give true; Chip_Box_Prop, Interactive_Prop
                // and every other type give false.
                switch (_PropData.propType)
                {
                    case TFPropData.PropType.Chip_Box_Prop:
                        isResult = false;
                        break;
                    case TFPropData.PropType.Interactive_Prop:
                        isResult = false;
                        break;
                    case TFPropData.PropType.Expression_Prop:
                        isResult = true;
                        break;
                    case TFPropData.PropType.Experience_Prop:
                        isResult = true;
                        break;
                    default:
                        break;
                }

                return isResult;
            }
        }

        /// <summary>
        /// 刷新体验卡有效信息显示
        /// </summary>
        private void ShowRoleCardInfo()
        {
            // Role cards with card details show their remaining rounds or time through
            // PropUtils.GetRoleCardInfo; every other prop hides the badge, so a reused cell does
            // not keep an old badge.
            if (_PropData.propType == TFPropData.PropType.New_Role_Card && _PropData.roleExpCard != null)
            {
                _RoleCardInfoGo.gameObject.SetActive(true);
                _RoleCardInfoText.text = PropUtils.GetRoleCardInfo((RoleCardType)_PropData.roleExpCard.exchange_type, _PropData.roleExpCard.valid_timer, _PropData.roleExpCard.valid_timer);
            }
            else
            {
                _RoleCardInfoGo.gameObject.SetActive(false);
            }
        }

        private void ShowLevelImage()
        {
            // Upgrade materials show a grade badge from PropUtils.GetMaterialLevelSpriteName at
            // the sprite's native size; other props hide it.
            if (_PropData.propType == TFPropData.PropType.Upgrade_Stuff_Prop && _PropData.upgradeStuff != null)
            {
                _Image_Level.gameObject.SetActive(true);
                string spriteName = PropUtils.GetMaterialLevelSpriteName((MaterialLevel)_PropData.upgradeStuff.stuff_level);
                _Image_Level.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spriteName);
                _Image_Level.SetNativeSize();
            }
            else
            {
                _Image_Level.gameObject.SetActive(false);
            }
        }

        public void RefreshView(TFPropData propData)
        {
            // Null data leaves the cell showing whatever it last displayed.
            if (propData == null)
            {
                Debug.LogError("BackpackPropItem | RefreshView | role = null");
                return;
            }

            //刷新数据时更新
            _PropData = propData;
            _ItemIndex = propData.PropIndex;
            // Selection comes from the data's IsSelected flag, so a rebound cell reflects the
            // model rather than the last click.
            SetSelectedItem(propData.IsSelected);

            if (null != _Text_Name)
            {
                _Text_Name.text = propData.PropName;
            }
            UpdateImage(propData);
            _Text_Count.text = _PropData.PropCount.ToString();

            ShowLevelImage();
            ShowRoleCardInfo(); 
        }

        void UpdateImage(TFPropData propData)
        {
            // Resets the cell first: the mask covers it and both images stay hidden until the new
            // load reports success, so a failed load leaves only the mask visible.
            _Image_Mask.SetActive(true);
            _role.SetActive(false);
            _goodImg.gameObject.SetActive(false);

            if (propData.propType == TFPropData.PropType.New_Role_Card)
            {
                // Role cards load into the masked role image, and a successful load reveals the
                // Mask object instead of the goods icon.
                LocalImageLoader.GetInstance().LoadImageTexture(_Image_Role, propData.PropUrl, EM_LocalLoaderType.ItemImg, (img, ret) => {
                    if (ret)
                    {
                        _Image_Mask.SetActive(false);
                        _role.SetActive(true);
                    }
                });
            }
            else
            {
                LocalImageLoader.GetInstance().LoadImageTexture(_goodImg, propData.PropUrl, EM_LocalLoaderType.ItemImg, LoadImgCallBack);
            }
        }

        void LoadImgCallBack(Image img, bool isSuccessed)
        {
            if (null != img && isSuccessed)
            {
                _Image_Mask.SetActive(false);
                _goodImg.gameObject.SetActive(true);
                // Sets the icon back to the size captured in Awake.
                img.rectTransform.sizeDelta = _ImgGoodsOriginSize;
            }
        }

        private void OnClickedItem()
        {
            // Dispatches the prop's PropIndex, then lights this cell at once; other cells are only
            // cleared through BackpackPropListView.SetSelectedItem, which compares each prop
            // against the index.
            dispatcher.Dispatch("EventPropItemSelected", _ItemIndex);

            SetSelectedItem(true);
            
        }

        /// <summary>
        /// 设置 道具Item 选中/未选中
        /// </summary>
        /// <param name="bIsSelected">If set to <c>true</c> b is selected.</param>
        public void SetSelectedItem(bool bIsSelected)
        {
            // Assumes Image_Choice exists, unlike SetUsingItem, which tolerates a missing marker.
            if (_Image_Choice.activeSelf != bIsSelected)
            {
                _Image_Choice.SetActive(bIsSelected);
            }
        }

        /// <summary>
        /// 设置 道具Item 显示/隐藏使用中
        /// 仅卡片类可使用
        /// </summary>
        /// <param name="bIsUsing">If set to <c>true</c> b is using.</param>
        public void SetUsingItem(bool bIsUsing)
        {
            // Changes the marker only when the state differs, and does nothing when the
            // Image_Selete child is missing.
            if (_Image_ResSelect != null && _Image_ResSelect.activeSelf != bIsUsing)
            {
                _Image_ResSelect.SetActive(bIsUsing);
            }
        }
    }
}
