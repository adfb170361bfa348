/*
 * Measures a Text's rendered width from preferredWidth and shortens its text until it fits a given
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    // Text的长度测量与截断
    public static class TextExtension
    {
        // 文字显示出来的宽度(像素)
        public static int GetTextLenght(this Text text)
        {
            if (text == null || string.IsNullOrEmpty(text.text))
            {
                return 0;
            }
            return Mathf.CeilToInt(text.preferredWidth);
        }

        // 超过maxWidth时截断并加上后缀；content为空时截断当前文字
        public static void StringIntercept(this Text text, int maxWidth, string content = "", string suffix = "...")
        {
            if (text == null)
            {
                return;
            }
            string full = string.IsNullOrEmpty(content) ? (text.text ?? "") : content;
            text.text = full;
            if (GetTextLenght(text) <= maxWidth)
            {
                return;
            }
            // Removes one character at a time from the end and appends the suffix, stopping at the
            // first version that fits. For "Hello" where "Hel..." is the widest that fits, it
            // tries "Hell..." and then "Hel...". If even one character plus the suffix is too
            // wide, only the suffix is shown.
            for (int len = full.Length - 1; len > 0; len--)
            {
                text.text = full.Substring(0, len) + suffix;
                if (GetTextLenght(text) <= maxWidth)
                {
                    return;
                }
            }
            text.text = suffix;
        }

        // 按Text自身的宽度截断
        public static void StringIntercept(this Text text, string content, string suffix = "...")
        {
            if (text == null)
            {
                return;
            }
            // The limit is the rect's width rounded down to whole pixels.
            StringIntercept(text, Mathf.FloorToInt(text.rectTransform.rect.width), content, suffix);
        }
    }
}
