/*
 * Static helpers that turn prop data into display values: a two-line text for a role card's
 * remaining rounds or time, and the sprite name for a material grade.
 */
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class PropUtils
    {
        public static string GetRoleCardInfo(VELLAVO.ApiModel.RoleCardType type, int roleCardTime, int roleCardRound)
        {
            string str = "";
            if (type == RoleCardType.Round)
            {
                // Round cards show the count on the first line and the localized Round label on
                // the second.
                str = string.Format("{0}\n{1}", roleCardRound, LocalizationManager.Instance().GetLocalizationText("Round"));
            }
            else if (type == RoleCardType.Time)
            {
                // Below one day (86400 seconds) the time is shown in whole hours, otherwise in
                // whole days; integer division truncates, so 5400 gives 1 hour and 100000 gives 1
                // day. Card types other than Round and Time return an empty string.
                if (roleCardTime < 24 * 60 * 60)
                {
                    str = string.Format("{0}\n{1}", roleCardTime / (3600), LocalizationManager.Instance().GetLocalizationText("Hour"));
                }
                else
                    str = string.Format("{0}\n{1}", roleCardTime / (24 * 3600), LocalizationManager.Instance().GetLocalizationText("Day"));
            }
            return str;
        }

        /// <summary>
        /// 通过MaterialLevel枚举得到相应材料level图片名
        /// </summary>
        /// <returns>The material level sprite name.</returns>
        /// <param name="level">Level.</param>
        public static string GetMaterialLevelSpriteName(MaterialLevel level)
        {
            string spriteName = "";
            switch (level)
            {
                case MaterialLevel.SSS:
                    spriteName = @"Materials_sss";
                    break;
                case MaterialLevel.S:
                    spriteName = @"Materials_S";
                    break;
                case MaterialLevel.A:
                    spriteName = @"Materials_A";
                    break;
                case MaterialLevel.B:
                    spriteName = @"Materials_B";
                    break;
                case MaterialLevel.C:
                    spriteName = @"Materials_C";
                    break;
                // Levels other than SSS, S, A, B and C return an empty string.
                default:
                    break;
            }
            return spriteName;
        }

    }
}
