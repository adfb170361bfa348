/*
 * Seconds in a minute, an hour and a day, for converting countdowns.
 */
namespace VELLAVO.Utils
{
    public static class TimeConst
    {
        public const int SecondPerMinute = 60;
        public const int SecondPerHour = 3600;
        public const int SecondPerDay = 86400;
    }
}
