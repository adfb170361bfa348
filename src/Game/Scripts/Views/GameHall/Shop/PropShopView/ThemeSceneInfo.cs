/*
 * Describes one theme scene: id, image, remaining time, name, activity text, unlock method and
 * currency, and its sale tiers. The trial, unlocked and in-use flags are private and read through
 * getters. FromDictionary requires key "a" and reads the other keys with defaults; each sale tier
 * is parsed by the nested SceneSellInfo.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 主题场景
    public class ThemeSceneInfo : ApiParameter
    {
        public enum UnLockSceneType
        {
            MoneyUnLock = 1,     // 花钱解锁
            ActivityUnLock = 2,  // 活动获得
        }

        public enum UnLockMoneyType
        {
            Chip = 1,
            Diamond = 2,
        }

        // 一档售卖: 时长(秒，-1永久)、价格、折扣(百分比，0不打折)
        public class SceneSellInfo : ApiParameter
        {
            public int _leftTime { get; set; }
            public int _sellPrice { get; set; }
            public int _discountInfo { get; set; }

            public override bool FromDictionary(IDictionary dict)
            {
                if (dict == null)
                {
                    return false;
                }
                _leftTime = ApiParamHelper.GetIntFromIDict(dict, "a");
                _sellPrice = ApiParamHelper.GetIntFromIDict(dict, "b");
                _discountInfo = ApiParamHelper.GetIntFromIDict(dict, "c");
                return true;
            }
        }

        public string _sceneID { get; set; }
        public string _sceneImgUrl { get; set; }
        public int _leftTime { get; set; }            // 剩余秒数，-1永久
        public string _sceneName { get; set; }
        public string _sceneActivityName { get; set; }
        public string _sceneActivityDesc { get; set; }
        /// <summary>
        /// Created once here and cleared, not replaced, on each parse.
        /// </summary>
        public List<SceneSellInfo> _sellInfoList { get; set; } = new List<SceneSellInfo>();

        private bool _isExperience;
        private bool _isUnLock;
        private bool _isUsing;
        private UnLockSceneType _unLockSceneType = UnLockSceneType.MoneyUnLock;
        private UnLockMoneyType _unLockMoneyType = UnLockMoneyType.Chip;

        public bool IsExperience()
        {
            return _isExperience;
        }

        public bool IsUnLock()
        {
            return _isUnLock;
        }

        public bool IsUsing()
        {
            return _isUsing;
        }

        public UnLockSceneType GetUnLockSceneType()
        {
            return _unLockSceneType;
        }

        public UnLockMoneyType GetUnLockMoneyType()
        {
            return _unLockMoneyType;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null || dict.Contains("a") == false)
            {
                return false;
            }

            _sceneID = ApiParamHelper.GetStringFromIDict(dict, "a");
            _sceneImgUrl = ApiParamHelper.GetStringFromIDict(dict, "b");
            // A missing "c" gives -1, which marks the scene as permanent.
            _leftTime = ApiParamHelper.GetIntFromIDict(dict, "c", -1);
            _isExperience = ApiParamHelper.GetStringFromIDict(dict, "d") == "1";
            _sceneName = ApiParamHelper.GetStringFromIDict(dict, "e");
            // Unlocked and in-use default to true when absent, while trial needs an explicit "1".
            _isUnLock = ApiParamHelper.GetStringFromIDict(dict, "f", "1") == "1";
            _isUsing = ApiParamHelper.GetStringFromIDict(dict, "g", "1") == "1";
            // Unknown numeric codes cast to these enums without error.
            _unLockSceneType = (UnLockSceneType)ApiParamHelper.GetIntFromIDict(dict, "h", (int)UnLockSceneType.MoneyUnLock);
            _unLockMoneyType = (UnLockMoneyType)ApiParamHelper.GetIntFromIDict(dict, "i", (int)UnLockMoneyType.Chip);
            // Clearing drops tiers left from an earlier parse, and an absent "j" leaves the list
            // empty. The return value of TryGetListFromIDict is ignored, so a bad tier list does
            // not reject the scene.
            _sellInfoList.Clear();
            if (dict.Contains("j"))
            {
                ApiParamHelper.TryGetListFromIDict(dict, "j", _sellInfoList);
            }
            _sceneActivityName = ApiParamHelper.GetStringFromIDict(dict, "k");
            _sceneActivityDesc = ApiParamHelper.GetStringFromIDict(dict, "l");
            return true;
        }
    }
}
