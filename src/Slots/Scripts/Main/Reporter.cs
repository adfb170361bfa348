/*
 * Keeps one log-viewer object across scene loads. The first Awake sets the static flag and calls
 * DontDestroyOnLoad; any later copy destroys itself.
 */
using UnityEngine;

namespace VELLAVO.Config
{
    // 测试用的游戏内日志查看器，全局只保留一个
    public class Reporter : MonoBehaviour
    {
        public static bool Initialized { get; private set; }

        private void Awake()
        {
            if (Initialized)
            {
                Destroy(gameObject);
                return;
            }
            Initialized = true;
            DontDestroyOnLoad(gameObject);
        }
    }
}
