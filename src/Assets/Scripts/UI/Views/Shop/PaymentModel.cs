/*
 * Caches payment channels, chip and diamond goods per channel name, and diamond exchange goods in
 * one shared instance. The instance is created with the class, and the getter rebuilds it if it is
 * ever null.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 支付渠道与商品的缓存单例
    public class PaymentModel
    {
        private static PaymentModel _instance = new PaymentModel();
        public static PaymentModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PaymentModel();
                }
                return _instance;
            }
        }

        public List<Channel> _channelList = new List<Channel>();

        public ChannelsWithBarType _channelsWithBarType = new ChannelsWithBarType();

        // 渠道名 -> 筹码商品
        public Dictionary<string, List<Goods>> _channelChipListDic = new Dictionary<string, List<Goods>>();

        // 渠道名 -> 钻石商品
        public Dictionary<string, List<Goods>> _channelDiamondListDic = new Dictionary<string, List<Goods>>();

        // 钻石兑换筹码商品
        public List<DiamondsExchangeGoods> _exchangeList = new List<DiamondsExchangeGoods>();

        // 登出时清空
        public void ClearData()
        {
            _channelList.Clear();
            // The lists and dictionaries are cleared in place, but this object is replaced, so
            // code holding the old ChannelsWithBarType still sees its old data.
            _channelsWithBarType = new ChannelsWithBarType();
            _channelChipListDic.Clear();
            _channelDiamondListDic.Clear();
            _exchangeList.Clear();
        }
    }
}
