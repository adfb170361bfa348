/*
 * Configures the lobby scene for StrangeIoC. mapBindings registers the view-to-mediator pairs the
 * lobby can show, including shop, friend, role, activity, message, record, settings and guide
 * views. It then binds START to HallStartCommand. A view type without a binding here gets no
 * mediator in this scene, so a new lobby window needs its own line in this list.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Views;

namespace VELLAVO.Main
{
    // 大厅场景的context
    public class HallContext : MVCSContext
    {
        public HallContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            // Calling the base first lets MVCSContext create its default injections and binders
            // before these bindings are added.
            base.mapBindings();

            mediationBinder.Bind<HallView>().To<HallMediator>();
            mediationBinder.Bind<HallFrameView>().To<HallFrameMediator>();
            mediationBinder.Bind<HallTopBar>().To<HallTopBarMediator>();
            mediationBinder.Bind<HallPopWindow>().To<HallPopMediator>();
            mediationBinder.Bind<RegistAwardView>().To<RegistAwardMediator>();
            mediationBinder.Bind<RoomListView>().To<RoomListMediator>();
            mediationBinder.Bind<HallShopView>().To<HallShopMediator>();
            // BankruptcyPayView, ChestView and several other pairs are bound in AKContext too,
            // because each scene's context keeps its own separate mappings.
            mediationBinder.Bind<BankruptcyPayView>().To<BankruptcyPayMediator>();
            mediationBinder.Bind<PropShopView>().To<PropShopMediator>();
            mediationBinder.Bind<BackpackView>().To<BackpackMeiator>();
            mediationBinder.Bind<ChestView>().To<ChestMediator>();
            mediationBinder.Bind<ChestDetailView>().To<ChestDetailMediator>();
            mediationBinder.Bind<SignInAwardView>().To<SignInAwardMediator>();
            mediationBinder.Bind<SignInExchangeView>().To<SignInExchangeMediator>();
            mediationBinder.Bind<FriendView>().To<FriendMediator>();
            mediationBinder.Bind<PersonalInfoView>().To<PersonalInfoMediator>();
            mediationBinder.Bind<UserInfoWindow>().To<UserInfoMediator>();
            mediationBinder.Bind<RoleSystemView>().To<RoleSystemMediator>();
            mediationBinder.Bind<RolePropertyUnlockView>().To<RolePropertyUnlockMediator>();
            mediationBinder.Bind<RolePropertySelectMatsView>().To<RolePropertySelectMatsMediator>();
            mediationBinder.Bind<RoleGiftPackDetailView>().To<RoleGiftPackDetailMediator>();
            mediationBinder.Bind<ActivityCenterView>().To<ActivityCenterMediator>();
            mediationBinder.Bind<ActivityRankList>().To<ActivityRankListMediator>();
            mediationBinder.Bind<ActivityIntegralHelpList>().To<ActivityIntegralHelpMediator>();
            mediationBinder.Bind<MessageCenterView>().To<MessageCenterMediator>();
            mediationBinder.Bind<GameRecordView>().To<GameRecordMediator>();
            mediationBinder.Bind<GameRecordShareView>().To<GameRecordShareMediator>();
            mediationBinder.Bind<SettingView>().To<SettingMediator>();
            mediationBinder.Bind<CDKeyView>().To<CDKeyMediator>();
            mediationBinder.Bind<FeedbackView>().To<FeedbackMediator>();
            mediationBinder.Bind<NoviceGuideLobbyView>().To<NoviceGuideLobbyMediator>();
            mediationBinder.Bind<DataLoadingView>().To<DataLoadingMediator>();
            // DataLoadingView and CommonTipWindows are mapped in every scene context shown, so
            // loading and tip windows get mediators wherever they open.
            mediationBinder.Bind<CommonTipWindows>().To<CommonTipMediator>();

            // Once() removes the binding after the first START, so HallStartCommand runs a single
            // time for this context.
            commandBinder.Bind(ContextEvent.START).To<HallStartCommand>().Once();
        }
    }
}
