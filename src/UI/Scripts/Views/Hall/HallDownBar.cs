/*
 * Sets up the hall's bottom bar. Init finds child buttons, labels and red-dot objects by their
 * hierarchy paths. It also attaches click handlers that dispatch a named show-view event and play
 * an open sound. The red-dot methods for settings, messages, friends, role system and Niudan read
 * counts or flags from UserInfoManager, RoleManager or NiudanModel and switch a dot's active
 * state, so they depend on Init having run first. SetShopDiscountStatus drives the shop discount
 * label from a ShopDiscountInfo, and RefreshDownBtnState turns the buttons' click handling on or
 * off together.
 */
using System;
using VELLAVO;
using VELLAVO.Utils;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    /// <summary>
    /// Every reference here is found under "Panel/Image_DownBarBG" and stays null until Init runs,
    /// so the public methods either check for null or need Init first.
    /// </summary>
    public class HallDownBar : UIView
    {
        #region 界面元素

        #region 左下角

        /// <summary>
        /// 好友按钮
        /// </summary>
        private UnityEngine.UI.Button _friendButton;
        /// <summary>
        /// 背包按钮
        /// </summary>
        private UnityEngine.UI.Button _backpackButton;
        /// <summary>
        /// 设置按钮
        /// </summary>
        private UnityEngine.UI.Button _setUpButton;

        #endregion

        #region 右下角

        /// <summary>
        /// 商城按钮
        /// </summary>
        private UnityEngine.UI.Button _shopButton;

        /// <summary>
        /// 商城折扣标签
        /// </summary>
        private GameObject _shopDiscountGo;
        /// <summary>
        /// The text inside _shopDiscountGo, written by SetShopDiscountStatus only when the parsed
        /// discount is positive.
        /// </summary>
        private UnityEngine.UI.Text _shopDiscountText;
        /// <summary>
        /// 反馈按钮
        /// </summary>
        private UnityEngine.UI.Button _feedBackButton;
        /// <summary>
        /// 消息按钮
        /// </summary>
        private UnityEngine.UI.Button _msgCenterButton;

        /// <summary>
        /// Opens the prop shop; its child Image_RedDot is the Niudan red point.
        /// </summary>
        private UnityEngine.UI.Button _propShopButton;
        //道具商店

        /// <summary>
        /// 转盘倒计时
        /// </summary>
        private int _sumTime;

        #endregion

        #region 红点

        /// <summary>
        /// 设置红点
        /// </summary>
        private GameObject m_goSettingRedPoint;
        /// <summary>
        /// 好友红点
        /// </summary>
        private GameObject m_goFriendRedPoint;
        /// <summary>
        /// 信息中心红点
        /// </summary>
        private GameObject m_goMessageRedPoint;
        //角色系统红点
        private GameObject m_goRoleSysRedPoint;
        //牛蛋红点
        private GameObject m_goNiudanRedPoint;

        #endregion

        #endregion

        #region 公开方法

        /// <summary>
        /// Call this once, before the other methods. Each AddListener call adds another handler, so
        /// a second Init would make one click dispatch its event twice.
        /// </summary>
        public void Init()
        {
            _friendButton = GetChildUIButton("Panel/Image_DownBarBG/Button_Teman");
            // Every handler dispatches its view event first and then plays a sound. Slider-style
            // windows use CommonSliderOpenPopWindow and the others use CommonOpenPopWindow.
            _friendButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowFriendListView");
                SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow");
            });

            _backpackButton = GetChildUIButton("Panel/Image_DownBarBG/Button_Tasku");
            _backpackButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowBackpackView");
                SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow");
            });

            _setUpButton = GetChildUIButton("Panel/Image_DownBarBG/Button_Pengaturan");
            _setUpButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowSettingView");
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });

            _shopButton = GetChildUIButton("Panel/Image_DownBarBG/Button_Shop");
            _shopButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowShopView");
                SoundManager.Instance().PlayActionSound("CommonSliderOpenPopWindow");
            });

            _shopDiscountGo = GetChildGameObject("Panel/Image_DownBarBG/Button_Shop/Ef_Label");
            _shopDiscountText = GetChildUIText("Panel/Image_DownBarBG/Button_Shop/Ef_Label/Image_Label/Text_Label");

            // Go by the dispatch, not the field name: this button opens ShowRoleSystemView, and
            // its red dot is m_goRoleSysRedPoint.
            _feedBackButton = GetChildUIButton("Panel/Image_DownBarBG/Button_RoleSystem");
            _feedBackButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowRoleSystemView");
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });

            _msgCenterButton = GetChildUIButton("Panel/Image_DownBarBG/Button_Kabar");
            _msgCenterButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowMessageWindow");
                HideActivityRedPoint();
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });

            _propShopButton = GetChildUIButton("Panel/Image_DownBarBG/Button_PropShop");
            _propShopButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch("ShowPropShopView");
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            });

            // Each red dot is the Image_RedDot child of its button. The shop button gets a
            // discount label from Ef_Label instead of a dot.
            m_goFriendRedPoint = GetChildGameObject("Panel/Image_DownBarBG/Button_Teman/Image_RedDot");
            m_goMessageRedPoint = GetChildGameObject("Panel/Image_DownBarBG/Button_Kabar/Image_RedDot");
            m_goSettingRedPoint = GetChildGameObject("Panel/Image_DownBarBG/Button_Pengaturan/Image_RedDot");
            m_goRoleSysRedPoint = GetChildGameObject("Panel/Image_DownBarBG/Button_RoleSystem/Image_RedDot");
            m_goNiudanRedPoint = GetChildGameObject("Panel/Image_DownBarBG/Button_PropShop/Image_RedDot");
        }

        /// <summary>
        /// 显示隐藏设置红点
        /// </summary>
        public void ShowSettingRedDot()
        {
            // The try/catch stops a failing manager call from reaching the caller. The error is
            // logged and the dot keeps its previous state.
            try
            {
                if (null == m_goSettingRedPoint)
                {
                    Debug.LogError("HallDownBar:ShowSettingRedDot,m_goSettingRedPoint is null!");
                    return;
                }

                // The dot shows when the feedback count plus the version-update count is positive.
                // For example, 2 feedback and 0 updates gives 2 > 0, so the dot turns on. The
                // leading 0 + does not change the sum.
                var isShow = 0 + (UserInfoManager.Instance().GetFeedbackCount() + UserInfoManager.Instance().GetVersionUpdateCount()) > 0;
                m_goSettingRedPoint.SetActive(isShow);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("HallDownBar | ShowSettingRedDot failed. ex:{0}", ex);
            }
        }

        /// <summary>
        /// 显示隐藏信息中心红点
        /// </summary>
        public void ShowMsgRedPoint()
        {
            try
            {
                if (null == m_goMessageRedPoint)
                {
                    Debug.LogError("HallDownBar:ShowSettingRedDot,m_goMessageRedPoint is null!");
                    return;
                }

                // Either count alone is enough: 0 system messages and 1 reward message still shows
                // the dot.
                var isShow = UserInfoManager.Instance().GetUndisposedSysMsgCount() > 0 || UserInfoManager.Instance().GetUndisposedRewardMsgCount() > 0;
                m_goMessageRedPoint.SetActive(isShow);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("HallDownBar | ShowMsgRedPoint failed. ex:{0}", ex);
            }
        }

        /// <summary>
        /// 显示隐藏好友红点
        /// </summary>
        public void ShowFriendRedPoint()
        {
            try
            {
                if (null == m_goFriendRedPoint)
                {
                    Debug.LogError("HallDownBar:ShowFriendRedPoint,m_goFriendRedPoint is null!");
                    return;
                }

                // Summed like the settings dot: 0 applies and 3 friend messages gives 3 > 0, so
                // the dot shows.
                var isShow = UserInfoManager.Instance().GetFriendApplyCount() + UserInfoManager.Instance().GetFriendMessageCount() > 0;
                m_goFriendRedPoint.SetActive(isShow);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("HallDownBar | ShowFriendRedPoint failed. ex:{0}", ex);
            }
        }

        public void ShowRoleSystemRedPoint()
        {
            try
            {
                if (null == m_goRoleSysRedPoint)
                {
                    Debug.LogError("HallDownBar:ShowRoleSystemRedPoint,m_goRoleSysRedPoint is null!");
                    return;
                }

                // Visibility follows RoleManager's flag directly rather than a count.
                var isShow = RoleManager.GetInstance().IsHaveNewMsg();
                m_goRoleSysRedPoint.SetActive(isShow);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("HallDownBar | ShowRoleSystemRedPoint failed. ex:{0}", ex);
            }
        }

        public void ShowNiudanRedPoint()
        {
            // Reads NiudanModel's free flag directly. Call this only after Init, because
            // m_goNiudanRedPoint is used here without a guard or try/catch.
            var isShow = NiudanModel.Instance.HaveFree();
            m_goNiudanRedPoint.SetActive(isShow);
        }

        public void ShowActivityRedPoint()
        {
            var count = UserInfoManager.Instance()._activityNewTabCount + UserInfoManager.Instance()._activityAwardCount;
        }

        public void HideActivityRedPoint()
        {
        }

        /// <summary>
        /// A null info hides the label. Otherwise _discount must parse as an int: a positive value
        /// shows the label, zero or a negative value hides it, and a string that fails to parse
        /// leaves the label exactly as it was.
        /// </summary>
        public void SetShopDiscountStatus(ShopDiscountInfo info)
        {
            if (_shopDiscountGo == null || _shopDiscountText == null)
                return;

            if (info != null)
            {
                int discount = 0;
                if (int.TryParse(info._discount, out discount))
                {
                    if (discount > 0)
                    {
                        // The text is built from the original string, not the parsed int. So "05"
                        // passes the check as 5 but is shown using "05".
                        _shopDiscountText.text = StringBuilderHelper.GetPathString("+", info._discount, "%");
                        _shopDiscountGo.SetActive(true);
                    }
                    else
                    {
                        _shopDiscountGo.SetActive(false);
                    }
                }
            }
            else
            {
                _shopDiscountGo.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// This switches the Button components' enabled flag rather than their GameObjects, so the
        /// buttons stay visible but ignore clicks while isShow is false. Each button is
        /// null-checked, so calling this before Init changes nothing.
        /// </summary>
        public void RefreshDownBtnState(bool isShow)
        {
            if (null != _msgCenterButton)
            _msgCenterButton.enabled = isShow;
            if(null != _friendButton)
            _friendButton.enabled = isShow;
            if(null != _feedBackButton)
            _feedBackButton.enabled = isShow;
            if(null != _backpackButton)
            _backpackButton.enabled = isShow;
            if(null != _setUpButton)
            _setUpButton.enabled = isShow;
            if(null != _shopButton)
            _shopButton.enabled = isShow;
        }
    }
}
