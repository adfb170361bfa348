/*
 * Starts the login scene by setting up the object pool, turning off multi-touch so only one touch
 * is handled, and attaching LoginMainView to MainView.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using VELLAVO.Manager;
using VELLAVO.Views;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    public class LoginStartCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {           
            GameObjectPool.Init();
            UnityEngine.Input.multiTouchEnabled = false;
            contextView.transform.Find("MainView").gameObject.AddComponent<LoginMainView>();
        }
    }
}
