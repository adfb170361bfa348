/*
 * Lets the room hide and show the right-hand menu buttons as a group. Init activates the bar and
 * resolves each button path once; the show and hide calls then toggle whichever buttons were
 * found.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    // 房间顶部菜单按钮条：右侧按钮(商城、记录、任务、宝箱)在打开弹窗时收起
    public class AKMenuBtnAdapt : MonoBehaviour
    {
        private static readonly string[] C_RIGHT_BUTTONS =
        {
            "Panel/Button_Mall",
            "Panel/Button_Record",
            "Panel/Button_Task",
            "Panel/Button_TreasureBox",
        };

        private GameObject[] _rightButtons;

        public void Init()
        {
            // the bar comes from the pool hidden; the room shows it
            gameObject.SetActive(true);
            _rightButtons = new GameObject[C_RIGHT_BUTTONS.Length];
            for (int i = 0; i < C_RIGHT_BUTTONS.Length; i++)
            {
                Transform tf = transform.Find(C_RIGHT_BUTTONS[i]);
                // A missing button is stored as null and skipped later, so the others still
                // toggle.
                _rightButtons[i] = null != tf ? tf.gameObject : null;
            }
        }

        public void ShowRightButtons()
        {
            SetRightButtonsActive(true);
        }

        public void HideRightButtons()
        {
            SetRightButtonsActive(false);
        }

        private void SetRightButtonsActive(bool bActive)
        {
            // Before Init runs the array is null, so both calls do nothing.
            if (null == _rightButtons)
            {
                return;
            }
            foreach (GameObject obj in _rightButtons)
            {
                if (null != obj)
                {
                    obj.SetActive(bActive);
                }
            }
        }
    }
}
