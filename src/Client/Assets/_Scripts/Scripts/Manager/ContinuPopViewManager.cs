/*
 * Runs the lobby's popup queue. Windows join a list in the order they are first registered, and
 * each one gets a state later through SetWindowDicState. StartToPopUp walks the list from the
 * start: a window with no state pauses the walk, a Finished one is skipped, and a Ready one is
 * announced on the manager's own dispatcher and marked Finished. The walk resumes when the shown
 * view publishes its fade-out, or when a state arrives while nothing is showing. At the end, the
 * context dispatcher receives HallContinuPopAllFinished.
 */
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;
using VELLAVO.CtrlEvent;
using VELLAVO.Views;

namespace VELLAVO.Manager
{
    // 大厅连弹窗：按注册顺序一个接一个弹出状态为Ready的窗口，前一个关闭后再弹下一个
    public class ContinuPopViewManager
    {
        private class PopWindowInfo
        {
            public string _eventName;
            public UIView _view;
            /// <summary>
            /// _state only counts once _hasState is set; until then PopNext stops at this entry and
            /// waits.
            /// </summary>
            public bool _hasState;
            public PopViewState _state;
            public object _data;
        }

        private static ContinuPopViewManager _instance;

        public static ContinuPopViewManager Instance()
        {
            if (_instance == null)
            {
                _instance = new ContinuPopViewManager();
            }
            return _instance;
        }

        private IEventDispatcher _contextDispatcher;
        /// <summary>
        /// A private dispatcher, separate from the context one given to Init. Listeners for
        /// ShowContinuPopupView attach to it through UpdateListener.
        /// </summary>
        private IEventDispatcher _dispatcher = new EventDispatcher();
        private List<PopWindowInfo> _windows = new List<PopWindowInfo>();
        private bool _isPopping = false;
        private int _curIndex = 0;
        private PopWindowInfo _showingWindow = null;

        public void Init(IEventDispatcher disp)
        {
            _contextDispatcher = disp;
        }

        public void UpdateListener(bool toAdd, object evt, EventCallback callback)
        {
            _dispatcher.UpdateListener(toAdd, evt, callback);
        }

        /// <summary>
        /// Registering a name again keeps the entry's place in the order and moves the fade-out
        /// listener from the previous view to the new one.
        /// </summary>
        public void RegisterShowWindowEvent(string eventName, UIView view)
        {
            PopWindowInfo info = GetWindow(eventName);
            if (info == null)
            {
                info = new PopWindowInfo();
                info._eventName = eventName;
                _windows.Add(info);
            }
            if (info._view != null)
            {
                info._view.localDispatcher.RemoveListener(UIView.UIView_FadeOut_Event, OnWindowFadeOut);
            }
            info._view = view;
            if (view != null)
            {
                view.localDispatcher.AddListener(UIView.UIView_FadeOut_Event, OnWindowFadeOut);
            }
        }

        /// <summary>
        /// A state set for an entry the walk has already passed is stored but not acted on in the
        /// current round.
        /// </summary>
        public void SetWindowDicState(string eventName, PopViewState state, object data = null)
        {
            PopWindowInfo info = GetWindow(eventName);
            if (info == null)
            {
                // 未注册的窗口(当前场景不参与连弹)
                return;
            }
            info._hasState = true;
            info._state = state;
            info._data = data;
            if (_isPopping && _showingWindow == null)
            {
                PopNext();
            }
        }

        public void StartToPopUp()
        {
            // A second call while a round is running is ignored, so the index is not reset in
            // mid-queue.
            if (_isPopping)
            {
                return;
            }
            _isPopping = true;
            _curIndex = 0;
            _showingWindow = null;
            PopNext();
        }

        /// <summary>
        /// Stop sends no finished event, and windows must be registered again before a new round.
        /// </summary>
        public void Stop()
        {
            for (int i = 0; i < _windows.Count; i++)
            {
                if (_windows[i]._view != null)
                {
                    _windows[i]._view.localDispatcher.RemoveListener(UIView.UIView_FadeOut_Event, OnWindowFadeOut);
                }
            }
            _windows.Clear();
            _isPopping = false;
            _curIndex = 0;
            _showingWindow = null;
        }

        private void PopNext()
        {
            while (_curIndex < _windows.Count)
            {
                PopWindowInfo info = _windows[_curIndex];
                // For A Ready, B unset, C Finished and D Ready: A is shown with the index left at
                // 1; after A closes, the walk waits at B until B gets a state, then skips C and
                // shows D.
                if (!info._hasState)
                {
                    // 等待这个窗口的数据
                    return;
                }
                _curIndex++;
                if (info._state == PopViewState.State_Ready)
                {
                    info._state = PopViewState.State_Finished;
                    _showingWindow = info;
                    Debug.LogFormat("ContinuPopViewManager | show {0}", info._eventName);
                    _dispatcher.Dispatch(ContinuPopEvent.ShowContinuPopupView, new object[] { info._eventName, info._data });
                    return;
                }
            }
            // Reached when the index passes the last entry. The finished event is sent only if
            // Init supplied a context dispatcher.
            _isPopping = false;
            if (_contextDispatcher != null)
            {
                _contextDispatcher.Dispatch(ContinuPopEvent.HallContinuPopAllFinished);
            }
        }

        private void OnWindowFadeOut(IEvent evt)
        {
            // Fade-outs from any view other than the one currently shown are ignored; the view is
            // matched by reference against the event's data.
            if (_showingWindow == null || evt == null || !ReferenceEquals(evt.data, _showingWindow._view))
            {
                return;
            }
            // 被其他独占窗口暂时盖住(不通知弹窗管理)时不算关闭，之后还会再显示
            if (!_showingWindow._view._publishFadeOut)
            {
                return;
            }
            _showingWindow = null;
            if (_isPopping)
            {
                PopNext();
            }
        }

        private PopWindowInfo GetWindow(string eventName)
        {
            for (int i = 0; i < _windows.Count; i++)
            {
                if (_windows[i]._eventName == eventName)
                {
                    return _windows[i];
                }
            }
            return null;
        }
    }
}
