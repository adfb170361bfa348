// The game server stand-in: the shop's APIs (pay channels, coin and diamond goods, diamonds->coins exchange, bankruptcy offer)
// and the billing service's orders, which stay unpaid until the provider's notice (stands in for the goods and payment servers).
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeShopDiamondsShort = "911";  // use_diamonds_buy_chips: too few diamonds (as open_box; the shop shows "ExchangeConisFailedTip")
        public const string CodeNotBankrupt = "811";        // get_bankrupt_info_new: no offer, the player's coins are not below the line
        public const string CodeOrderDone = "1502";         // pay_notify: the order is paid already; a repeated notice delivers nothing

        private void RegisterShop()
        {
            // goods.direct / goods
            _handlers["channel_list"] = ChannelList;
            _handlers["coins_list"] = CoinsList;
            _handlers["diamonds_list"] = DiamondsList;
            _handlers["diamonds_exchange_list"] = DiamondsExchangeList;
            // user.direct / baseinfo
            _handlers["use_diamonds_buy_chips"] = UseDiamondsBuyChips;
            // freecoins.direct / freecoins
            _handlers["get_bankrupt_info_new"] = GetBankruptInfoNew;
            // pay.direct / payment: orders for the SMS pay SDKs; nothing is paid here
            _handlers["coda_sms_pay"] = CodaSmsPay;
            _handlers["mimopay_sms"] = MimopaySms;
            // the payment provider's notice that an order is paid (the provider calls it, never the game)
            _handlers["pay_notify"] = PayNotify;
            _noToken.Add("pay_notify");
        }

        // channel_list -> ChannelsWithBarType {a [BarTypeChannels {a left bar type, b [Channel {a payment type, b business, n name}]}], b last pay channel}
        private void ChannelList(ApiCall call)
        {
            JArray bars = new JArray();
            foreach (JToken channel in _world["goods"]["channels"])
            {
                JObject bar = null;
                foreach (JObject b in bars)
                {
                    if ((string)b["a"] == (string)channel["bar"])
                    {
                        bar = b;
                    }
                }
                if (bar == null)
                {
                    bar = new JObject { ["a"] = (string)channel["bar"], ["b"] = new JArray() };
                    bars.Add(bar);
                }
                ((JArray)bar["b"]).Add(ShopChannel(channel));
            }
            call.Reply = new JObject { ["a"] = bars, ["b"] = (string)call.User["lastPayChannel"] ?? "" };
        }

        // coins_list: p {n channel} -> GoodsListResponseParameter [Goods {i id, p price, b coins, c coins before the discount, d discount percent, m image id, t tag, e, f}]
        private void CoinsList(ApiCall call)
        {
            GoodsList(call, "coins", "coins", "rawCoins");
        }

        // diamonds_list: p {n channel} -> [Goods], b and c counting diamonds
        private void DiamondsList(ApiCall call)
        {
            GoodsList(call, "diamonds", "diamonds", "rawDiamonds");
        }

        private void GoodsList(ApiCall call, string section, string count, string rawCount)
        {
            if (FindShopChannel(call.Param("n")) == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JArray list = new JArray();
            foreach (JToken goods in _world["goods"][section])
            {
                list.Add(new JObject
                {
                    ["i"] = (string)goods["id"],
                    ["p"] = (string)goods["price"],
                    ["b"] = goods[count].ToString(),
                    ["c"] = goods[rawCount].ToString(),
                    ["d"] = goods["discount"].ToString(),
                    ["m"] = (string)goods["img"],
                    ["t"] = goods["tag"].ToString(),
                    ["e"] = "0",
                    ["f"] = "0",
                });
            }
            call.Reply = list;
        }

        // diamonds_exchange_list -> DiamondExchangeListResponse [DiamondsExchangeGoods {i id, a diamonds it costs, b coins, c coins before the discount, d discount percent}]
        private void DiamondsExchangeList(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JToken goods in _world["goods"]["exchange"])
            {
                list.Add(new JObject
                {
                    ["i"] = (string)goods["id"],
                    ["a"] = goods["diamonds"].ToString(),
                    ["b"] = goods["coins"].ToString(),
                    ["c"] = goods["rawCoins"].ToString(),
                    ["d"] = goods["discount"].ToString(),
                });
            }
            call.Reply = list;
        }

        // use_diamonds_buy_chips: p {g exchange goods id} -> DiamondsExchangeCoinsResponse {a coins got}; spends the diamonds, adds the coins
        // and pushes both balances; unknown goods: 3, too few diamonds: 911
        private void UseDiamondsBuyChips(ApiCall call)
        {
            JToken goods = null;
            foreach (JToken g in _world["goods"]["exchange"])
            {
                if ((string)g["id"] == call.Param("g"))
                {
                    goods = g;
                }
            }
            if (goods == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            long cost = (long)goods["diamonds"];
            if ((long)call.User["diamonds"] < cost)
            {
                call.Fail(CodeShopDiamondsShort);
                return;
            }
            long coins = (long)goods["coins"];
            GiveDiamonds(call.User, -cost);
            GiveCoins(call.User, coins);
            call.Reply = new JObject { ["a"] = coins.ToString() };
        }

        // get_bankrupt_info_new -> BankruptRecommendPayNotify {a seconds the offer lasts, b discount type, c [{a Channel, b [BankruptGoods {a title,
        // i id, m image, p price, b coins, c coins before the discount, d discount percent, e seconds left, f "1" bankrupt offer}]}]}; 811 when not bankrupt
        private void GetBankruptInfoNew(ApiCall call)
        {
            if (!IsBankrupt(call.User))
            {
                call.Fail(CodeNotBankrupt);
                return;
            }
            JToken offer = _world["goods"]["bankruptOffer"];
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            if (call.User["bankruptOfferEnd"] == null)
            {
                call.User["bankruptOfferEnd"] = now + (long)offer["countDown"];
            }
            long left = Math.Max(0, (long)call.User["bankruptOfferEnd"] - now);

            JArray goodsList = new JArray();
            foreach (JToken goods in offer["goods"])
            {
                goodsList.Add(new JObject
                {
                    ["a"] = (string)goods["title"],
                    ["i"] = (string)goods["id"],
                    ["m"] = (string)goods["img"],
                    ["p"] = (string)goods["price"],
                    ["b"] = goods["coins"].ToString(),
                    ["c"] = goods["rawCoins"].ToString(),
                    ["d"] = goods["discount"].ToString(),
                    ["e"] = left.ToString(),
                    ["f"] = "1",
                });
            }
            JArray items = new JArray
            {
                new JObject { ["a"] = ShopChannel(FindShopChannel((string)offer["channel"])), ["b"] = goodsList }
            };
            call.Reply = new JObject { ["a"] = left.ToString(), ["b"] = offer["discountType"].ToString(), ["c"] = items };
        }

        // coda_sms_pay: OrderRequestParameter p {n channel, g goods id, p platform} -> CodaOrderResponse {a api key, e environment, o order id}
        private void CodaSmsPay(ApiCall call)
        {
            JToken channel;
            JObject order = NewOrder(call, "2", out channel);
            if (order == null)
            {
                return;
            }
            call.Reply = new JObject { ["a"] = (string)channel["apiKey"], ["e"] = (string)channel["env"], ["o"] = (string)order["id"] };
        }

        // mimopay_sms: p {n, g, p} -> MimopayOrderResponse {t transaction (order) id, c merchant code, n product name, k staging key, g gateway key, x "0" staging / "1" online}
        private void MimopaySms(ApiCall call)
        {
            JToken channel;
            JObject order = NewOrder(call, "4", out channel);
            if (order == null)
            {
                return;
            }
            call.Reply = new JObject
            {
                ["t"] = (string)order["id"],
                ["c"] = (string)channel["merchant"],
                ["n"] = (string)order["name"],
                ["k"] = (string)channel["stagingKey"],
                ["g"] = (string)channel["gatewayKey"],
                ["x"] = "0",
            };
        }

        // pay_notify: p {o order id} -> the order is paid: its goods are delivered once (coins_change / diamonds_change, order_deliver_sucess
        // {a 0 coins / 1 diamonds, b count, c "1" bankrupt offer}); unknown order: 3, paid already: 1502
        private void PayNotify(ApiCall call)
        {
            JObject order = null;
            foreach (JObject o in _world["orders"])
            {
                if ((string)o["id"] == call.Param("o"))
                {
                    order = o;
                }
            }
            JObject user = order == null ? null : _world.FindByToken((string)order["token"]);
            if (user == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if ((bool)order["paid"])
            {
                call.Fail(CodeOrderDone);
                return;
            }
            order["paid"] = true;
            call.User = user;

            long count = (long)order["count"];
            bool diamonds = (string)order["money"] == "diamonds";
            if (diamonds)
            {
                GiveDiamonds(user, count);
            }
            else
            {
                GiveCoins(user, count);
            }
            if (Push != null)
            {
                Push((string)user["id"], "order_deliver_sucess", new JObject
                {
                    ["a"] = diamonds ? "1" : "0",
                    ["b"] = count.ToString(),
                    ["c"] = (bool)order["bankrupt"] ? "1" : "0",
                }.ToString(Formatting.None));
            }
        }

        // An unpaid order for the goods the call names, bought through a channel of the given business; null (and code 3) when either is unknown.
        private JObject NewOrder(ApiCall call, string business, out JToken channel)
        {
            channel = FindShopChannel(call.Param("n"));
            string money = null;
            JToken goods = null;
            if (channel != null && (string)channel["business"] == business)
            {
                goods = FindShopGoods("coins", call.Param("g"));
                money = "coins";
                if (goods == null)
                {
                    goods = FindShopGoods("diamonds", call.Param("g"));
                    money = "diamonds";
                }
                if (goods == null && IsBankrupt(call.User))
                {
                    foreach (JToken g in _world["goods"]["bankruptOffer"]["goods"])
                    {
                        if ((string)g["id"] == call.Param("g"))
                        {
                            goods = g;
                            money = "coins";
                        }
                    }
                }
            }
            if (goods == null)
            {
                call.Fail(CodeBadParameter);
                return null;
            }

            JArray orders = (JArray)_world["orders"];
            long count = (long)goods[money];
            JObject order = new JObject
            {
                ["id"] = string.Format("{0}{1:D4}", call.User["id"], orders.Count + 1),
                ["token"] = (string)call.User["token"],
                ["user"] = (string)call.User["id"],
                ["api"] = call.Name,
                ["channel"] = (string)channel["name"],
                ["goods"] = (string)goods["id"],
                ["name"] = count + " " + money,
                ["money"] = money,
                ["count"] = count,
                ["price"] = (string)goods["price"],
                ["bankrupt"] = goods["title"] != null,
                ["paid"] = false,
            };
            orders.Add(order);
            call.User["lastPayChannel"] = (string)channel["name"];
            return order;
        }

        private bool IsBankrupt(JObject user)
        {
            return (long)user["coins"] < (long)_world["goods"]["bankruptLine"];
        }

        private JToken FindShopChannel(string name)
        {
            foreach (JToken channel in _world["goods"]["channels"])
            {
                if ((string)channel["name"] == name)
                {
                    return channel;
                }
            }
            return null;
        }

        private JToken FindShopGoods(string section, string id)
        {
            foreach (JToken goods in _world["goods"][section])
            {
                if ((string)goods["id"] == id)
                {
                    return goods;
                }
            }
            return null;
        }

        // Channel {a payment type, b business, n name}
        private static JObject ShopChannel(JToken channel)
        {
            return new JObject { ["a"] = channel["type"].ToString(), ["b"] = (string)channel["business"], ["n"] = (string)channel["name"] };
        }
    }
}
