/*
 * Shows the rewards of an opened chest from ChestSystemModel. FadeIn sets the chest icon from
 * _openChestType and fills up to four reward slots from _commonRewardList. Confirm closes the view
 * and, when the model holds a non-empty _newChestType, dispatches ShowGetNewChestView so
 * GetNewChestView follows. GetChestIconName is shared with the other chest views to map a chest
 * type to a sprite name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Basement;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 开启宝箱后的奖励展示，关闭后如果获得了同类新宝箱则提示
    public class ChestRewardView : UIBaseView
    {
        private const int C_MAX_REWARD = 4;
        private const string C_PATH_REWARD = "Panel/Rewards/Reward_{0}";

        private Image _chestIcon;
        private GameObject[] _rewardItems;

        public void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _chestIcon = GetChildUIImage("Panel/ChestIcon");
            _rewardItems = new GameObject[C_MAX_REWARD];
            for (int i = 0; i < C_MAX_REWARD; i++)
            {
                // A slot whose object is missing stays null and is skipped in FadeIn.
                _rewardItems[i] = GetChildGameObject(string.Format(C_PATH_REWARD, i));
            }
            Button btnConfirm = GetChildUIButton("Panel/Button_Confirm");
            if (null != btnConfirm)
            {
                btnConfirm.onClick.AddListener(OnClickConfirm);
            }
        }

        public override void FadeIn()
        {
            base.FadeIn();
            ChestSystemModel model = ChestSystemModel.GetInstance();
            if (null != _chestIcon)
            {
                _chestIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(GetChestIconName(model._openChestType));
            }
            // A null reward list is treated as empty, which hides every slot.
            List<CommonRewardInfo> rewards = model._commonRewardList ?? new List<CommonRewardInfo>();
            for (int i = 0; i < _rewardItems.Length; i++)
            {
                GameObject item = _rewardItems[i];
                if (null == item)
                {
                    continue;
                }
                // Example: with 2 rewards, slots 0 and 1 show and slots 2 and 3 hide; rewards
                // beyond the fourth are not displayed.
                bool bShow = i < rewards.Count;
                item.SetActive(bShow);
                if (!bShow)
                {
                    continue;
                }
                CommonRewardInfo reward = rewards[i];
                // The first Text and Image found on the slot or its children, inactive ones
                // included, are used for the count and the icon.
                Text textCount = item.GetComponentInChildren<Text>(true);
                if (null != textCount)
                {
                    textCount.text = "x" + reward.count;
                }
                Image icon = item.GetComponentInChildren<Image>(true);
                // An empty image id keeps whatever sprite the slot already showed.
                if (null != icon && !string.IsNullOrEmpty(reward.m_imgId))
                {
                    icon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(reward.m_imgId);
                }
            }
        }

        private void OnClickConfirm()
        {
            SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            FadeOut();
            if (!string.IsNullOrEmpty(ChestSystemModel.GetInstance()._newChestType))
            {
                Dispatcher.Dispatch("ShowGetNewChestView");
            }
        }

        // 宝箱类型对应的图标
        public static string GetChestIconName(string chestType)
        {
            // Silver and Gold have their own sprites; any other value, including null, falls back
            // to Chest_L1_S2.
            switch (chestType)
            {
                case ChestType.Silver:
                    return "Chest_L2_S2";
                case ChestType.Gold:
                    return "Chest_L2_S3";
                default:
                    return "Chest_L1_S2";
            }
        }
    }
}
