using UnityEngine;

namespace VELLAVO.Views
{
    // 倒计时组件：从启用时起倒数 _totalSec 秒
    public class CountDownHelper : MonoBehaviour
    {
        public int _totalSec;
        private float _startTime;

        private void OnEnable()
        {
            _startTime = Time.realtimeSinceStartup;
        }

        public int GetCurCountDownSec()
        {
            // Whole seconds, truncated, counted in real time so Time.timeScale does not slow it.
            int passed = (int)(Time.realtimeSinceStartup - _startTime);
            return Mathf.Max(0, _totalSec - passed);
        }
    }
}
