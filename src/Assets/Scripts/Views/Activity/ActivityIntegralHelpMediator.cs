/*
 * Connects the integral help popup to events. Registration initialises the view, and each
 * "SetIntegralHelpData" event that carries data passes it to SetIntegralDatas.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;

namespace VELLAVO.Views
{
    public class ActivityIntegralHelpMediator : NetworkMediator
    {

        [Inject]
        public ActivityIntegralHelpList _helpView { get; set; }


        public override void OnRegister()
        {
            base.OnRegister();
            _helpView.Init();
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // The same call adds or removes this listener depending on toAdd, after the base
            // listeners are updated.
            dispatcher.UpdateListener(toAdd, "SetIntegralHelpData", OnSetIntegralHelpData);
        }

        private void OnSetIntegralHelpData(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }

            List<RankViewIntegralItem> mData = evt.data as List<RankViewIntegralItem>;
            _helpView.SetIntegralDatas(mData);
        }
    }
}
