/*
 * Plays room prop animations. PlayPropAnim starts a coroutine that takes a pooled Prop_{id}
 * object, puts it at the sender's send point and tweens it to the receiver's receive point in one
 * second. It then waits a further second, kills the tween, returns the object to the pool and
 * calls onFinish. One instance lives in a static field, created on first access or set by
 * whichever instance last ran Awake.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 房间互动道具：道具从发送者飞向接收者的动画 (预制 PropHelerManager 即动画层)
    public class PropHelper : MonoBehaviour
    {
        // 一次道具使用
        public class UseInteractivePropInfo
        {
            public string propId = string.Empty;
            public string sendUserId = string.Empty;
            public string recUserId = string.Empty;
            /// <summary>
            /// -1 is the unset seat. With it the lookup path names Player_-1, and the position
            /// falls back to Vector3.zero if no such object exists.
            /// </summary>
            public int sendPosid = -1;
            public int recPosid = -1;
            public int useChips;
            public int freePropCount;

            /// <summary>
            /// Resets every field to its initial value so one info object can be reused for the
            /// next prop use.
            /// </summary>
            public void Clear()
            {
                propId = string.Empty;
                sendUserId = string.Empty;
                recUserId = string.Empty;
                sendPosid = -1;
                recPosid = -1;
                useChips = 0;
                freePropCount = 0;
            }
        }

        private const string C_PROP_BTN_PREFIX = "Image_Prop";
        private const string C_RES_PROP = "Prop_{0}";
        private const string C_PATH_PLAYER_POS = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/{1}";
        private const float C_FLY_TIME = 1.0f;
        private const float C_HIT_TIME = 1.0f;

        private static PropHelper _instance;

        public static PropHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("PropHelerManager").AddComponent<PropHelper>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            // Only the current instance clears the static field, so destroying a stray duplicate
            // does not drop the live one.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public Transform GetPropAniParent()
        {
            return transform;
        }

        // 玩家(本地位置号)的道具发出/接收点
        public Vector3 GetModelAniPos(int posId, bool bSend = true)
        {
            // Example: posId 2 with bSend false looks up
            // MainView/UIRoot/PlayerInfoPanel/Panel/Player_2/Panel/PosPropRecv; a missing object
            // yields Vector3.zero.
            GameObject obj = GameObject.Find(string.Format(C_PATH_PLAYER_POS, posId, bSend ? "PosPropSend" : "PosPropRecv"));
            return null != obj ? obj.transform.position : Vector3.zero;
        }

        // 道具按钮名 Image_Prop{id} 对应的道具id
        public string GetPropTypeByName(string btnName)
        {
            if (string.IsNullOrEmpty(btnName))
            {
                return string.Empty;
            }
            // Example: "Image_Prop5" gives "5", while a name without the prefix is returned
            // unchanged.
            return btnName.StartsWith(C_PROP_BTN_PREFIX) ? btnName.Substring(C_PROP_BTN_PREFIX.Length) : btnName;
        }

        public void PlayPropAnim(UseInteractivePropInfo propInfo, Action onFinish)
        {
            if (null == propInfo)
            {
                return;
            }
            StartCoroutine(PropAnim(propInfo, onFinish));
        }

        private IEnumerator PropAnim(UseInteractivePropInfo propInfo, Action onFinish)
        {
            string resName = string.Format(C_RES_PROP, propInfo.propId);
            GameObject goProp = GameObjectPool.CreateChildObj(resName, GetPropAniParent());
            if (null != goProp)
            {
                goProp.SetActive(true);
                goProp.transform.position = GetModelAniPos(propInfo.sendPosid);
                goProp.transform.DOMove(GetModelAniPos(propInfo.recPosid, false), C_FLY_TIME);
                yield return Yielders.GetWaitForSeconds(C_FLY_TIME + C_HIT_TIME);
                goProp.transform.DOKill();
                GameObjectPool.Free(resName, goProp);
            }
            // onFinish still runs when the pooled object could not be created, and in that case it
            // runs at once because the coroutine never yields.
            if (null != onFinish)
            {
                onFinish();
            }
        }
    }
}
