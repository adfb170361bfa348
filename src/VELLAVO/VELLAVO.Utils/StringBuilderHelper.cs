/*
 * Concatenates strings through shared, reused StringBuilder buffers instead of allocating one per
 * call. Each method locks its buffer, resets Length to 0, appends, and copies the text out with
 * ToString before releasing the lock, so concurrent callers cannot mix contents. GetPathString and
 * GetPathStringFormat share _sb, while GetString uses one of four slot buffers.
 */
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

        // StringBuilder 槽位
        public static class SBU
        {
            public const int SLOT_0 = 0;
        }

        private static readonly StringBuilder[] _slots = { new StringBuilder(256), new StringBuilder(256), new StringBuilder(256), new StringBuilder(256) };

        // 用第 slot 个 StringBuilder 拼接
        public static string GetString(int slot, params string[] strs)
        {
            // slot must be 0 to 3; any other value throws IndexOutOfRangeException before the
            // lock.
            StringBuilder sb = _slots[slot];
            lock (sb)
            {
                sb.Length = 0;
                if (strs != null)
                {
                    for (int i = 0; i < strs.Length; i++)
                    {
                        sb.Append(strs[i]);
                    }
                }
                return sb.ToString();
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
