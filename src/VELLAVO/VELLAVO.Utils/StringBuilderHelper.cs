using System.Text;

namespace VELLAVO.Utils
{
    // 拼接字符串，复用一个StringBuilder
    public static class StringBuilderHelper
    {
        private static StringBuilder _sb = new StringBuilder(256);

        public static string GetPathString(params string[] strs)
        {
            lock (_sb)
            {
                _sb.Length = 0;
                if (strs != null)
                {
                    for (int i = 0; i < strs.Length; i++)
                    {
                        _sb.Append(strs[i]);
                    }
                }
                return _sb.ToString();
            }
        }

        public static string GetPathStringFormat(string format, params object[] args)
        {
            lock (_sb)
            {
                _sb.Length = 0;
                _sb.AppendFormat(format, args);
                return _sb.ToString();
            }
        }
    }
}
