/*
 * Wires the card-table scene for StrangeIoC's MVCS context. mapBindings pairs each view type with
 * the mediator the framework attaches when that view registers with this context. It then binds
 * the context's START event to AKStartCommand. A view type left out of this list gets no mediator
 * in this scene. The tip window and data-loading view pairs also appear in every other scene
 * context shown.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Views;

namespace VELLAVO.Main
{
    // AK牌桌场景的context
    public class AKContext : MVCSContext
    {
        public AKContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            // The base call comes first so MVCSContext sets up its default binders and injections
            // before these bindings are added.
            base.mapBindings();

            mediationBinder.Bind<AKGameRoom>().To<AKGameRoomMediator>();
            // The binder only needs the type pairing, so a mediator class may have any name, as
            // AKGameControl shows.
            mediationBinder.Bind<AKGameDesk>().To<AKGameControl>();
            mediationBinder.Bind<BaseRoomPopWindow>().To<BaseRoomPopMediator>();
            mediationBinder.Bind<AKCommonMenu>().To<AKCommonMenuMediator>();
            mediationBinder.Bind<RoomChatView>().To<RoomChatMediator>();
            mediationBinder.Bind<AKEmptyTableView>().To<AKEmptyTableMediator>();
            mediationBinder.Bind<AKActivityTipsView>().To<AKActivityTipsMediator>();
            mediationBinder.Bind<AKActivityView>().To<AKActivityMediator>();
            mediationBinder.Bind<RoomShopView>().To<RoomShopMediator>();
            mediationBinder.Bind<BankruptcyPayView>().To<BankruptcyPayMediator>();
            mediationBinder.Bind<ChestView>().To<ChestMediator>();
            mediationBinder.Bind<ChestDetailView>().To<ChestDetailMediator>();
            mediationBinder.Bind<FeedbackView>().To<FeedbackMediator>();
            mediationBinder.Bind<UserInfoWindow>().To<UserInfoMediator>();
            mediationBinder.Bind<PersonalInfoView>().To<PersonalInfoMediator>();
            mediationBinder.Bind<GameRecordView>().To<GameRecordMediator>();
            mediationBinder.Bind<GameRecordShareView>().To<GameRecordShareMediator>();
            mediationBinder.Bind<NoviceGuideRoomView>().To<NoviceGuideRoomMediator>();
            mediationBinder.Bind<DataLoadingView>().To<DataLoadingMediator>();
            mediationBinder.Bind<CommonTipWindows>().To<CommonTipMediator>();

            // Once() removes the binding after its first firing, so AKStartCommand runs a single
            // time for this context.
            commandBinder.Bind(ContextEvent.START).To<AKStartCommand>().Once();
        }
    }
}
