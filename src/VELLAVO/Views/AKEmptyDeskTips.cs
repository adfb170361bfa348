/*
 * Shows an empty-table countdown tip under the room info panel. Init creates the tip from the pool
 * and hides it. ShowCountDownText sets an end time on the real-time clock and shows the tip.
 * Update then refreshes the seconds each frame while the tip is active and hides it once they
 * reach zero.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 空桌提示：倒计时结束前没有其他玩家入座则解散牌桌
    public class AKEmptyDeskTips : MonoBehaviour
    {
        private const string C_PARENT_TIPS = "MainView/UIRoot/RoomInfoPanel/Panel";
        private const string C_RES_TIPS = "EmptyDeskTips";

        private GameObject _objTips;
        private Text _textCountDown;
        private float _endTime;
        private int _shownSec = -1;

        public void Init()
        {
            GameObject objParent = GameObject.Find(C_PARENT_TIPS);
            if (null != objParent)
            {
                _objTips = GameObjectPool.CreateChildObj(C_RES_TIPS, objParent.transform);
                if (null != _objTips)
                {
                    _textCountDown = _objTips.GetComponentInChildren<Text>(true);
                    _objTips.SetActive(false);
                }
            }
        }

        public void ShowCountDownText(int countDownSec)
        {
            // Real time since startup ignores Time.timeScale, so the countdown follows wall-clock
            // seconds even when game time is slowed or paused.
            _endTime = Time.realtimeSinceStartup + countDownSec;
            // Reset so the first refresh always writes the text, even when the same number was
            // shown before.
            _shownSec = -1;
            if (null != _objTips)
            {
                _objTips.SetActive(true);
            }
            RefreshText();
        }

        public void Hide()
        {
            if (null != _objTips)
            {
                _objTips.SetActive(false);
            }
        }

        private void Update()
        {
            if (null != _objTips && _objTips.activeSelf)
            {
                RefreshText();
            }
        }

        private void RefreshText()
        {
            // Rounding up shows 3 with 2.1 seconds left and reaches 0 only when time is up; Max
            // keeps the number from going negative.
            int sec = Mathf.Max(0, Mathf.CeilToInt(_endTime - Time.realtimeSinceStartup));
            if (sec != _shownSec && null != _textCountDown)
            {
                _shownSec = sec;
                _textCountDown.text = sec.ToString();
            }
            if (sec <= 0)
            {
                Hide();
            }
        }
    }
}
