/*
 * Shows the new chest gained while opening one. FadeIn sets the icon from
 * ChestSystemModel._newChestType and then clears that field, so ChestRewardView will not chain to
 * this view again until a new type is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 开箱后获得一个同类新宝箱的提示
    public class GetNewChestView : UIView
    {
        private Image _chestIcon;

        public void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _chestIcon = GetChildUIImage("Panel/ChestIcon");
            Button btnConfirm = GetChildUIButton("Panel/Button_Confirm");
            if (null != btnConfirm)
            {
                btnConfirm.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                    FadeOut();
                });
            }
        }

        public override void FadeIn()
        {
            base.FadeIn();
            if (null != _chestIcon)
            {
                _chestIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(ChestRewardView.GetChestIconName(ChestSystemModel.GetInstance()._newChestType));
            }
            // The order matters: clearing before setting the icon would show the default
            // Chest_L1_S2 icon.
            ChestSystemModel.GetInstance()._newChestType = string.Empty;
        }
    }
}
