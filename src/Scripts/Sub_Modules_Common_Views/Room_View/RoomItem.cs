/*
 * Drives one entry in a scrolling list of blind rooms. Awake caches the child detail view,
 * activity view, click panel and recommend effect, and SetItemData passes a RoomItemData on to
 * those children. A click on the panel first runs the chip-range check in IsShowTips, which
 * dispatches "ShowCommonTip" when the player's chips fall outside the room's carry limits;
 * otherwise it dispatches "TXJoinRoom" with the room's blind. Pressing the panel hides the
 * recommend effect, and releasing restores it from the stored data. SetItemData skips data equal
 * to what it already holds unless ResetAllData was called first.
 */
using UnityEngine;
using UnityEngine.UI;

using VELLAVO.ApiModel;
using VELLAVO.Common;

namespace VELLAVO.Views
{
    public class RoomItem : ScrollItem
    {
        /// <summary>
        /// Rebuilt in SetItemData from "RoomItem_" and the room's blind, then handed to the
        /// activity view; it stays empty until data arrives while an activity view exists.
        /// </summary>
        public string _roomFlag = "";
        private RoomItemDetailView _roomItemDetailView = null;
        private RoomActivityView _roomActivityView = null;

        private AKBlindRoomInfo _roomInfo = null;
        private RoomItemData _roomItemData = null;
        /// <summary>
        /// Set by ResetAllData so the next SetItemData refreshes even when the data is equal;
        /// cleared as soon as a refresh runs.
        /// </summary>
        private bool _bIsResetAll = false;

        private Button _buttonItem;              //滑动方块 Panel按钮
        private bool bIsCanClick = true;

        private GameObject _effectRecommend;  //推荐 特效
        private ParticleSystem _effectRecommend_p_Halo4;  //推荐 特效 p_Halo4

        /// <summary>
        /// The detail and activity components are added when the prefab lacks them, so later calls
        /// can reach them. Click, down and up handlers are attached only when the panel has no
        /// SystemEventHandler yet, so running this again on the same object adds no second set.
        /// </summary>
        protected override void Awake()
        {
            GameObject roomItemDetailView = GetChildGameObject("MaskPanel/Panel/information");
            if (roomItemDetailView != null)
            {
                _roomItemDetailView = roomItemDetailView.GetComponent<RoomItemDetailView>();
                if (null == _roomItemDetailView)
                {
                    _roomItemDetailView = roomItemDetailView.AddComponent<RoomItemDetailView>();
                }
            }

            GameObject roomActivityView = GetChildGameObject("MaskPanel/Panel/Activity_OBJ");
            if (roomActivityView != null)
            {
                _roomActivityView = roomActivityView.GetComponent<RoomActivityView>();
                if (null == _roomActivityView)
                {
                    _roomActivityView = roomActivityView.AddComponent<RoomActivityView>();
                }
            }

            //滑动方块 Panel按钮
            _buttonItem = GetChildUIButton("MaskPanel/Panel");
            if (_buttonItem != null)
            {
                if (_buttonItem.gameObject.GetComponent<SystemEventHandler>() == null)
                {
                    SystemEventHandler buttonItemEventHandler = _buttonItem.gameObject.AddComponent<SystemEventHandler>();
                    buttonItemEventHandler._OnClick = delegate (UnityEngine.EventSystems.PointerEventData evt)
                    {                        
                        OnClickedItem();
                        Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    };
                    buttonItemEventHandler._OnDown = delegate(UnityEngine.EventSystems.PointerEventData evt)
                    {
                        // The null check skips items that have not received data yet, so pressing
                        // an empty item leaves the effect alone.
                        if (_roomItemData != null)
                        {
                            ShowEFRecommend(false);
                        }
                    };
                    buttonItemEventHandler._OnUp = delegate (UnityEngine.EventSystems.PointerEventData evt)
                    {
                        if (_roomItemData != null)
                        {
                            // On release the effect follows the current data's recommend flag, so
                            // a room that is not recommended stays hidden after a press.
                            ShowEFRecommend(_roomItemData.bIsRecommendItem);
                        }
                    };
                }
            }

            //recommend特效
            _effectRecommend = GetChildGameObject("EF_Recommend");

            GameObject goEffectRecommend_p_Halo4 = GetChildGameObject("EF_Recommend/p_Halo4");
            if (goEffectRecommend_p_Halo4 != null)
            {
                _effectRecommend_p_Halo4 = goEffectRecommend_p_Halo4.GetComponent<ParticleSystem>();
            }
        }

        /// <summary>
        /// Show and Hide only reach the activity view; the detail view and the recommend effect
        /// keep their state.
        /// </summary>
        public override void Hide()
        {
            if (_roomActivityView)
            {
                _roomActivityView.Hide();
            }
        }

        public override void Show()
        {
            if (_roomActivityView)
            {
                _roomActivityView.Show();
            }
        }

        /// <summary>
        /// Same as Show, with no fade step of its own.
        /// </summary>
        public override void FadeIn()
        {
            if (_roomActivityView)
            {
                _roomActivityView.Show();
            }
        }

        /// <summary>
        /// Only the detail view gets the caller's destroy flag; the activity view is always told
        /// not to destroy. The recommend effect is hidden in every case.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            if (_roomItemDetailView != null)
            {
                _roomItemDetailView.FadeOut(isNeedDestroy);
            }
            if (_roomActivityView != null)
            {
                _roomActivityView.FadeOut(false);
            }
            ShowEFRecommend(false);
        }

        private void ShowEFRecommend(bool bIsShow)
        {
            if (_effectRecommend != null)
            {
                _effectRecommend.SetActive(bIsShow);
            }
        }

        public void OnClickedItem()
        {                                               
            // IsShowTips also returns true when no room info is set, so the blind read below runs
            // only after SetItemData has stored a room.
            if (IsShowTips())
            {
                return;
            }
            ApiModel.AKApplyBlindMatch applyBlindMatch = new ApiModel.AKApplyBlindMatch();
            // The join request carries only the room's blind, placed in its small blind field.
            applyBlindMatch._roomSmallBlind = _roomInfo._roomBlind;
            dispatcher.Dispatch("TXJoinRoom", applyBlindMatch);
        }

        public void SetStatus(bool bIsInteractable)
        {
            if (_buttonItem != null)
            {
                _buttonItem.interactable = bIsInteractable;
            }
        }

        //抽出弹出tips逻辑
        private bool IsShowTips()
        {
            // A true result blocks the join. Missing room info is logged and treated as blocked.
            if (_roomInfo == null)
            {
                Debug.LogError("RoomItem | IsShowTips() | _roomInfo = null");
                return true;
            }

            long ownerChips = Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount;
            // Example: carry min 1000, max 5000. With 6000 chips bIsOverflow is true and
            // "More_Chip_Tip" shows; with 800 chips bIsFewChips is true and "Less_Chip_Tip" shows.
            // When min equals max, overflow is never set, so a fixed buy-in room only turns away
            // players with too few chips.
            bool bIsOverflow = (ownerChips > _roomInfo._roomCarryMax && _roomInfo._roomCarryMin != _roomInfo._roomCarryMax) ? true : false;
            bool bIsFewChips = (ownerChips < _roomInfo._roomCarryMin) ? true : false;

            // A max of 0 or less means no upper limit, so only the minimum is checked.
            if (_roomInfo._roomCarryMax > 0)
            {
                if (bIsOverflow == true)
                {
                    ShowTips(Manager.LocalizationManager.Instance().GetLocalizationText("More_Chip_Tip"));
                    return true;
                }
                else if (bIsFewChips == true)
                {
                    ShowTips(Manager.LocalizationManager.Instance().GetLocalizationText("Less_Chip_Tip"));
                    return true;
                }
            }
            else
            {
                if (bIsFewChips == true)
                {
                    ShowTips(Manager.LocalizationManager.Instance().GetLocalizationText("Less_Chip_Tip"));
                    return true;
                }
            }
            return false;
        }

        public void ResetAllData()
        {
            // Only sets the flag; nothing redraws until the next SetItemData.
            _bIsResetAll = true;
        }

        public override void SetItemData(System.Object data)
        {
            // Objects that are not RoomItemData are logged and ignored, and the current display
            // stays.
            RoomItemData roomItemData = data as RoomItemData;
            if (roomItemData == null)
            {
                Debug.LogError("RoomItem | SetItemData() | roomItemData = null");
                return;
            }

            if ((_roomItemData != null) && (roomItemData != null))
            {
                // Equal data with no pending reset returns before any view is touched, which keeps
                // repeated list refreshes from redrawing unchanged items.
                if (_roomItemData.Equals(roomItemData))
                {
                    if (!_bIsResetAll)
                    {
                        return;
                    }
                }
            }

            _roomItemData = roomItemData;
            // Stored here for IsShowTips and OnClickedItem to read on the next click.
            _roomInfo = roomItemData.roomInfo;
            _bIsResetAll = false;

            if (_roomItemDetailView != null)
            {
                _roomItemDetailView.RefreshView(_roomItemData);
            }
            if (_roomActivityView != null)
            {
                //当前房间item唯一标识
                //活动图片在ActivityView加载缓存会用到唯一标识标记此加载请求 注意ApiModel.MsgActCommonInfoACK需使用标识字段
                _roomFlag = Utils.StringBuilderHelper.GetPathString("RoomItem_", _roomInfo._roomBlind.ToString());
                // Flag and room info are assigned before RefreshView, so they are already in place
                // when the activity view refreshes.
                _roomActivityView.RoomFlag = _roomFlag;
                _roomActivityView.RoomInfo = _roomInfo;
                _roomActivityView.RefreshView(_roomItemData.listActTaskInfo);
            }

            //刷新特效显示数据handle
            RefreshEffectRecommend();
        }

        //刷新 特效显示数据handle
        public void RefreshEffectRecommend()
        {
            // Does nothing before the first SetItemData.
            if (_roomItemData == null)
            {
                return;
            }

            //show/hide
            ShowEFRecommend(_roomItemData.bIsRecommendItem);

            if (_roomItemData.roomItemConfig != null)
            {
                // ParticleSystem.main is a struct that writes through to the particle system, so
                // setting startColor on this local copy retints the halo.
                ParticleSystem.MainModule main = _effectRecommend_p_Halo4.main;
                main.startColor = _roomItemData.roomItemConfig.Color_EF_Recommend;
            }
        }

        private void ShowTips(string tip, float showTime = 2f)
        {
            // An empty tip is logged and nothing is dispatched.
            if (string.IsNullOrEmpty(tip))
            {
                Debug.LogError("RoomItem | ShowTips() | tip = null or empty");
                return;
            }
            // Shown as a middle common tip; ShowTime defaults to 2.
            TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            config.Content = tip;
            config.ShowTime = showTime;
            
            dispatcher.Dispatch("ShowCommonTip", config);
        }
    }
}
