/*
 * Toggles three child objects so that one chest state is visible at a time, and writes the
 * countdown text shown while unlocking. Init must run before any other call, because it looks up
 * the children by fixed paths. Init leaves the button in the locked state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    // 大厅顶栏的宝箱入口：未解锁、解锁中(倒计时)、可开启三种状态，点击由HallTopBar处理
    public class HallChestEnterButtonView : MonoBehaviour
    {
        private GameObject _lockStatus;
        private GameObject _unlockStatus;
        private GameObject _openStatus;
        private Text _unlockTimeText;

        public void Init()
        {
            // Find returns null when a path is missing, so a renamed child makes Init throw here.
            _lockStatus = transform.Find("LockStatus").gameObject;
            _unlockStatus = transform.Find("UnlockStatus").gameObject;
            _openStatus = transform.Find("OpenStatus").gameObject;
            _unlockTimeText = transform.Find("UnlockStatus/Time_Label").GetComponent<Text>();
            ShowCloseStatus();
        }

        public void ShowCloseStatus()
        {
            _lockStatus.SetActive(true);
            _unlockStatus.SetActive(false);
            _openStatus.SetActive(false);
        }

        public void ShowUnlockStatus()
        {
            _lockStatus.SetActive(false);
            _unlockStatus.SetActive(true);
            _openStatus.SetActive(false);
        }

        /// <summary>
        /// Only the text changes; the label is visible only after ShowUnlockStatus.
        /// </summary>
        public void UpdateUnlockTime(string time)
        {
            _unlockTimeText.text = time;
        }

        public void ShowOpenStatus()
        {
            _lockStatus.SetActive(false);
            _unlockStatus.SetActive(false);
            _openStatus.SetActive(true);
        }
    }
}
