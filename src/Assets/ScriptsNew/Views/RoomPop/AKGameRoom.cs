/*
 * Builds a game room view and plays table effects on request. Init, given the room info, attaches
 * the tip, common-menu, activity-tips, desk, pop-window, guide and chest-reward components to
 * fixed child paths, and links the pop window to the new desk. The other methods play the effects.
 * A friend-request object flies between two seat positions and fades back into a pool. Prop
 * animations go to PropHelper, and the target seat reacts afterwards. Voice, chat and emoji
 * effects show on seats, and the chest panel shows its reward. Seat lookups use AKGameModel's
 * user-to-position map and the desk's seat getters, so Init must run first.
 */
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using VELLAVO.ApiModel;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using strange.extensions.injector.api;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.Basement;

namespace VELLAVO.Views {
    public class AKGameRoom : UIView {
        /// <summary>
        /// Stored by Init; protected so derived room classes can read it.
        /// </summary>
        protected AKRoomInfo m_roomInfo;
        public AKGameDesk v_GameDesk {
            get; protected set;
        }

        public AKCommonMenu v_CommonMenu { get; protected set; }
        public AKActivityTipsView v_ActivityTips { get; protected set; }
        public BaseRoomPopWindow _popWindow { get; protected set; }
        public NoviceGuideRoomView _guideRoomView { get; protected set; }
        public CommonTipWindows _tipWindows { get; protected set; }

        /// <summary>
        /// Tracks friend-request objects still animating, so ClearAddFriendAni can stop them and
        /// return them to the pool. The list is created on first use.
        /// </summary>
        public List<GameObject> m_arrAddFriendObj;
        /// <summary>
        /// Pool key used both to create and to free these objects; the two must match.
        /// </summary>
        private const string C_ADD_FRIEND_OBJ = "TableAddFriend";

        private GameObject _interactiveAnimationPanel;

        TableWinGetChestView _tableWinGetChestView;

        /// <summary>
        /// The common-menu and activity-tips panels are optional and skipped when absent. The other
        /// child paths are used without a null check.
        /// </summary>
        public virtual void Init(AKRoomInfo roomInfo) {
            _tipWindows = GetChildGameObject("UponUIRoot/TipWindows").AddComponent<CommonTipWindows>();

            //初始化常驻界面:常用菜单及广告
            Transform tfUiTopPanel = transform.Find("UIRoot/CommonMenuPanel");
            if (tfUiTopPanel != null) {
                v_CommonMenu = tfUiTopPanel.gameObject.AddComponent<AKCommonMenu>();
            }

            Transform tfActivityTipsPanel = transform.Find("UIRoot/ActivityTipsPanel");
            if (tfActivityTipsPanel != null) {
                v_ActivityTips = tfActivityTipsPanel.gameObject.AddComponent<AKActivityTipsView>();
            }
            m_roomInfo = roomInfo;

            //UIRoot/GameRoomPanel下内容
            v_GameDesk = gameObject.AddComponent<AKGameDesk>();
            _popWindow = GetChildGameObject("UIRoot/CommonPopWindowPanel").AddComponent<BaseRoomPopWindow>();
            // The desk is created just above so that it can be handed to the pop window here.
            _popWindow._gameDesk = v_GameDesk;

            _guideRoomView = GetChildGameObject("UIRoot/GuideRoot").AddComponent<NoviceGuideRoomView>();

            _interactiveAnimationPanel = GetChildGameObject("UIRoot/InteractiveAnimationPanel");

            // Loaded synchronously and parented with worldPositionStays false so it keeps its
            // prefab layout. It is renamed to the prefab name without the clone suffix.
            GameObject goChestReward = GameObject.Instantiate(LoadPrefabSync("TableTreasureChestReward"));
            goChestReward.transform.SetParent(_interactiveAnimationPanel.transform, false);
            goChestReward.name = "TableTreasureChestReward";
            _tableWinGetChestView = goChestReward.AddComponent<TableWinGetChestView>();
            _tableWinGetChestView.Init();
        }

        #region ad功能
        /// <summary>
        /// ad表情动画接口
        /// </summary>
        /// <param name="sendUserId">发送ad的人</param>
        /// <param name="recvUserId">ad的目标玩家</param>
        public void PlayAddFriendAni(string sendUserId, string recvUserId)
        {
            // Only seat positions 0 to 4 are accepted. For example, a position of -1 or 5 for
            // either user logs a message and returns before anything is created.
            int from = AKGameModel.Instance.GetPosIdByShownUserId(sendUserId);
            int to = AKGameModel.Instance.GetPosIdByShownUserId(recvUserId);
            if (from < 0 || from > 4 || to < 0 || to > 4)
            {
                Debug.Log("AKGameRoom:PlayAddFriendAni,posid is invalid");
                return;
            }

            Transform tfAniParent = PropHelper.Instance.GetPropAniParent();
            if (null == tfAniParent)
            {
                Debug.LogError("AKGameRoom.PlayAddFriendAni,GetAniParent failed!");
            }
            GameObject goAddFriend = GameObjectPool.CreateChildObj(C_ADD_FRIEND_OBJ, tfAniParent);
            if (null == goAddFriend)
            {
                Debug.LogError("AKGameRoom.PlayAddFriendAni,goAddFriend failed!");
                return;
            }
            goAddFriend.SetActive(true);

            if (null == m_arrAddFriendObj)
            {
                m_arrAddFriendObj = new List<GameObject>();
            }
            // Registered before the tween starts, so a Clear during the flight can still reach it.
            m_arrAddFriendObj.Add(goAddFriend);

            //发送位置
            Vector3 vFrmPos = PropHelper.Instance.GetModelAniPos(from);
            goAddFriend.transform.position = vFrmPos;

            //动画时间
            float fAniTime = 1.0f;
            Vector3 vToPos = PropHelper.Instance.GetModelAniPos(to,false);
            //到达目标位置后，淡化动画
            CanvasGroup group = goAddFriend.GetComponent<CanvasGroup>();
            // The CanvasGroup is reused when present. Alpha is reset because a pooled object comes
            // back after fading to 0.
            if (null == group)
            {
                group = goAddFriend.AddComponent<CanvasGroup>();
            }
            group.alpha = 1.0f;
            // Moves to the target over 1 second, then starts the fade-out.
            goAddFriend.transform.DOMove(vToPos, fAniTime).OnComplete(delegate
            {
                _onCompletePlayAddFriend(goAddFriend, group);
            });

            SoundManager.Instance().PlayActionSound(SoundNames.Table_AddFriend);
        }

        /// <summary>
        /// 清除ad动画
        /// </summary>
        public void ClearAddFriendAni()
        {
            if (null == m_arrAddFriendObj)
            {
                return;
            }
            // DOKill on the transform stops the move tween and also the fade, since the fade is
            // targeted at the same transform.
            foreach (GameObject goProp in m_arrAddFriendObj)
            {
                if (null != goProp)
                {
                    goProp.transform.DOKill();
                    GameObjectPool.Free(C_ADD_FRIEND_OBJ, goProp);
                }
            }
            // Emptied after freeing, so a later fade completion that tries to remove an object
            // finds nothing to remove.
            m_arrAddFriendObj.Clear();
        }

        //ad完成回调
        private void _onCompletePlayAddFriend(GameObject goAddFriend,CanvasGroup group)
        {
            if (null == goAddFriend || null == group)
            {
                return;
            }
            SoundManager.Instance().PlayActionSound(SoundNames.Table_AddFriendComplete);

            //淡化后消失
            float fLerpTime = 0.5f;
            // Linear 0.5-second fade from the current alpha to 0. Once it ends, the object is
            // dropped from the list and returned to the pool.
            DOTween.To(() => group.alpha, x => group.alpha = x, 0, fLerpTime).SetEase(Ease.Linear).SetTarget(goAddFriend.transform).OnComplete(delegate
            {
                if (null != m_arrAddFriendObj)
                {
                    m_arrAddFriendObj.Remove(goAddFriend);
                }

                GameObjectPool.Free(C_ADD_FRIEND_OBJ, goAddFriend);
            });
        }
        #endregion ad功能

        #region 道具
        /// <summary>
        /// 播放道具动画
        /// </summary>
        /// <param name="propInfo"></param>
        public void PlayPropAni(PropHelper.UseInteractivePropInfo propInfo)
        {
            // Positions are filled from user ids only when the ids are given; otherwise the
            // positions already set on propInfo are kept.
            if(propInfo == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(propInfo.sendUserId))
            {
                propInfo.sendPosid = AKGameModel.Instance.GetPosIdByShownUserId(propInfo.sendUserId);
            }
            if (!string.IsNullOrEmpty(propInfo.recUserId))
            {
                propInfo.recPosid = AKGameModel.Instance.GetPosIdByShownUserId(propInfo.recUserId);
            }

            // The seat reaction waits until PropHelper reports that the prop animation has
            // finished.
            PropHelper.Instance.PlayPropAnim(propInfo, () => { _finishPropAniCallBack(propInfo); });
        }

        //---------在道具动画完成之后调用------------
        void _finishPropAniCallBack(PropHelper.UseInteractivePropInfo propInfo)
        {
            if (propInfo == null)
            {
                return;
            }
            // A missing receiving seat means no reaction is played.
            AKBaseSeat recvSeat = v_GameDesk.GetSeatWithPosId(propInfo.recPosid);
            if (recvSeat != null)
            {
                //小心可乐不需要播放这个动画
                if (propInfo.propId.Equals("1"))
                {
                    return;
                }
                //扔保龄球道具需要时间缓冲的动画，其他道具不需要
                float time = propInfo.propId.Equals("6") ? 0.4f : 0;
                //扔臭鸡蛋有向后倒的动作，其他道具是向前倒
                //扔保龄球后倒
                if (propInfo.propId.Equals("2")||propInfo.propId.Equals("6"))
                {
                    // For example, prop "6" gives (false, 0.4), prop "2" gives (false, 0), and any
                    // other prop except "1" gives (true, 0).
                    recvSeat.PlayPropsAnimOfRole(false, time);
                }
                else
                {
                    recvSeat.PlayPropsAnimOfRole(true, time);
                }
            }
        }
        #endregion 道具

        /// <summary>
        /// 自己语音动画
        /// </summary>
        public void PlaySelfSayAni()
        {
            //刷新自己头部语音状态
            AKSelfSeat selfSeat = v_GameDesk.GetSelfGameSeat();
            // Without a self seat nothing plays.
            if (null != selfSeat)
            {
                selfSeat.PlaySayAnim();
            }
        }
        /// <summary>
        /// 显示自己聊天内容
        /// </summary>
        public void ShowSelfChatContent(string chatContent)
        {
            //显示聊天
            if (null != v_GameDesk.GetSelfGameSeat())
            {
                // Passes the desk's IsGameViewBehaveNormal flag so the bubble follows the current
                // view mode.
                v_GameDesk.GetSelfGameSeat().ShowChat(chatContent, v_GameDesk.IsGameViewBehaveNormal);
            }
        }
        /// <summary>
        /// 表情动画接口
        /// </summary>
        /// <param name="expression"></param>
        public void ShowEmoji(PlayerExpression expression)
        {
            //刷新自己头部状态
            if (expression._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                // The sender is compared with the local user's id to pick the self seat or an
                // other-player seat. An unknown user's emoji is dropped.
                AKSelfSeat selfSeat = v_GameDesk.GetSelfGameSeat();
                if (null != selfSeat)
                {
                    selfSeat.ShowEmojiPopupView(expression._expressionID, v_GameDesk.IsGameViewBehaveNormal);
                }
            }
            else
            {
                //其他玩家动画
                AKOtherSeat otherSeat = v_GameDesk.GetOtherUserGameSeat(expression._userID);
                if (otherSeat != null)
                {
                    otherSeat.ShowEmojiPopupView(expression._expressionID, v_GameDesk.IsGameViewBehaveNormal);
                }
            }
        }

        /// <summary>
        /// 开启宝箱
        /// </summary>
        /// <param name="type"></param>
        public void ShowTableWinGetChest(ChestTypeParam type)
        {
            // UpdateInfo runs before FadeIn so the panel opens showing the new chest type.
            _tableWinGetChestView.UpdateInfo(type);
            _tableWinGetChestView.FadeIn();
        }
    }
}
