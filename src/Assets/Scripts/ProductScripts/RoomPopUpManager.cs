/*
 * Queues room popups by RoomPopUpId and shows them one at a time, lowest id first. Callers
 * register a show callback with SetWindowDicState. If nothing is showing, the callback runs at
 * once; otherwise it waits until the current popup raises "RoomPopUpFadeOut" with its own id. Init
 * must supply a dispatcher before fade-outs can advance the queue, and Stop drops the listener and
 * every pending popup.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace VELLAVO.Manager
{
    // 房间连弹窗：一次只弹一个，弹窗关闭(RoomPopUpFadeOut)后再弹下一个
    public class RoomPopUpManager
    {
        private static RoomPopUpManager _instance;

        public static RoomPopUpManager Instance()
        {
            if (_instance == null)
            {
                _instance = new RoomPopUpManager();
            }
            return _instance;
        }

        private IEventDispatcher _dispatcher;
        /// <summary>
        /// SortedDictionary orders keys by enum value, so the first entry is always the lowest id,
        /// and each id holds only its latest callback.
        /// </summary>
        private SortedDictionary<RoomPopUpId, Action> _windowDic = new SortedDictionary<RoomPopUpId, Action>();
        private bool _isShowing = false;
        private RoomPopUpId _showingId;

        public void Init(IEventDispatcher dispatcher)
        {
            // Stop runs first so that a repeated Init does not leave the handler registered on an
            // earlier dispatcher.
            Stop();
            _dispatcher = dispatcher;
            _dispatcher.UpdateListener(true, "RoomPopUpFadeOut", OnRoomPopUpFadeOut);
        }

        public void Stop()
        {
            if (_dispatcher != null)
            {
                _dispatcher.UpdateListener(false, "RoomPopUpFadeOut", OnRoomPopUpFadeOut);
                _dispatcher = null;
            }
            _windowDic.Clear();
            _isShowing = false;
        }

        // 窗口数据已就绪，轮到它时调用 showCallback 弹出；同一窗口只留最新的
        public void SetWindowDicState(RoomPopUpId id, Action showCallback)
        {
            _windowDic[id] = showCallback;
            if (!_isShowing)
            {
                ShowNext();
            }
        }

        private void ShowNext()
        {
            // The flag is cleared first, so an empty queue leaves the manager idle and the next
            // SetWindowDicState shows at once.
            _isShowing = false;
            if (_windowDic.Count == 0)
            {
                return;
            }
            KeyValuePair<RoomPopUpId, Action> first = default(KeyValuePair<RoomPopUpId, Action>);
            foreach (KeyValuePair<RoomPopUpId, Action> pair in _windowDic)
            {
                first = pair;
                break;
            }
            _windowDic.Remove(first.Key);
            _isShowing = true;
            _showingId = first.Key;
            Debug.LogFormat("RoomPopUpManager | show {0}", first.Key);
            if (first.Value != null)
            {
                first.Value();
            }
        }

        private void OnRoomPopUpFadeOut(IEvent evt)
        {
            // Fade-outs for other ids are ignored. For example, while BankruptAward shows, a
            // LevelUp fade-out does nothing, and the BankruptAward fade-out moves on to the lowest
            // waiting id.
            if (!_isShowing || evt == null || !(evt.data is RoomPopUpId) || (RoomPopUpId)evt.data != _showingId)
            {
                return;
            }
            ShowNext();
        }
    }
}
