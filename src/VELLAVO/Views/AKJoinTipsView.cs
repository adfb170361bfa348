/*
 * Queues the user ids of players joining the table and shows their names one at a time, each for
 * two seconds, in a tip created under the room info panel. ShowTips enqueues an id and starts one
 * coroutine if none is running, and the coroutine drains the queue from front to back. OnEnable
 * resumes a pending queue after the object was inactive, and ClearAllTips drops everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 牌桌上"某玩家进入牌桌"的提示，依次显示
    public class AKJoinTipsView : MonoBehaviour
    {
        private const string C_PARENT_TIPS = "MainView/UIRoot/RoomInfoPanel/Panel";
        private const string C_RES_TIPS = "JoinTableTips";
        private const float C_SHOW_TIME = 2f;

        private GameObject _objTips;
        private Text _textName;
        private readonly List<string> _waitShowUserIds = new List<string>();
        private Coroutine _showCoroutine;

        public void Init()
        {
            GameObject objParent = GameObject.Find(C_PARENT_TIPS);
            if (null != objParent)
            {
                _objTips = GameObjectPool.CreateChildObj(C_RES_TIPS, objParent.transform);
                if (null != _objTips)
                {
                    _textName = _objTips.GetComponentInChildren<Text>(true);
                    _objTips.SetActive(false);
                }
            }
        }

        public void ShowTips(string userId)
        {
            // Empty ids and ids already waiting are ignored, so a player waits at most once; an id
            // already on screen has left the list and can be queued again.
            if (string.IsNullOrEmpty(userId) || _waitShowUserIds.Contains(userId))
            {
                return;
            }
            _waitShowUserIds.Add(userId);
            // A coroutine cannot start on an inactive object, so in that case the id waits and
            // OnEnable starts the loop.
            if (null == _showCoroutine && gameObject.activeInHierarchy)
            {
                _showCoroutine = StartCoroutine(ShowWaitingTips());
            }
        }

        private void OnEnable()
        {
            if (null == _showCoroutine && _waitShowUserIds.Count > 0)
            {
                _showCoroutine = StartCoroutine(ShowWaitingTips());
            }
        }

        private void OnDisable()
        {
            // Disabling stops the coroutine, so the handle is cleared to let ShowTips or OnEnable
            // start a new one; the queue itself is kept.
            _showCoroutine = null;
            if (null != _objTips)
            {
                _objTips.SetActive(false);
            }
        }

        public void RemoveWaitShowTipPlayer(string userId)
        {
            // Affects only players still waiting; a name already on screen stays for its full
            // time.
            _waitShowUserIds.Remove(userId);
        }

        public void ClearAllTips()
        {
            _waitShowUserIds.Clear();
            if (null != _showCoroutine)
            {
                StopCoroutine(_showCoroutine);
                _showCoroutine = null;
            }
            if (null != _objTips)
            {
                _objTips.SetActive(false);
            }
        }

        private IEnumerator ShowWaitingTips()
        {
            while (_waitShowUserIds.Count > 0)
            {
                string userId = _waitShowUserIds[0];
                _waitShowUserIds.RemoveAt(0);
                // Players no longer found in the model are skipped without using any display time.
                AKSeatedPlayer player = AKGameModel.Instance.GetPlayerByUserID(userId);
                if (null != player && null != _objTips)
                {
                    if (null != _textName)
                    {
                        _textName.text = player._userName;
                    }
                    _objTips.SetActive(true);
                    yield return Yielders.GetWaitForSeconds(C_SHOW_TIME);
                    _objTips.SetActive(false);
                }
            }
            _showCoroutine = null;
        }
    }
}
