/*
 * Names the settings events: the settings, help, feedback, service, version, CD-key and help popup
 * views, sending feedback, requesting an update, and volume and vibration changes.
 */
using UnityEngine;

namespace VELLAVO.CtrlEvent
{
    public static class SettingEvent
    {
        public const string ShowSettingView = "ShowSettingView";

        public const string ShowHelpView = "ShowHelpView";

        public const string ShowFeedbackView = "ShowFeedbackView";

        public const string ShowServiceView = "ShowServiceView";

        public const string SendFeedBack = "SendFeedBack";

        public const string ShowVersionUpdateView = "ShowVersionUpdateView";

        public const string ShowCDKeyView = "ShowCDKeyView";

        public const string RequestUpdate = "RequestUpdate";

        /// <summary>
        /// Effect, music and shock value changes are three separate keys.
        /// </summary>
        public const string ChangeEffectValue = "ChangeEffectValue";

        public const string ChangeMusicValue = "ChangeMusicValue";

        public const string ChangeShockValue = "ChangeShockValue";

        public const string ShowHelpPopView = "ShowHelpPopView";
    }
}
