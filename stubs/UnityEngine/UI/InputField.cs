// Stand-in for Unity's InputField: text checked as typed characters are, onValueChanged on a change, onEndEdit when an edit ends.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [NonSerialized] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [NonSerialized] private OnValidateInput m_OnValidateInput;
        private bool _editing;

        public string text
        {
            get => m_Text;
            set => SetText(value);
        }

        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

        public OnValidateInput onValidateInput { get => m_OnValidateInput; set => m_OnValidateInput = value; }

        private void SetText(string value)
        {
            if (value == null) value = "";
            // Newlines and tabs are always stripped here, while Unity strips them only for a
            // single-line field.
            value = value.Replace("\0", "").Replace("\n", "").Replace("\t", "");
            if (m_Text == value) return;
            if (m_OnValidateInput != null || m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected && m_ContentType != ContentType.Password && m_ContentType != ContentType.Custom)
            {
                var validate = m_OnValidateInput ?? Validate;
                string result = "";
                foreach (char ch in value)
                {
                    char c = validate(result, result.Length, ch);
                    if (c != 0) result += c;
                }
                value = result;
            }
            if (m_Text == value) return;
            m_Text = value;
            m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>The character the content type lets through at this place, or 0.</summary>
        private char Validate(string text, int pos, char ch)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && m_ContentType == ContentType.IntegerNumber) return ch;
                    return (char)0;
                case ContentType.DecimalNumber:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0) return ch;
                    if (ch == '.' && !text.Contains(".")) return ch;
                    return (char)0;
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
                case ContentType.Name:
                    if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpper(ch) : char.ToLower(ch);
                    if ((ch == ' ' || ch == '\'') && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'') return ch;
                    return (char)0;
                case ContentType.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                    if (ch == '@' && !text.Contains("@")) return ch;
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0) return ch;
                    if (ch == '.' && pos > 0 && text[pos - 1] != '.') return ch;
                    return (char)0;
                default:
                    return ch;
            }
        }

        public void DeactivateInputField()
        {
            if (!_editing) return;
            _editing = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>The user's keyboard: focus, the whole text typed anew, then the edit ends.</summary>
        internal void TypeText(string value)
        {
            _editing = true;
            SetText(value);
            DeactivateInputField();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            // Only marks an edit as begun; Unity's click activates the field and opens keyboard
            // input.
            _editing = true;
        }
    }
}
