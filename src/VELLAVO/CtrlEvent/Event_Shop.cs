/*
 * Names the shop events: tabs, channels and their goods, buying coins, diamonds, card coins, roles
 * and gift packs, exchanging diamonds for coins, showing goods and gift details, the in-room shop,
 * bankruptcy insurance and aid, the standalone exchange view, currency refresh, recharge success
 * and discounts. Keys match by exact, case-sensitive value, so the spelling of the value, not of
 * the constant name, decides which listener is reached.
 */
namespace VELLAVO.CtrlEvent
{
    public static class ShopEvent
    {
        public const string EventTopTabChange = "EventTopTabChange";

        public const string ShowShopView = "ShowShopView";

        /// <summary>
        /// The value is LoadChannel, singular, while the constant is LoadChannels.
        /// </summary>
        public const string LoadChannels = "LoadChannel";

        public const string LoadChannelGoods = "LoadChannelGoods";

        public const string LoadChannelDiamonds = "LoadChannelDiamonds";

        public const string LoadExchangeLists = "LoadExchangeLists";

        /// <summary>
        /// Buying coins, buying diamonds, exchanging diamonds for coins and buying card coins are
        /// four separate keys.
        /// </summary>
        public const string BuyCoinGoods = "BuyCoinGoods";

        public const string BuyDiamondsGoods = "BuyDiamondsGoods";

        public const string UseDiamondExchangeCoins = "UseDiamondExchangeCoins";

        public const string BuyCardCoinGoods = "BuyCardCoinGoods";

        public const string RequestSendGoods = "RequestSendGoods";

        public const string UserMoneyChanged = "UserMoneyChanged";

        public const string ShowPaymentChannel = "ShowPaymentChannel";

        //HuZi商店购买相关事件
        public const string ShowChannelGoods = "ShowChannelGoods";

        public const string LoadRoleListInfo = "LoadRoleListInfo";

        public const string LoadGiftPackageListInfo = "LoadGiftPackageListInfo";

        public const string LoadGiftPackageDetailInfo = "LoadGiftPackageDetailInfo";

        public const string ShowGiftPackageDetailInfo = "ShowGiftPackageDetailInfo";

        public const string RequestShopAdvertise = "RequestShopAdvertise";

        /// <summary>
        /// The value keeps the spelling Reqeust, and matching uses that exact text.
        /// </summary>
        public const string ReqeustUsingProp = "ReqeustUsingProp";

        public const string RequestBuyRole = "RequestBuyRole";//请求购买形象

        /// <summary>
        /// The text is the same as GuideEvent.RequestUseRole, so these two constants are one key
        /// and a listener for either one receives both.
        /// </summary>
        public const string RequestUseRole = "RequestUseRole";//请求使用形象

        public const string RequestBuyGiftPackage = "RequestBuyGiftPackage";//请求购买礼包

        public const string ShowGiftPackDetailView = "ShowGiftPackDetailView";


        public const string ChangeShowRole = "ChangeShowRole";//切换商城界面上的展示形象

        public const string SelectAllItemToNormal = "SelectAllItemToNormal";//HuzhiLiwulist使用 用来归零所有的礼包选择状态

        public const string JumpShopAreaEvent = "JumpShopAreaEvent"; //大厅频道房间顶部导航按钮直接跳转到商店界面对应指定窗口

        public const string HideRoomShopEvent = "HideRoomShopEvent"; //隐藏房间内商城

        public const string HideRoomShopPopDownView = "HideRoomShopPopDownView"; //房间商店向下弹出后消失

        public const string PointUpRoomShopMoveEvent = "PointUpRoomShopMoveEvent"; //房间商城抬起面板事件

        public const string SeparateShowRoleInfoSure = "SeparateShowRoleInfoSure"; //商城，商品单独选择形象时，确认


        /// <summary>
        /// The bankruptcy pay view and the bankruptcy icon each have their own show and hide keys.
        /// </summary>
        public const string ShowBankruptcyPayView = "ShowBankruptcyPayView"; //破产意外险界面显示

        public const string HideBankruptcyPayView = "HideBankruptcyPayView"; //破产意外险界面隐藏

        public const string ShowBankruptAwardTip = "ShowBankruptAwardTip"; //破产补助界面显示

        public const string ShowBankruptcyIcon = "ShowBankruptcyIcon"; //破产意外险按钮显示

        public const string HideBankruptcyIcon = "HideBankruptcyIcon"; //破产意外险按钮隐藏

        public const string BankruptcyPaySuccess = "BankruptcyPaySuccess"; //破产意外险购买成功请求刷新数据处理

        public const string BankruptInitData = "BankruptInitData"; //网络底层调用事件，即将显示破产按钮时请求数据信息

        public const string HideBankruptChannelChoose = "HideBankruptChannelChoose"; //破产购买界面关闭后关闭购买支付界面中比较特殊的那种

        //兑换界面，去除商城的界面功能，单独使用
        public const string ShowExchangeCoinsView = "ShowExchangeCoinsView"; //显示兑换界面
        //商铺外Item进行购买时使用
        public const string SeparateRequestExchangeCoins = "SeparateRequestExchangeCoins"; //单独商品请求兑换筹码

        public const string NoticeShopUpdateMeneyInfo = "NoticeShopUpdateMeneyInfo"; //通知Shop更新货币信息


        public const string ShowRechargeSuccessView = "ShowRechargeSuccessView"; //充值成功页面，显示
        public const string ShowShopHelpView = "ShowShopHelpView"; //显示商场帮助界面

        public const string RequestShopDiscount = "RequestShopDiscount";//请求商场折扣活动信息
    }
}
