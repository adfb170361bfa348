// Stand-in for Unity's ToggleGroup: at most one of its toggles on, and one always on unless allowSwitchOff.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle)) _toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) { _toggles.Remove(toggle); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            // Unity throws ArgumentException for a toggle not in the group; this stub does not
            // check.
            foreach (var t in _toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }

        internal bool AnyTogglesOn()
        {
            foreach (var t in _toggles) if (t.isOn) return true;
            return false;
        }

        protected override void OnEnable()
        {
            EnsureValidState();
            base.OnEnable();
        }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        private void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && _toggles.Count != 0)
            {
                _toggles[0].isOn = true;
                NotifyToggleOn(_toggles[0]);
            }
            Toggle first = null;
            foreach (var t in _toggles.ToArray())
            {
                if (!t.isOn) continue;
                if (first == null) first = t;
                else t.isOn = false;
            }
        }
    }
}
