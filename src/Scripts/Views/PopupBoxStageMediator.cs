/*
 * Drives the box stage: on register it initializes the view and listens for the "BoxClicked" event
 * that the view raises. On a click the view plays the box burst. After boxBoomDelayed seconds, a
 * one-item reward built from the player's chip count is sent with "ShowReceiveRewardView".
 * Confirming that reward window loads the Lobby scene.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class PopupBoxStageMediator : NetworkMediator
    {
        [Inject]
        public PopupBoxStageView _boxView
        {
            get;
            set;
        }

        /// <summary>
        /// Seconds between the start of the burst animation and the reward window.
        /// </summary>
        public const float boxBoomDelayed = 2.5f;

        public override void OnRegister()
        {
            base.OnRegister();

            _boxView.Init();
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);

            // toAdd true subscribes the handler and false removes it, so register and remove stay
            // paired.
            dispatcher.UpdateListener(toAdd, "BoxClicked", _BoxPopupClicked);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // DOTween.Clear stops every tween in the game, not only the ones this stage started.
            DOTween.Clear();
        }

        private void _BoxPopupClicked()
        {
            _boxView.BoxClick();

            DelayInvoke("_BoxPopupClicked", () =>
            {
                List<CommonRewardInfo> rewardInfos = new List<CommonRewardInfo>();

                CommonRewardInfo rewardInfo = new CommonRewardInfo();

                rewardInfo.m_type = "1";

                // The reward count is the player's current chip balance read at this moment, not a
                // separate grant.
                long chipsCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;

                rewardInfo.count = chipsCount;

                rewardInfo.m_imgId = FormatUtil.ChipImgId(chipsCount);

                rewardInfos.Add(rewardInfo);

                // Hides the background mask before the reward window is dispatched.
                _boxView.HideBlackGround(false);

                CommonRewardWindow window = new CommonRewardWindow();

                window.m_rewardList = rewardInfos;

                // Confirming the reward window leads straight to the Lobby scene load.
                window._confirmBtnEvent = _closeRewardPanelCallback; 

                dispatcher.Dispatch("ShowReceiveRewardView", window);

                SoundManager.Instance().PlayActionSound("Common_OpenAwardPop", 0f, true);

            }, boxBoomDelayed);
        }

        private void _closeRewardPanelCallback()
        {
            _guideToHall();
        }

        /// <summary>
        /// If loading throws, the error is logged and the player stays on this scene.
        /// </summary>
        private void _guideToHall()
        {
            try {
                SceneLoadingManager.Instance().LoadScene("Lobby");
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// A true argument marks a reconnect as in progress and closes the socket channel; false
        /// reopens it.
        /// </summary>
        public void OnApplicationPause(bool hasFocus)
        {
            if (hasFocus)
            {
                NetReconnectState.IsRetryConnecting = true;

                SocketManger.Instance().CloseChannel();
            }
            else
            {
                SocketManger.Instance().OpenChannel();
            }
        }
    }
}
