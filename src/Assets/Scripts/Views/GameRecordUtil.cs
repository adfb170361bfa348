/*
 * Shared colours and chip text for the record views. WinColor is used for gains and zero,
 * LoseColor for losses, and GetChipString formats an amount with an explicit sign.
 */
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class GameRecordUtil
    {
        public static Color32 WinColor = new Color32(209, 82, 6, 255);
        public static Color32 LoseColor = new Color32(63, 128, 200, 255);

        public static string GetChipString(long chip)
        {
            // The sign is written by hand and only the magnitude is formatted. 1500 gives "+" plus
            // the formatted 1500, -1500 gives "-" plus the formatted 1500, and 0 gives a plain
            // "0".
            if (chip > 0)
            {
                return "+" + FormatUtil.GetFormatSize(chip);
            }
            else if (chip < 0)
            {
                return "-" + FormatUtil.GetFormatSize(-chip);
            }
            else
            {
                return "0";
            }
        }
    }
}
