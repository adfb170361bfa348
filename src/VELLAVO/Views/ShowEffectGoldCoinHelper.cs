using UnityEngine;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 领奖时的飞金币特效和奖励提示：进大厅时预先加载到弹窗层和提示层下(隐藏)
    public class ShowEffectGoldCoinHelper : MonoBehaviour
    {
        /// <summary>
        /// The last instance to run Awake wins.
        /// </summary>
        public static ShowEffectGoldCoinHelper Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            // Cleared only if it still points to this object, so destroying an older instance does
            // not unset a newer one.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void LoadEffectGlodCoin(Transform parent)
        {
            _loadHidden("Effect_GoldCoin", parent);
        }

        public void LoadRewardTip(Transform parent)
        {
            _loadHidden("Reward_Tip", parent);
        }

        /// <summary>
        /// Returns null if the parent or the cache manager is missing, or if the prefab fails to
        /// load. The copy is named after the prefab and starts inactive.
        /// </summary>
        private GameObject _loadHidden(string prefabName, Transform parent)
        {
            if (parent == null || AssetCacheManager.Instance() == null)
            {
                return null;
            }
            GameObject prefab = AssetCacheManager.Instance().LoadGameObjectWithCache(prefabName);
            if (prefab == null)
            {
                Debug.LogErrorFormat("ShowEffectGoldCoinHelper | load {0} failed", prefabName);
                return null;
            }
            GameObject go = Instantiate(prefab);
            go.name = prefabName;
            go.transform.SetParent(parent, false);
            go.SetActive(false);
            return go;
        }
    }
}
