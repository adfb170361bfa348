/*
 * Turns Unix timestamps, second counts and numbers into display strings, and maps amounts to pile
 * image ids. The timestamp helpers share one UTC epoch, convert to local time and format with the
 * invariant culture. The string-input number helpers parse with long.TryParse and return the input
 * unchanged when it does not parse. GetFormatSize is the core abbreviation routine;
 * GetFormatKeep2Decimal reformats its output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace VELLAVO.Utils
{
    // 时间、数字的格式化
    public static class FormatUtil
    {
        /// <summary>
        /// A UTC-kind epoch, so subtracting it from DateTime.UtcNow gives seconds since the epoch
        /// without any time-zone shift.
        /// </summary>
        private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // 当前UTC时间戳(秒)
        public static int GetUTCTimestamp()
        {
            // The cast to int drops the fractional part, and the result is only correct while the
            // seconds stay within int range.
            return (int)(DateTime.UtcNow - _unixEpoch).TotalSeconds;
        }

        // 当前时间戳(秒)
        public static int GetTimeStamp()
        {
            // Same value as GetUTCTimestamp; both are UTC based.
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
            // A string that does not parse leaves seconds at 0, so bad input yields the epoch in
            // local time instead of an exception.
            long seconds = 0;
            long.TryParse(timestamp, out seconds);
            return _unixEpoch.AddSeconds(seconds).ToLocalTime();
        }

        // 时间戳(秒) => 月-日 时:分
        public static string FormatTimestampToMDHM(string timestamp)
        {
            return FormatTimestampToTime(timestamp).ToString("MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        // 时间戳(秒) => 年-月-日
        public static string FormatTimestampToYMD(int timestamp)
        {
            // Takes int seconds instead of a string, so no parsing step happens; the local offset
            // is applied before formatting.
            return _unixEpoch.AddSeconds(timestamp).ToLocalTime().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        // 时间戳(秒) => 年-月-日 时:分
        public static string FormatTimestampToYMDHM(int timestamp)
        {
            return _unixEpoch.AddSeconds(timestamp).ToLocalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        // 名字超过maxLength个字时截断并加"..."
        public static string AbbrName(string name, int maxLength)
        {
            // Null and empty names come back as they are, and only longer names are cut, so the
            // result can be maxLength + 3 characters. For example, "abcdef" with 4 gives
            // "abcd...".
            if (string.IsNullOrEmpty(name) || name.Length <= maxLength)
            {
                return name;
            }
            return name.Substring(0, maxLength) + "...";
        }

        // 秒 => x小时x分
        public static string SecondsToHM_WithUnit(int seconds, string hourUnit, string minuteUnit)
        {
            // For example, 3725 seconds gives 1 hour, and 3725 % 3600 = 125, / 60 = 2 minutes. The
            // leftover 5 seconds are dropped, and hours are not wrapped at 24.
            int hour = seconds / 3600;
            int minute = seconds % 3600 / 60;
            return string.Format("{0}{1}{2}{3}", hour, hourUnit, minute, minuteUnit);
        }

        // 秒 => x天x小时
        public static string SecondsToDH_WithUnit(int seconds, string dayUnit, string hourUnit)
        {
            // Days are whole 86400-second blocks and hours come from the remainder. For example,
            // 90000 gives 1 day and 1 hour; minutes are dropped.
            int day = seconds / 86400;
            int hour = seconds % 86400 / 3600;
            return string.Format("{0}{1}{2}{3}", day, dayUnit, hour, hourUnit);
        }

        // 秒 => x分x秒
        public static string SecondsToMS_WithUnit(int seconds, string minuteUnit, string secondUnit)
        {
            // Minutes are not capped at 60; for example, 3725 gives 62 minutes and 5 seconds.
            int minute = seconds / 60;
            int second = seconds % 60;
            return string.Format("{0}{1}{2}{3}", minute, minuteUnit, second, secondUnit);
        }

        // 数字缩写: 1,234 => 1.23K, 5,600,000 => 5.6M
        public static string GetFormatSize(this string num)
        {
            // Text that long.TryParse rejects, including decimals such as "1.5" and null, is
            // returned unchanged.
            long value = 0;
            if (!long.TryParse(num, out value))
            {
                return num;
            }
            return GetFormatSize(value);
        }

        public static string GetFormatSize(this int value)
        {
            return GetFormatSize((long)value);
        }

        public static string GetFormatSize(this long value)
        {
            // The unit is chosen from the absolute value, so negatives abbreviate the same way
            // while the sign stays in d.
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
            // Truncates rather than rounds to two decimals. For example, 1,239 gives 1.239, then
            // 123.9, then 123, then "1.23K". "0.##" drops trailing zeros, so 5,600,000 prints
            // "5.6M".
            d = Math.Truncate(d * 100) / 100;
            return d.ToString("0.##", CultureInfo.InvariantCulture) + unit;
        }

        // 完整金额，千位分隔: 1234567 => 1,234,567
        public static string MoneyFormatFull(long money)
        {
            // The invariant culture always uses commas as group separators, and negatives keep
            // their minus sign, so -1234 gives "-1,234".
            return money.ToString("#,0", CultureInfo.InvariantCulture);
        }

        // 完整金额，不带正负号
        public static string MoneyFormatFullWithoutSymbol(long money)
        {
            return MoneyFormatFull(Math.Abs(money));
        }

        public static string MoneyFormatFullWithoutSymbol(string money)
        {
            long value = 0;
            // Unparseable text is returned as given rather than formatted.
            if (!long.TryParse(money, out value))
            {
                return money;
            }
            return MoneyFormatFullWithoutSymbol(value);
        }

        // 完整数字，千位分隔: "1234567" => "1,234,567"
        public static string GetFullFormatSize(string num)
        {
            long value = 0;
            if (!long.TryParse(num, out value))
            {
                return num;
            }
            return MoneyFormatFull(value);
        }

        // 数字缩写并保留两位小数: 1,200 => 1.20K
        public static string GetFormatKeep2Decimal(string num)
        {
            long value = 0;
            // Values under 1000 in magnitude and unparseable strings are returned as given, so
            // "999" stays "999" without decimals.
            if (!long.TryParse(num, out value) || Math.Abs(value) < 1000)
            {
                return num;
            }
            string size = GetFormatSize(value);
            // Because the magnitude is at least 1000 here, GetFormatSize's output always ends in a
            // one-letter unit. That letter is split off and the number is padded to two decimals:
            // 1,200 becomes "1.2K", then 1.2 and "K", then "1.20K".
            string unit = size.Substring(size.Length - 1);
            double d = double.Parse(size.Substring(0, size.Length - 1), CultureInfo.InvariantCulture);
            return d.ToString("0.00", CultureInfo.InvariantCulture) + unit;
        }

        // 秒 => "mm:ss"
        public static string SecondTimesToMS(int seconds)
        {
            // Minutes are not wrapped at 60, so 3725 gives "62:05"; D2 pads each part to at least
            // two digits.
            return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
        }

        // 秒 => "hh:mm:ss"
        public static string SecondTimesToHMS(int seconds)
        {
            // For example, 3725 gives "01:02:05"; hours above 99 print with more digits.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
        }

        public static bool IsTimeMoreThanADay(int seconds)
        {
            // Strictly greater, so exactly 86400 seconds does not count as more than a day.
            return seconds > 86400;
        }

        // 秒 => 整天数
        public static string SecondsToTotalDays(int seconds)
        {
            // Integer division truncates, so 172799 seconds gives "1".
            return (seconds / 86400).ToString();
        }

        // 聊天文字换行：每 lineLength 个字插入 separator；bKeepWord 时英文单词不拆开
        public static string SetMsgFormat(string msg, int lineLength, string separator, bool bKeepWord = true)
        {
            // The input is returned as it is when there is nothing to wrap: an empty or null
            // message, a non-positive width, or text that fits on one line.
            if (string.IsNullOrEmpty(msg) || lineLength <= 0 || msg.Length <= lineLength)
            {
                return msg;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int start = 0;
            while (msg.Length - start > lineLength)
            {
                int len = lineLength;
                if (bKeepWord)
                {
                    // Searches backward from index start + lineLength over lineLength characters,
                    // so it covers start + 1 to start + lineLength for the last space. That index
                    // is valid because the loop condition keeps it below msg.Length.
                    int space = msg.LastIndexOf(' ', start + lineLength, lineLength);
                    if (space > start)
                    {
                        // Breaking after the space keeps the space on the current line, so a line
                        // can reach lineLength + 1 characters. With no space found, the text is
                        // cut at lineLength. For example, "ab cdef" with width 4 finds the space
                        // at 2, gives len 3 and produces "ab " + separator + "cdef".
                        len = space - start + 1;
                    }
                }
                sb.Append(msg, start, len).Append(separator);
                start += len;
            }
            // The remainder is appended with no trailing separator.
            sb.Append(msg, start, msg.Length - start);
            return sb.ToString();
        }

        // 按筹码数量取筹码堆图片id (ChipPile1..6)
        public static string ChipImgId(long chips)
        {
            // Five thresholds split amounts into six piles: below 10000 is pile 1, and each
            // threshold reached moves up one pile.
            long[] levels = { 10000L, 100000L, 1000000L, 10000000L, 100000000L };
            return PileImgId(chips, levels);
        }

        // 按钻石数量取钻石堆图片id (DiamondPile1..6)
        public static string DiamondImgId(long diamonds)
        {
            long[] levels = { 10L, 100L, 1000L, 10000L, 100000L };
            return PileImgId(diamonds, levels);
        }

        private static string PileImgId(long count, long[] levels)
        {
            // Counts the thresholds that count reaches, stopping at the first one it misses, so
            // the levels must be ascending. For example, 150000 chips meet 10000 and 100000 but
            // not 1000000, giving index 3 and "1003". Zero or negative amounts give "1001".
            int index = 1;
            while (index <= levels.Length && count >= levels[index - 1])
            {
                index++;
            }
            return (1000 + index).ToString();
        }

        // 原生回调的json字符串数组 => List<string>
        public static List<string> DeserializeJsonInfo(string json)
        {
            List<object> list = MiniJSON.Json.Deserialize(json) as List<object>;
            // When the parsed value is not a List<object>, such as a JSON object, null is returned
            // rather than an empty list.
            if (list == null)
            {
                return null;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                // Null elements become "" and every other element goes through ToString.
                result.Add(list[i] == null ? "" : list[i].ToString());
            }
            return result;
        }
    }
}
