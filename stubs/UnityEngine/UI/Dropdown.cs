// Stand-in for Unity's Dropdown: its options and the chosen index, held.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        private int _optionsOwner;

        /// <summary>A copy made by Instantiate gets its own list, as in Unity.</summary>
        public List<OptionData> options
        {
            get
            {
                if (_optionsOwner != GetInstanceID())
                {
                    m_Options = new List<OptionData>(m_Options);
                    _optionsOwner = GetInstanceID();
                }
                return m_Options;
            }
        }

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                // Unity also refreshes the shown caption and raises onValueChanged here; this stub
                // only stores the clamped index.
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            }
        }

        public void AddOptions(List<OptionData> newOptions) { options.AddRange(newOptions); }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }
    }
}
