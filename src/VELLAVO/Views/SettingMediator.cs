/*
 * Connects SettingView to events. OnRegister initialises the view, and UpdateListener subscribes
 * to FeedbackReply on the mediator's dispatcher, whose handler turns on the view's feedback red
 * dot.
 */
using VELLAVO.Manager;
using UnityEngine;

namespace VELLAVO.Views
{
    public class SettingMediator : NetworkMediator
    {
        [Inject]
        public SettingView m_view { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            m_view._init();
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);

            dispatcher.UpdateListener(toAdd, "FeedbackReply", OnRefreshRedPoints);
        }


        // Fb Login
        void OnFBLogin()
        {

        }


        void FBLoginSuccess()
        {
            
        }

        void FBLoginFaild(int errorCode)
        { 

        }

        private void OnBindFaceBookAccount()
        {
          
        }

        private void OnClearCache()
        {

        }

        /// <summary>
        /// The red dot is set only while this mediator's own GameObject is active. A reply that
        /// arrives while it is inactive is dropped.
        /// </summary>
        private void OnRefreshRedPoints()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            m_view.ShowFeedBackRedDot(true);
        }
    }
}
