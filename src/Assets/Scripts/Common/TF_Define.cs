/*
 * Collects in one static class the string keys used to fetch localized text: dialog titles and
 * bodies, button captions, tips, units, and error and status messages. Each member is a public
 * const string, so it is a compile-time constant that the compiler substitutes wherever it is
 * used; a changed value takes effect only after the using code is rebuilt. Being constants, the
 * keys can also serve as switch case labels and attribute arguments. Most values repeat their
 * identifier exactly; where one differs, code names the identifier but only the value is passed
 * on.
 */
namespace VELLAVO.Common
{
    /// <summary>
    /// 多语言相关变量
    /// </summary>
    public static class LocalizationTextDefine
    {
        /// <summary>
        /// 比牌轮次不足，无法比大小
        /// </summary>
        public const string CompareSmall = "CompareSmall";

        /// <summary>
        /// 确定
        /// </summary>
        public const string OK = "OK";

        /// <summary>
        /// 取消
        /// </summary>
        public const string Cancel = "Cancel";

        /// <summary>
        /// 雷达还未开始计算
        /// </summary>
        public const string HasNotBeenPlayedYet = "HasNotBeenPlayedYet";

        /// <summary>
        /// 退出游戏后回到登陆界面
        /// </summary>
        public const string AskContentQuitGame = "AskContentQuitGame";

        /// <summary>
        /// 取消退出游戏
        /// </summary>
        public const string CancelQuitGame = "CancelQuitGame";

        /// <summary>
        /// 创建/加入房间：追踪好友状态时，房间已满提示
        /// </summary>
        public const string TraceFriendRoomFull = "TraceFriendRoomFull";
        /// <summary>
        /// 创建/加入房间：追踪好友状态时，好友没有加入房间
        /// </summary>
        public const string TraceFriendNotInRoom = "TraceFriendNotInRoom";
        /// <summary>
        /// 自己是最大好友数
        /// </summary>
        public const string SelfFriendOverLimit = "SelfFriendOverLimit";
        /// <summary>
        /// 对方达到好友数上限
        /// </summary>
        public const string OtherFriendOverLimit = "OtherFriendOverLimit";

        /// <summary>
        /// 帮助步骤，夸赞新手
        /// </summary>
        public const string GuidePraiseWords = "GuidePraiseWords";
        /// <summary>
        /// 帮助步骤，欢迎词
        /// </summary>
        public const string GuideWelcomeWords = "GuideWelcomeWords";
        /// <summary>
        /// 帮助步骤，开始教程
        /// </summary>
        public const string GuideBeginOperationWords = "GuideBeginOperationWords";
        /// <summary>
        /// 帮助步骤，升级词
        /// </summary>
        public const string GuideRaiseWords = "GuideRaiseWords";
        /// <summary>
        /// 帮助步骤，下注词
        /// </summary>
        public const string GuideBetWords = "GuideBetWords";
        /// <summary>
        /// 帮助步骤，让牌词
        /// </summary>
        public const string GuideCheckWords = "GuideCheckWords";
        /// <summary>
        /// 帮助步骤，弃牌词
        /// </summary>
        public const string GuideFoldWords = "GuideFoldWords";
        /// <summary>
        /// 帮助步骤，结束词
        /// </summary>
        public const string GuideFinishWords = "GuideFinishWords";
        /// <summary>
        /// 帮助步骤，结束词
        /// </summary>
        public const string GuideLikeThis = "GuideLikeThis";
        /// <summary>
        /// 消息接收提示
        /// </summary>
        public const string MessageReceiveTip = "MessageReceiveTip";
        /// <summary>
        /// 请输入邮箱
        /// </summary>
        public const string EnterEmail = "EnterEmail";
        /// <summary>
        /// 请输入手机号
        /// </summary>
        public const string EnterMobileNumber = "EnterMobileNumber";
        /// <summary>
        /// 请再次输入手机号
        /// </summary>
        public const string EnterMobileNumberAgain = "EnterMobileNumberAgain";
        /// <summary>
        /// 手机号
        /// </summary>
        public const string ContactMethod = "ContactMethod";
        /// <summary>
        /// /请在大厅页面领取奖励"
        /// </summary>
        public const string GetActivityReward = "GetActivityReward";

        ////////////////////////////////////common/////////////////////////////////////////
        /// <summary>
        /// 不够朋友
        /// </summary>
        public const string AskGoAfterGame = "AskGoAfterGame";
        /// <summary>
        /// 筹码不足XXX
        /// </summary>
        public const string NoEnoughChipsToTargetRoom = "NoEnoughChipsToTargetRoom";
        /// <summary>
        /// 筹码超过XXX封顶场
        /// </summary>
        public const string OverTopChipsToTargetRoom = "OverTopChipsToTargetRoom";
        /// <summary>
        /// /超过封顶筹码XXX，请调整XXX后进入
        /// </summary>
        public const string OverTopChip = "OverTopChip";
        /// <summary>
        /// 游戏币不足，游戏中无法购买筹码
        /// </summary>
        public const string NoEnoughChips = "NoEnoughChips";

        /// <summary>
        /// /已领取
        /// </summary>
        public const string AlreadyReward = "AlreadyReward";

        /// <summary>
        /// 点击菜单退出菜单的弹窗提示内容
        /// </summary>
        public const string MenuPopupExitContent = "MenuPopupExitContent";

        /// <summary>
        /// 点击菜单换房菜单的弹窗提示内容
        /// </summary>
        public const string MenuPopupChangeContent = "MenuPopupChangeContent";

        /// <summary>
        /// 点击菜单换房菜单的弹窗取消按钮文字
        /// </summary>
        public const string MenuPopupCancel = "MenuPopupCancel";

        /// <summary>
        /// 点击菜单退出菜单的弹窗取确定按钮文字
        /// </summary>
        public const string MenuPopupExitOk = "MenuPopupExitOk";

        /// <summary>
        /// 点击菜单换房菜单的弹窗取确定按钮文字
        /// </summary>
        public const string MenuPopupChangeOk = "MenuPopupChangeOk";
        /// <summary>
        /// 对战托管开
        /// </summary>
        public const string TrusteeOn = "TrusteeOn";
        /// <summary>
        /// 等待自己行动
        /// </summary>
        public const string OnYourTurn = "OnYourTurn";
        /// <summary>
        /// 捡漏玩家进入游戏
        /// </summary>
        public const string AKJoinGame = "AKJoinGame";

        /// <summary>
        /// 三条
        /// </summary>
        public const string ThreeOfKind = "ThreeOfKind";

        /// <summary>
        /// 顺子
        /// </summary>
        public const string Straight = "Straight";

        /// <summary>
        /// 同花
        /// </summary>
        public const string Flush = "Flush";

        /// <summary>
        /// 葫芦
        /// </summary>
        public const string FullHouse = "FullHouse";

        /// <summary>
        /// 四条
        /// </summary>
        public const string FourOfKind = "FourOfKind";

        /// <summary>
        /// 同花顺
        /// </summary>
        public const string StraightFlush = "StraightFlush";

        /// <summary>
        /// 比牌胜利
        /// </summary>
        public const string CompareWin = "CompareWin";

        /// <summary>
        /// 跟到底胜利
        /// </summary>
        public const string FollowWin = "FollowWin";

        /// <summary>
        /// 敲牌致胜
        /// </summary>
        public const string KnockWin = "KnockWin";

        /// <summary>
        /// 结算页面，玩家牌型描述：比牌结输
        /// </summary>
        public const string Lose = "Lose";

        /// <summary>
        /// 结算页面，玩家牌型描述：比牌结算平局
        /// </summary>
        public const string Tied = "Tied";

        /// <summary>
        /// 技能描述，字符串
        /// </summary>
        public const string RoleSkill = "RoleSkill";

        /// <summary>
        /// 我牌跟大家
        /// </summary>
        public const string FollowCard = "FollowCard";

        /// <summary>
        /// 大家牌跟我
        /// </summary>
        public const string FollowedCard = "FollowedCard";

        /// <summary>
        /// 游戏名称
        /// </summary>
        public const string GameName = "GameName";

        /// <summary>
        /// 新手引导欢迎语
        /// </summary>
        public const string GuideWelcome = "GuideWelcome";

        /// <summary>
        /// 立即体验
        /// </summary>
        public const string GuidePlayNow = "GuidePlayNow";

        /// <summary>
        /// 激活TABle提示
        /// </summary>
        public const string GuideActive = "GuideActive";

        /// <summary>
        /// 摸牌提示
        /// </summary>
        public const string GuideDrawCard = "GuideDrawCard";

        /// <summary>
        /// 出牌提示
        /// </summary>
        public const string GuideOutCard = "GuideOutCard";

        /// <summary>
        /// 跟牌提示
        /// </summary>
        public const string GuideFollowCard = "GuideFollowCard";

        /// <summary>
        /// 任务书提示
        /// </summary>
        public const string GuideTaskBook = "GuideTaskBook";

        /// <summary>
        /// 背包提示
        /// </summary>
        public const string GuidePackSack = "GuidePackSack";

        /// <summary>
        /// 反馈提示
        /// </summary>
        public const string GuideFeedBack = "GuideFeedBack";

        /// <summary>
        /// 好友列表中的词
        /// </summary>
        public const string FriendOnLobby = "FriendOnLobby";
        /// <summary>
        /// These friend-list keys have no summary of their own; they extend the list started by
        /// FriendOnLobby, and each value equals its identifier, so a search for the value finds the
        /// declaration.
        /// </summary>
        public const string FriendOffLine = "FriendOffLine";
        public const string FriendLittle = "FriendLittle";
        public const string FriendBottom = "FriendBottom";
        /// <summary>
        /// FriendRecentDay and FriendRecentHour are separate keys for two time granularities;
        /// choosing between them is left to the caller, and nothing here compares a duration.
        /// </summary>
        public const string FriendRecentDay = "FriendRecentDay";
        public const string FriendRecentHour = "FriendRecentHour";
        public const string FriendRecall = "FriendRecall";
        /// <summary>
        /// 好友列表中的词——已邀请
        /// </summary>
        public const string FriendInvited = "FriendInvited";
        /// <summary>
        /// FriendGet and FriendGot differ only in tense and are distinct keys, as are FriendAdd and
        /// FriendRefuse; swapping the keys in a pair shows the text for the wrong state.
        /// </summary>
        public const string FriendGet = "FriendGet";
        public const string FriendGot = "FriendGot";
        public const string FriendAdd = "FriendAdd";
        public const string FriendRefuse = "FriendRefuse";

        /// <summary>
        /// “第0名不可领取”
        /// </summary>
        public const string RankZeroGet = "RankZeroGet";
        /// <summary>
        /// “排行榜已结束"
        /// </summary>
        public const string RankEndGet = "RankEndGet";
        /// <summary>
        /// “领取名次"
        /// </summary>
        public const string RankReward = "RankReward";

        /// <summary>
        /// 积分”
        /// </summary>
        public const string IntegralType1 = "IntegralType1";
        /// <summary>
        /// Continues the IntegralType series: five keys numbered 1 to 5 with the digit appended
        /// directly and no separator, which matters if a caller builds the key from a number.
        /// </summary>
        public const string IntegralType2 = "IntegralType2";
        public const string IntegralType3 = "IntegralType3";
        public const string IntegralType4 = "IntegralType4";
        public const string IntegralType5 = "IntegralType5";

        /// <summary>
        /// 赛季积分变为任务
        /// </summary>
        public const string TaskTitleDesc = "TaskTitleDesc";

        /// <summary>
        /// 类型
        /// </summary>
        public const string TaskType1 = "TaskType1";
        /// <summary>
        /// TaskType keys run 1 to 4 in the same digit-appended form as IntegralType, but the two
        /// series have different lengths, so one index cannot address both past 4.
        /// </summary>
        public const string TaskType2 = "TaskType2";
        public const string TaskType3 = "TaskType3";
        public const string TaskType4 = "TaskType4";

        /// <summary>
        /// 一键领取
        /// </summary>
        public const string GetAllReward = "GetAllReward";

        /// <summary>
        /// 前往
        /// </summary>
        public const string PlayBtn = "PlayBtn";

        /// <summary>
        /// 任务名称
        /// </summary>
        public const string TaskName = "TaskName";

        /// <summary>
        /// 积分总和
        /// </summary>
        public const string Total = "Total";

        /// <summary>
        /// 排名区间
        /// </summary>
        public const string RankZone = "RankZone";

        /// <summary>
        /// 名次奖励可领取
        /// </summary>
        public const string RankCanReward = "RankCanReward";

        /// <summary>
        /// 弹窗：破产按钮文字显示，构建富文本
        /// </summary>
        public const string BankruptcyTitle = "BankruptcyTitle";

        /// <summary>
        /// 弹窗：破产按钮文字显示，构建富文本
        /// </summary>
        public const string BankruptcyContent = "BankruptcyContent";

        /// <summary>
        /// 礼包页面：破产弹窗破产按钮文字提示
        /// </summary>
        public const string BankruptcyPayTitle = "BankruptcyPayTitle";

        /// <summary>
        /// 礼包页面：破产弹窗破产按钮文字提示
        /// </summary>
        public const string BankruptcyPayContent = "BankruptcyPayContent";

        /// <summary>
        /// 破产弹窗右上角破产按钮文字
        /// </summary>
        public const string BankruptIconText = "BankruptIconText";
        /// <summary>
        /// TIPS：当前为原价,0获取5000金币。单位框没有元字
        /// </summary>
        public const string ShopMoneyCell = "ShopMoneyCell";
        /// <summary>
        /// 筹码不足提示字典
        /// </summary>
        public const string InsufficientTitle = "InsufficientTitle";
        /// <summary>
        /// 筹码不足提示字典
        /// </summary>
        public const string InsufficientContent = "InsufficientContent";
        /// <summary>
        /// SngGameFirstFree starts a block of keys with no summaries, covering login failures and
        /// suggestions and the wording for friend login and invitation.
        /// </summary>
        public const string SngGameFirstFree = "SngGameFirstFree";
        public const string LoginFailedAndTryAgain = "LoginFailedAndTryAgain";
        /// <summary>
        /// The three FBLoginFailedSuggest keys share one stem and end in Title, in nothing, and in
        /// Btn, matching a dialog's title, body and button; each one is looked up on its own.
        /// </summary>
        public const string FBLoginFailedSuggestTitle = "FBLoginFailedSuggestTitle";
        public const string FBLoginFailedSuggest = "FBLoginFailedSuggest";
        public const string FBLoginFailedSuggestBtn = "FBLoginFailedSuggestBtn";
        public const string SuggestChooseFBLogin = "SuggestChooseFBLogin";
        public const string InviteFBSuccessTip = "InviteFBSuccessTip";
        public const string FriendLoginWord = "FriendLoginWord";
        public const string FriendInviteWord = "FriendInviteWord";

        /// <summary>
        /// Time and count units come in singular and plural pairs such as Day and Days; both are
        /// plain keys, so the choice by quantity has to be made by the code that formats the
        /// number.
        /// </summary>
        public const string Day = "Day";
        public const string Days = "Days";
        public const string Hour = "Hour";
        public const string Hours = "Hours";
        public const string Minute = "Minute";
        public const string Minutes = "Minutes";
        public const string Second = "Second";
        public const string Seconds = "Seconds";
        public const string Ago = "Ago";
        public const string Number = "Number";
        public const string Sheet = "Sheet";
        public const string Box = "Box";
        public const string Use = "Use";
        public const string UseDays = "UseDays";
        public const string HadUsed = "HadUsed";
        public const string Permanent = "Permanent";
        /// <summary>
        /// NoNormalProp and NoUpgradeProp each have a matching Tip key on the following line, so
        /// each prop kind gets a short label and a longer tip as separate entries.
        /// </summary>
        public const string NoNormalProp = "NoNormalProp";
        public const string NoNormalPropTip = "NoNormalPropTip";
        public const string NoUpgradeProp = "NoUpgradeProp";
        public const string NoUpgradePropTip = "NoUpgradePropTip";
        /// <summary>
        /// This key has the same text, GetAward, as AKActivityEvent.AK_BtnGetAward, but that one is
        /// a button identifier in another class; equal values do not tie a text key to a button
        /// key.
        /// </summary>
        public const string GetAward = "GetAward";
        public const string ChipSymbol = "ChipSymbol";
        public const string CountDownTip = "CountDownTip";
        public const string Ready = "Ready";
        public const string LoginReward = "LoginReward";
        public const string TipCoinReward = "TipCoinReward";
        public const string NoReceviceContent = "NoReceviceContent";
        /// <summary>
        /// Less_Chip and More_Chip each pair with a _Tip key on the lines after them, keeping the
        /// underscore style of this group rather than the joined-word style used elsewhere.
        /// </summary>
        public const string Less_Chip = "Less_Chip";
        public const string More_Chip = "More_Chip";
        public const string Less_Chip_Tip = "Less_Chip_Tip";
        public const string More_Chip_Tip = "More_Chip_Tip";
        public const string Play_Card = "Play_Card";
        public const string Win_Card = "Win_Card";
        public const string First_Win = "First_Win";
        public const string First_Special = "First_Special";
        /// <summary>
        /// Match_Room_Failed is distinct from MatchRoomSuccessTip in the chest region, which uses a
        /// different naming style; the two are not a generated success and failure pair.
        /// </summary>
        public const string Match_Room_Failed = "Match_Room_Failed";
        /// <summary>
        /// Fluent, Crowding and Fiery are three separate keys with no order encoded in their text;
        /// any ranking among them comes from wherever they are chosen.
        /// </summary>
        public const string Fluent = "Fluent";
        public const string Crowding = "Crowding";
        public const string Fiery = "Fiery";
        #region 对应Excel表： 文本描述.xlsx
        /// <summary>
        /// Keys in this region carry prefixes such as CDKey_, Setting_, Feedback_ and Shop_ that
        /// name their screen, while generic ones like InputNull and InputError carry none.
        /// </summary>
        public const string CDKey_ExchangeTimesNotEnough = "CDKey_ExchangeTimesNotEnough";
        public const string InputNull = "InputNull";
        public const string InputError = "InputError";
        public const string CDKey_AlreadyExchanged = "CDKey_AlreadyExchanged";

        public const string Setting_VersionIsNewest = "Setting_VersionIsNewest";


        /// <summary>
        /// The identifier ends in ByQuick, but the value is Feedback_WaitReply without that suffix,
        /// while the ByManual key on the next line keeps its suffix in the value; code refers to
        /// the identifier, and only the value reaches the text lookup.
        /// </summary>
        public const string Feedback_WaitReplyByQuick = "Feedback_WaitReply";
        public const string Feedback_WaitReplyByManual = "Feedback_WaitReplyByManual";

        public const string Shop_Experience_time = "Shop_Experience_time";

        /// <summary>
        /// Already_Owned and PayCardCode_Is_Null put underscores between their words, unlike the
        /// joined-word keys around them; the exact text of each value is the key.
        /// </summary>
        public const string Already_Owned = "Already_Owned";
        public const string PayCardCode_Is_Null = "PayCardCode_Is_Null";

        //新的商店文本key
        public const string BuyCardSuccessTip = "BuyCardSuccessTip";
        /// <summary>
        /// This key belongs with BuyCardSuccessTip under the new shop keys; the shortfall when
        /// buying a role has its own key, separate from the general chips and diamonds shortfall
        /// keys later in the class.
        /// </summary>
        public const string NotEnoughMoneyToBuyRole = "NotEnoughMoneyToBuyRole";

        /// <summary>
        /// 确认充值内容
        /// </summary>
        public const string ComfirmPayContext = "ComfirmPayContext";
        /// <summary>
        /// 确认充值标题
        /// </summary>
        public const string ComfirmPayTitle = "ComfirmPayTitle";
        /// <summary>
        /// 购买成功
        /// </summary>
        public const string PaySuccessTip = "PaySuccessTip";

        /// <summary>
        /// 搜索Google商品中
        /// </summary>
        public const string SearchingGoods = "Searching_Goods";
        /// <summary>
        /// 未搜索到Google商品
        /// </summary>
        public const string NoGoods = "No_Goods";

        //Crashcard
        public const string CrashcardIDError = "CrashcardIDError";
        /// <summary>
        /// The Crashcard group mixes error tips, labels for coins and cash cards, and purchase
        /// outcomes; none of these keys carries a prefix, so they are grouped only by position.
        /// </summary>
        public const string CrashcardAlreadyUsed = "CrashcardAlreadyUsed";
        public const string CoinsText = "CoinsText";
        public const string CashcardText = "CashcardText";
        public const string BuyCoinsFailed = "BuyCoinsFailed";
        public const string BuySuccessTips = "BuySuccessTips";
        public const string GooglePayBuyFailedReason = "GooglePayBuyFailedReason";
        /// <summary>
        /// Despite the word Proportion, this key and the two similar ones below are only text keys;
        /// no rate or number is stored in this class.
        /// </summary>
        public const string MoneyToConisProportion = "MoneyToConisProportion";
        public const string Money_Cell = "Money_Cell";

        //交易备注
        public const string DiamondsIsNotEnoughTip = "DiamondsIsNotEnoughTip";
        /// <summary>
        /// Money to diamonds and diamond to coins are two separate keys, one per exchange step,
        /// rather than one key with a parameter.
        /// </summary>
        public const string ExchangeConisFailedTip = "ExchangeConisFailedTip";
        public const string MoneyToDiamondsProportion = "MoneyToDiamondsProportion";
        public const string DiamondToCoinssProportion = "DiamondToCoinssProportion";

        public const string StoreExchangeTabText = "StoreExchangeTabText";
        //Bluepay
        public const string RechargeCard = "RechargeCard";
        /// <summary>
        /// The value ends in an underscore and differs from the identifier, unlike
        /// BluepayCode_Tips_other on the next line, whose value matches its name; the text looked
        /// up is exactly BluepayCode_Tips_ unless a caller appends to it.
        /// </summary>
        public const string BluepayCode_Tips = "BluepayCode_Tips_";
        public const string BluepayCode_Tips_other = "BluepayCode_Tips_other";

        /// <summary>
        /// JumpToFeedbackText and JumpToSettingText are a pair of keys for two jump destinations,
        /// and each one resolves on its own.
        /// </summary>
        public const string JumpToFeedbackText = "JumpToFeedbackText";
        public const string JumpToSettingText = "JumpToSettingText";
        #endregion
        /// <summary>
        /// SignInRewardRecord sits outside any region; regions only fold code in the editor and
        /// have no effect on the constant.
        /// </summary>
        public const string SignInRewardRecord = "SignInRewardRecord";

        #region 签到抽奖文本
        /// <summary>
        /// The two coin-shortfall keys differ in the case of Worth as well as in their last word,
        /// so neither value can be derived from the other.
        /// </summary>
        public const string CoinsNotworthNotLottery = "CoinsNotworthNotLottery";
        public const string CoinsNotWorthNotExchange = "CoinsNotWorthNotExchange";
        /// <summary>
        /// SingleLottery and FiveLottery name a single draw and a five-draw batch as separate keys;
        /// no count is encoded as a number.
        /// </summary>
        public const string SingleLottery = "SingleLottery";
        public const string FiveLottery = "FiveLottery";
        public const string ExchangeDefine = "ExchangeDefine";
        public const string ExchangeSureTitle = "ExchangeSureTitle";
        public const string BeanUnit = "BeanUnit";
        #endregion

        #region 头像点击快捷聊天
        /// <summary>
        /// Eleven quick-chat keys numbered 1 to 11, with an underscore before the digit; a caller
        /// that builds the key from an index must use this exact form and stay within 1 to 11.
        /// </summary>
        public const string QuickChat_Quotation_1 = "QuickChat_Quotation_1";
        public const string QuickChat_Quotation_2 = "QuickChat_Quotation_2";
        public const string QuickChat_Quotation_3 = "QuickChat_Quotation_3";
        public const string QuickChat_Quotation_4 = "QuickChat_Quotation_4";
        public const string QuickChat_Quotation_5 = "QuickChat_Quotation_5";
        public const string QuickChat_Quotation_6 = "QuickChat_Quotation_6";
        public const string QuickChat_Quotation_7 = "QuickChat_Quotation_7";
        public const string QuickChat_Quotation_8 = "QuickChat_Quotation_8";
        public const string QuickChat_Quotation_9 = "QuickChat_Quotation_9";
        public const string QuickChat_Quotation_10 = "QuickChat_Quotation_10";
        public const string QuickChat_Quotation_11 = "QuickChat_Quotation_11";


        /// <summary>
        /// 快捷聊天过于频繁
        /// </summary>
        public const string FrequentChatTip = "FrequentChatTip";
        #endregion
        #region 聊天
        /// <summary>
        /// ChatContentNull has a region to itself and is the only key in it.
        /// </summary>
        public const string ChatContentNull = "ChatContentNull";
        #endregion

        #region 重连系统相关文本
        /// <summary>
        /// The reconnect keys include the generic Setting and Retry, whose plain names are not tied
        /// to reconnection and give the same text wherever they are used.
        /// </summary>
        public const string Auto_Reconnect_Tip = "Auto_Reconnect_Tip";
        public const string Reconnect_Success = "Reconnect_Success";
        public const string Reconnect_Tip_Title = "Reconnect_Tip_Title";
        public const string Auto_Reconnect_Failed = "Auto_Reconnect_Failed";
        public const string Setting = "Setting";
        public const string Retry = "Retry";
        public const string Reconnecting = "Reconnecting";
        public const string Reconnect_Failed_Back_Login = "Reconnect_Failed_Back_Login";
        #endregion

        #region 签到活动相关文本
        /// <summary>
        /// Own_Role and Own_Skin are the only two keys in the sign-in activity region.
        /// </summary>
        public const string Own_Role = "Own_Role";
        public const string Own_Skin = "Own_Skin";
        #endregion

        /// <summary>
        /// From NotInGame onward come keys that belong to no region: failures when using props,
        /// keys for each new-user day, and prop cost texts.
        /// </summary>
        public const string NotInGame = "NotInGame";
        public const string NoEnoughMoneyUseProp = "NoEnoughMoneyUseProp";
        public const string UsePropFailedByBadNet = "UsePropFailedByBadNet";
        /// <summary>
        /// The five new-user keys name their day in words, First through Fiveh, rather than by
        /// number, so mapping a day count of 1 to 5 onto them takes an explicit table or switch,
        /// not string concatenation.
        /// </summary>
        public const string NewUserRegisteredFirstDay = "NewUserRegisteredFirstDay";
        public const string NewUserRegisteredSecondDay = "NewUserRegisteredSecondDay";
        public const string NewUserRegisteredThirdDay = "NewUserRegisteredThirdDay";
        public const string NewUserRegisteredFourthDay = "NewUserRegisteredFourthDay";
        public const string NewUserRegisteredFivehDay = "NewUserRegisteredFivehDay";
        /// <summary>
        /// PropFreeCountText and PropCostChipsText are two keys, one for free uses and one for a
        /// chips cost; which one applies is decided outside this class.
        /// </summary>
        public const string PropFreeCountText = "PropFreeCountText";
        public const string PropCostChipsText = "PropCostChipsText";
        /// <summary>
        /// 召回活动
        /// </summary>
        public const string RecallAwardContent = "RecallAwardContent";
        /// <summary>
        /// 登陆错误码对应文本
        /// </summary>
        public const string LoginServerMaitain = "LoginServerMaitain";
        /// <summary>
        /// The login error texts follow LoginServerMaitain; LoginParameterError and LoginParamError
        /// are two different keys, so one cannot stand in for the other.
        /// </summary>
        public const string LoginUserAccountForbid = "LoginUserAccountForbid";
        public const string LoginParameterError = "LoginParameterError";
        public const string LoginUpdateNewVersion = "LoginUpdateNewVersion";
        public const string LoginTimeOut = "LoginTimeOut";
        public const string LoginParamError = "LoginParamError";
        public const string LoginFailed = "LoginFailed";

        /// <summary>
        /// FbLoginFailed through CanNotGetFbInfo give each failure step of the FB sign-in its own
        /// key; CheckNetwordBad follows as a general network tip.
        /// </summary>
        public const string FbLoginFailed = "FbLoginFailed";
        public const string CancelFbLogin = "CancelFbLogin";
        public const string CanNotGetFbPessmison = "CanNotGetFbPessmison";
        public const string CanNotGetFbInfo = "CanNotGetFbInfo";
        public const string CheckNetwordBad = "CheckNetwordBad";
        public const string PleaseSelectCard = "PleaseSelectCard";
        /// <summary>
        /// AlreadySendAddFriendRequest and AddFriendFailedTip are separate keys, one for a request
        /// already sent and one for a request that failed.
        /// </summary>
        public const string AlreadySendAddFriendRequest = "AlreadySendAddFriendRequest";
        public const string AddFriendFailedTip = "AddFriendFailedTip";

        /// <summary>
        /// These profile keys cover a default signature text, a signature-length tip, a name-length
        /// tip and an empty-name tip.
        /// </summary>
        public const string DefaultUserSign = "DefaultUserSign";
        public const string UserSignBeyondLenghtTip = "UserSignBeyondLenghtTip";
        public const string UserNameMaxCharsTips = "UserNameMaxCharsTips";
        public const string UserNameIsNotEmpty = "UserNameIsNotEmpty";
        /// <summary>
        /// RewardProperty_Day and RewardProperty_Forever resemble the Day and Permanent keys above
        /// but are separate entries, so changing one does not change the other.
        /// </summary>
        public const string RewardProperty_Day = "RewardProperty_Day";
        public const string RewardProperty_Forever = "RewardProperty_Forever";

        /// <summary>
        /// NetworkInvalid, NetworkError and NetworkTimeout are three distinct keys for three
        /// network outcomes; Chip and Diamonds after them are currency labels unrelated to the
        /// network.
        /// </summary>
        public const string NetworkInvalid = "NetworkInvalid";
        public const string NetworkError = "NetworkError";
        public const string NetworkTimeout = "NetworkTimeout";
        public const string Chip = "Chip";
        public const string Diamonds = "Diamonds";
        public const string ClickUpCardTip = "ClickUpCardTip";

        /// <summary>
        /// Coming soon 尽请期待；以敬请期
        /// </summary>
        public const string ComingSoon = "ComingSoon";

        /// <summary>
        /// 房间名：盲注：
        /// </summary>
        public const string RoomIdPrefix = "RoomIdPrefix";

        /// <summary>
        /// 房间名：盲注：
        /// </summary>
        public const string SmallBlindPrefix = "SmallBlindPrefix";
        /// <summary>
        /// 当网络不佳，切换为低分辨率画质
        /// </summary>
        public const string SwitchLowQualityTip = "SwitchLowQualityTip";

        /// <summary>
        /// 当网络不佳，切换画质过于频繁
        /// </summary>
        public const string SwitchQualityFrequently = "SwitchQualityFrequently";

        /// <summary>
        /// 当筹码不足最小惊喜限制
        /// </summary>
        public const string LevelRoom_ChipnNotEnough = "LevelRoom_ChipnNotEnough";
        /// <summary>
        /// 当操作超时离开游戏
        /// </summary>
        public const string LevelRoom_OperateTimeOut = "LevelRoom_OperateTimeOut";

        /// <summary>
        /// This is the third of the LevelRoom_ keys, after chip shortage and operation timeout, and
        /// it has no summary of its own.
        /// </summary>
        public const string LevelRoom_DroppedTooLong = "LevelRoom_DroppedTooLong";

        //返回大厅自定义文本
        public const string BackToHall = "BackToHall";
        /// <summary>
        /// These keys have no summaries and cover buying chips, chat and head-image bans, a forced
        /// logout notice and the fans page text.
        /// </summary>
        public const string BuyChips = "BuyChips";
        public const string ChatForbidden = "ChatForbidden";
        /// <summary>
        /// FBKickOutEventTitle and FBKickOutEventContent split one notice into a title key and a
        /// body key, as the Bankruptcy and Insufficient pairs above do.
        /// </summary>
        public const string FBKickOutEventTitle = "FBKickOutEventTitle";
        public const string FBKickOutEventContent = "FBKickOutEventContent";
        public const string UserHeadForbiddenTips = "UserHeadForbiddenTips";
        public const string UserForbiddenForever = "UserForbiddenForever";
        public const string FansPage = "FansPage";

        // 各种询问弹框直文本
        public const string UpdateAccounceTitle = "UpdateAccounceTitle";
        /// <summary>
        /// GoogleUpdatePrompt and ForcedUpdatePrompt are separate keys for two different update
        /// prompts.
        /// </summary>
        public const string GoogleUpdatePrompt = "GoogleUpdatePrompt";
        public const string ForcedUpdatePrompt = "ForcedUpdatePrompt";
        public const string StopServerAccounceTitle = "StopServerAccounceTitle";

        /// <summary>
        /// The permission keys are two for the window shown when permission is lost at login, two
        /// for a later loss notice, and two naming the storage and phone-status permissions.
        /// </summary>
        public const string LoginPermissionsLoseWindowsContent = "LoginPermissionsLoseWindowsContent";
        public const string LoginPermissionsLoseWindowBtnText = "LoginPermissionsLoseWindowBtnText";
        public const string LosePermissionsWindowsContent = "LosePermissionsWindowsContent";
        public const string LosePermissionTipsContent = "LosePermissionTipsContent";
        public const string StoragePermissionText = "StoragePermissionText";
        public const string PhoneStatusPermissionText = "PhoneStatusPermissionText";

        /// <summary>
        /// 游戏中，因为网络差热键连接的提示
        /// </summary>
        public const string RoomNetWeak = "RoomNetWeak";

        /// <summary>
        /// 游戏中，因为筹码不足热键连接的提示
        /// </summary>
        public const string RoomChipsNotEnoughTips = "RoomChipsNotEnoughTips";

        #region LoadingUI上显示的提示文本
        /// <summary>
        /// Eight loading-tip keys numbered 1 to 8, with the digit appended directly; a caller that
        /// picks one by index must stay within that range.
        /// </summary>
        public const string LoadingTips1 = "LoadingTips1";
        public const string LoadingTips2 = "LoadingTips2";
        public const string LoadingTips3 = "LoadingTips3";
        public const string LoadingTips4 = "LoadingTips4";
        public const string LoadingTips5 = "LoadingTips5";
        public const string LoadingTips6 = "LoadingTips6";
        public const string LoadingTips7 = "LoadingTips7";
        public const string LoadingTips8 = "LoadingTips8";
        #endregion

        #region 角色详情界面文本key
        /// <summary>
        /// 当前解锁文本
        /// </summary>
        public const string Skill_AfterUnlock = "Skill_AfterUnlock";

        /// <summary>
        /// 当前效果文本
        /// </summary>
        public const string Skill_Current = "Skill_Current";

        /// <summary>
        /// 下1级效果文本
        /// </summary>
        public const string Skill_NextLevel = "Skill_NextLevel";

        /// <summary>
        /// 下1星效果文本
        /// </summary>
        public const string Skill_NextStar = "Skill_NextStar";

        /// <summary>
        /// 已满级
        /// </summary>
        public const string Skill_MaxLevel = "Skill_MaxLevel";

        /// <summary>
        /// 点击添加材料
        /// </summary>
        public const string ClickAddMat = "ClickAddMat";

        /// <summary>
        /// 当前没有材料
        /// </summary>
        public const string NoMat = "NoMat";

        /// <summary>
        /// 当前拥有量
        /// </summary>
        public const string CurOwnNum = "CurOwnNum";

        /// <summary>
        /// 已添加
        /// </summary>
        public const string AlreadAdd = "AlreadAdd";

        /// <summary>
        /// 还需
        /// </summary>
        public const string NeedNum = "NeedNum";

        /// <summary>
        /// 经验
        /// </summary>
        public const string Exp = "Exp";

        /// <summary>
        /// 已选择
        /// </summary>
        public const string AlreadySelect = "AlreadySelect";

        /// <summary>
        /// 最多增加XX级
        /// </summary>
        public const string CanAddNumLevel = "CanAddNumLevel";

        /// <summary>
        /// 最多增加XXXXX经验
        /// </summary>
        public const string CanAddExpNum = "CanAddExpNum";

        /// <summary>
        /// 添加材料提示底栏文本
        /// </summary>
        public const string AddMatTips = "AddMatTips";

        /// <summary>
        /// 已达到当前星级经验上限提示
        /// </summary>
        public const string ReachMaxExpTips = "ReachMaxExpTips";

        /// <summary>
        /// 升星时候还未选择任何材料，点击确认时进行的提示
        /// </summary>
        public const string NotEnoughAddStarMat = "NotEnoughAddStarMat";

        /// <summary>
        /// 请升级角色的提示
        /// </summary>
        public const string PleaseAddMatTip = "PleaseAddMatTip";

        /// <summary>
        /// 筹码商店解锁不够筹码
        /// </summary>
        public const string NotEnoughChipsToShopBuy = "NotEnoughChipsToUnlock";

        /// <summary>
        /// 钻石商店解锁不够钻石
        /// </summary>
        public const string NotEnoughDiamondsToShopBuy = "NotEnoughDiamondsToUnlock";

        /// <summary>
        /// 指定的人物现在购买
        /// </summary>
        public const string GotoRightNow = "GotoRightNow";
        #endregion

        #region 角色系统界面相关文本
        /// <summary>
        /// This region holds success tips for raising level, raising star, switching role or skin,
        /// unlocking and switching skill, each as a separate key.
        /// </summary>
        public const string UpgradeLevelSuccessTip = "UpgradeLevelSuccessTip";

        public const string UpgradeStarSuccessTip = "UpgradeStarSuccessTip";

        public const string SwitchRoleOrSkinSuccessTip = "SwitchRoleOrSkinSuccessTip";

        public const string UnlockSuccessTip = "UnlockSuccessTip";

        /// <summary>
        /// NoEnoughMatTip is a different key from NoMat in the region above; both concern materials
        /// but resolve to separate entries.
        /// </summary>
        public const string NoEnoughMatTip = "NoEnoughMatTip";

        public const string SwitchSkillSuccessTip = "SwitchSkillSuccessTip";
        /// <summary>
        /// AlreadyReachMaxExpTip resembles ReachMaxExpTips above but is a distinct key, with
        /// Already at the front and no final s.
        /// </summary>
        public const string AlreadyReachMaxExpTip = "AlreadyReachMaxExpTip";
        public const string PleaseUnlockRoleTip = "PleaseUnlockRoleTip";

        //当前在房间中，还不能使用筹码
        public const string AtRoomCanNotUseChip = "AtRoomCanNotUseChip";

        //当前版本过低
        public const string PleaseUpgradeVersion = "PleaseUpgradeVersion";


        /// <summary>
        /// The Role_ keys label the unlock, add-level, add-star and max-level actions and are
        /// separate from the RoleSys_ keys below and the Skill_ keys above.
        /// </summary>
        public const string Role_Unlock = "Role_Unlock";
        public const string Role_AddLevel = "Role_AddLevel";
        public const string Role_AddStar = "Role_AddStar";
        public const string Role_MaxLevel = "Role_MaxLevel";


        /// <summary>
        /// The RoleSys_ block gives each key's meaning in a trailing comment; where that comment
        /// shows a {0} placeholder, the text needs a format argument when it is used.
        /// </summary>
        public const string RoleSys_Unlock = "RoleSys_Unlock"; //"解锁"
        public const string RoleSys_Experience = "RoleSys_Experience"; // 体验
        public const string RoleSys_In_Experience = "RoleSys_In_Experience";// 体验中
        public const string RoleSys_LeftTime = "RoleSys_LeftTime"; //   "剩余时间：{0}"
        public const string RoleSys_LeftDay = "RoleSys_LeftDay";// "剩余{0}天"
        public const string RoleSys_LeftRound = "RoleSys_LeftRound";// 体验余额
        /// <summary>
        /// The value is RoleStarExpDesc, without the Sys_ of the identifier, so searching the text
        /// for RoleSys_StarExpDesc will not find the key that is actually looked up.
        /// </summary>
        public const string RoleSys_StarExpDesc = "RoleStarExpDesc";
        public const string RoleSys_UpStarCanSeeDesc = "RoleSys_UpStarCanSeeDesc"; //{0}星可见
        public const string RoleSys_AlreadyMaxLvlDesc = "RoleSys_AlreadyMaxLvlDesc";//{0}星即将到来敬请期待
        #endregion

        #region 宝箱界面相关文本

        /// <summary>
        /// The chest keys begin with a prompt to go play, a surprise chest label and a generic GoTo
        /// caption.
        /// </summary>
        public const string GoPlayWinChest = "GoPlayWinChest";

        public const string SurpriseChest = "SurpriseChest";

        public const string GoTo = "GoTo";

        /// <summary>
        /// Eight chest tip keys numbered 1 to 8, with the digit appended without a separator, in
        /// the same form as LoadingTips.
        /// </summary>
        public const string ChestTip1 = "ChestTip1";
        public const string ChestTip2 = "ChestTip2";
        public const string ChestTip3 = "ChestTip3";
        public const string ChestTip4 = "ChestTip4";
        public const string ChestTip5 = "ChestTip5";
        public const string ChestTip6 = "ChestTip6";
        public const string ChestTip7 = "ChestTip7";
        public const string ChestTip8 = "ChestTip8";

        public const string Count = "Count";

        /// <summary>
        /// FirstEnterGuideTipNoChest and FirstEnterGuideTipHaveChest are two variants of the
        /// first-entry guide tip, one for having no chest and one for having one.
        /// </summary>
        public const string FirstEnterGuideTipNoChest = "FirstEnterGuideTipNoChest";

        public const string FirstEnterGuideTipHaveChest = "FirstEnterGuideTipHaveChest";
        public const string GetNewChestTip = "GetNewChestTip";


        /// <summary>
        /// The experience-card keys cover little time left, few uses left and expiry; the
        /// thresholds themselves are not stored here, only the text keys.
        /// </summary>
        public const string ExperienceCardTimeLessThanThreeMins = "ExperienceCardTimeLessThanThreeMins";
        public const string ExperienceCardTimerLessThanOneTimer = "ExperienceCardTimerLessThanOneTimer";
        public const string ExperienceCardIsOverTips = "ExperienceCardIsOverTips";
        public const string CostChipBankruptcyTip = "CostChipBankruptcyTip";
        /// <summary>
        /// Round and Times are generic count words placed in the chest region, and ImageSaveLocal
        /// and MatchRoomSuccessTip after them are unrelated to chests.
        /// </summary>
        public const string Round = "Round";
        public const string Times = "Times";
        public const string ImageSaveLocal = "ImageSaveLocal";
        public const string MatchRoomSuccessTip = "MatchRoomSuccessTip";
        #endregion

        #region 角色系统界面相关文本
        /// <summary>
        /// This region repeats the title of the role-system region above; duplicate region titles
        /// are allowed and have no effect on the constants.
        /// </summary>
        public const string PersonalRoleItemUsingCount = "PersonalRoleItemUsingCount";
        public const string DeleteAllMessage = "DeleteAllMessage";

        public const string ActivityRewardGot = "ActivityRewardGot";

        public const string PersonalRankRecordListTips = "PersonalRankRecordListTips";

        /// <summary>
        /// ExperienceRoleCannotGrowUp, RoleIsExperienceText and RoleIsUsingText are separate keys:
        /// one for a trial role that cannot grow, and labels for a trial role and a role in use.
        /// </summary>
        public const string ExperienceRoleCannotGrowUp = "ExperienceRoleCannotGrowUp";

        public const string RoleIsExperienceText = "RoleIsExperienceText";

        public const string RoleIsUsingText = "RoleIsUsingText";
        #endregion

        #region 道具界面相关文本
        /// <summary>
        /// These two prop-screen keys are a tip about props remaining and a tip for a prop whose
        /// cost is too high; no limit is defined here.
        /// </summary>
        public const string LeftPropsShowTip = "LeftPropsShowTip";
        public const string PropCostTooMuchMoneyTip = "PropCostTooMuchMoneyTip";

        #endregion

        #region 场景界面
        /// <summary>
        /// SceneForever and SceneLeftTime give a permanent and a timed duration label for scenes,
        /// parallel to Permanent and RoleSys_LeftTime elsewhere but as separate keys.
        /// </summary>
        public const string SceneForever = "SceneForever";
        public const string SceneLeftTime = "SceneLeftTime";

        public const string PropSceneUnlockDescText = "PropSceneUnlockDescText";

        /// <summary>
        /// EggRewardDesc sits in the scene region beside the unlock and use success tips; its
        /// placement in the region does not affect the key.
        /// </summary>
        public const string EggRewardDesc = "EggRewardDesc";

        public const string UnlockSceneSuccessTip = "UnlockSceneSuccessTip";

        public const string UseSceneSuccessTip = "UseSceneSuccessTip";

        #endregion

    }
}
