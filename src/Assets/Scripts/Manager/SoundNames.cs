namespace VELLAVO.Manager
{
    // 常用音效名
    public static class SoundNames
    {
        public const string CommonClickBtn = "CommonClickBtn";
        public const string CommonClosePopWindow = "CommonClosePopWindow";
    }
}
