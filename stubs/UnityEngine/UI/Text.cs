// Stand-in for Unity's Text: its string, font and settings, held; the preferred height estimated from the characters.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private static readonly Regex _tags = new Regex("<[^>]*>");

        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public Font font { get => m_Font; set => m_Font = value; }

        public int fontSize { get => m_FontSize; set => m_FontSize = value; }

        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set => m_VerticalOverflow = value; }

        /// <summary>The widest line, a character taken as half the font size wide.</summary>
        public virtual float preferredWidth
        {
            get
            {
                float width = 0;
                foreach (var line in _tags.Replace(m_Text, "").Split('\n')) width = System.Math.Max(width, line.Length * m_FontSize * 0.5f);
                return width;
            }
        }

        /// <summary>A font size a line; a character is taken as half the font size wide and lines wrap at the width of the rect.</summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (var line in _tags.Replace(m_Text, "").Split('\n'))
                {
                    float w = line.Length * m_FontSize * 0.5f;
                    lines += width > 0 && w > width ? (int)Math.Ceiling(w / width) : 1;
                }
                return lines * m_FontSize;
            }
        }
    }
}
