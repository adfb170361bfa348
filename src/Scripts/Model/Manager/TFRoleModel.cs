/*
 * Tracks which backpack role is in use and which is selected, and keeps the IsUsing and IsSelected
 * flags on the role objects in step with that: setting a new role first clears the flag on the
 * previous one.
 */
namespace VELLAVO.ApiModel
{
    // 背包里角色使用/选中状态的单例
    public class TFRoleModel
    {
        private static TFRoleModel _instance = new TFRoleModel();
        public static TFRoleModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TFRoleModel();
                }
                return _instance;
            }
        }

        private TFBackpackRoleData _usingRoleInfo;   // 本次换上的角色，关闭背包时通知大厅
        private TFBackpackRoleData _selectRoleData;

        // 清空
        public void Clear()
        {
            // Drops both references without changing the flags on those role objects.
            _usingRoleInfo = null;
            _selectRoleData = null;
        }

        public TFBackpackRoleData GetUsingRoleInfo()
        {
            return _usingRoleInfo;
        }

        /// <summary>
        /// Passing null clears the current role. Passing the same role again leaves its flag true,
        /// because the flag is set again after being cleared.
        /// </summary>
        public void SetUsingRoleInfo(TFBackpackRoleData roleInfo)
        {
            if (_usingRoleInfo != null)
            {
                _usingRoleInfo.IsUsing = false;
            }
            _usingRoleInfo = roleInfo;
            if (roleInfo != null)
            {
                roleInfo.IsUsing = true;
            }
        }

        public void SetSelectRoleData(TFBackpackRoleData roleInfo)
        {
            if (_selectRoleData != null)
            {
                _selectRoleData.IsSelected = false;
            }
            _selectRoleData = roleInfo;
            if (roleInfo != null)
            {
                roleInfo.IsSelected = true;
            }
        }

        // 用掉一张体验卡
        public void UseExperienceCard(TFBackpackRoleData roleInfo)
        {
            if (roleInfo == null)
            {
                return;
            }
            // The count never goes below zero, but IsExperience is still set even when no card was
            // left.
            if (roleInfo.ExperienceCount > 0)
            {
                roleInfo.ExperienceCount--;
            }
            roleInfo.IsExperience = true;
        }
    }
}
