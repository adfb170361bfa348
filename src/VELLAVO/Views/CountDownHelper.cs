/*
 * Measures elapsed time with Time.realtimeSinceStartup, so scaling game time does not affect it,
 * and truncates it to whole seconds: started at 8, it reports 8 − 2 = 6 after 2.7 s.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    // 倒计时组件：从 StartCountDown 起倒数 totalSec 秒，隐藏时为 0
    public class CountDownHelper : MonoBehaviour
    {
        private int _totalSec;
        private float _startTime;

        public void StartCountDown(int totalSec)
        {
            _totalSec = totalSec;
            _startTime = Time.realtimeSinceStartup;
        }

        public int GetCurCountDownSec()
        {
            if (!gameObject.activeInHierarchy)
                return 0;
            int passed = (int)(Time.realtimeSinceStartup - _startTime);
            return Mathf.Max(0, _totalSec - passed);
        }
    }
}
