/*
 * Connects the guide popup to its window and to the "LogOut" event. On registration it initializes
 * the window both as a base popup and as a guide window, then subscribes its listeners. On logout
 * it stores "Guide" as the last scene, closes the socket channel, marks reconnect retry, logs the
 * account out and loads "Login".
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class GuidePopMediator : PopMediator
    {
        protected GuidePopWindow _guidePopWindow { get; set;}

        public override void OnRegister ()
        {
            _popWindow = this.gameObject.GetComponent<PopWindow>();
            _popWindow.Init();
            // Precondition: the attached PopWindow must be a GuidePopWindow.
            _guidePopWindow = _popWindow as GuidePopWindow;
            _guidePopWindow.Init();
            UpdateListener (true);
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener (toAdd);
            dispatcher.UpdateListener (toAdd, "LogOut", new EmptyCallback(OnLogout));
        }

        void OnLogout () 
        {
            PlayerPrefs.SetString("##LastSceneName", "Guide");

            SocketManger.Instance ().CloseChannel ();
            NetReconnectState.IsRetryConnecting = true;
            AccountManager.Instance().OnUserLogout();
            SceneLoadingManager.Instance().LoadScene ("Login");
        }

        void _guideToHall() 
        {
            SceneLoadingManager.Instance().LoadScene("Lobby");
        }
    }
}
