using System;
using System.Globalization;

namespace VELLAVO.Utils
{
    // 时间、数字的格式化
    public static class FormatUtil
    {
        private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // 当前UTC时间戳(秒)
        public static int GetUTCTimestamp()
        {
            return (int)(DateTime.UtcNow - _unixEpoch).TotalSeconds;
        }

        // 当前时间戳(秒)
        public static int GetTimeStamp()
        {
            return GetUTCTimestamp();
        }

        // 当前时间戳(毫秒)
        public static long GetTimeStampMilliseconds()
        {
            return (long)(DateTime.UtcNow - _unixEpoch).TotalMilliseconds;
        }

        // 时间戳(秒)转本地时间
        public static DateTime FormatTimestampToTime(string timestamp)
        {
            long seconds = 0;
            long.TryParse(timestamp, out seconds);
            return _unixEpoch.AddSeconds(seconds).ToLocalTime();
        }

        // 秒 => x小时x分
        public static string SecondsToHM_WithUnit(int seconds, string hourUnit, string minuteUnit)
        {
            int hour = seconds / 3600;
            int minute = seconds % 3600 / 60;
            return string.Format("{0}{1}{2}{3}", hour, hourUnit, minute, minuteUnit);
        }

        // 秒 => x分x秒
        public static string SecondsToMS_WithUnit(int seconds, string minuteUnit, string secondUnit)
        {
            int minute = seconds / 60;
            int second = seconds % 60;
            return string.Format("{0}{1}{2}{3}", minute, minuteUnit, second, secondUnit);
        }

        // 数字缩写: 1,234 => 1.23K, 5,600,000 => 5.6M
        public static string GetFormatSize(string num)
        {
            long value = 0;
            if (!long.TryParse(num, out value))
            {
                return num;
            }
            return GetFormatSize(value);
        }

        public static string GetFormatSize(this long value)
        {
            long abs = Math.Abs(value);
            if (abs < 1000)
            {
                return value.ToString();
            }
            string unit;
            double d;
            if (abs < 1000000L)
            {
                d = value / 1000.0;
                unit = "K";
            }
            else if (abs < 1000000000L)
            {
                d = value / 1000000.0;
                unit = "M";
            }
            else
            {
                d = value / 1000000000.0;
                unit = "B";
            }
            d = Math.Truncate(d * 100) / 100;
            return d.ToString("0.##", CultureInfo.InvariantCulture) + unit;
        }
    }
}
