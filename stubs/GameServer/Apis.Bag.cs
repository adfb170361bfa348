// The game server stand-in: the backpack APIs (bag.direct / bag), answered from the account's bag (world.json's "bag" is what each new account starts with, copied on its first bag call).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodePropNotOwned = "2101";  // use_chips_box / use_query_role_card: the account has not that many of the prop (BackpackMeiator logs "request failed")
        public const string CodeRoleNotOwned = "2102";  // use_role: the account does not own the role

        private void RegisterBag()
        {
            _handlers["get_bag_props"] = GetBagProps;
            _handlers["use_chips_box"] = UseChipsBox;
            _handlers["use_query_role_card"] = UseQueryRoleCard;
            _handlers["use_role"] = UseRole;
        }

        // get_bag_props -> TFPropDataList [TFPropData by "t": 1 chips box (TFPropInfo a id, b time type, c name, d expire, e desc,
        // f count, g open, h url, i img, j tab 1 normal / 2 upgrade); 5 role card (RoleExpCardCfgApi a role, b card id, c skin, d stars,
        // e grade, f name, g url, h img, i count, j exchange type, k valid time, l desc, m tab)]; props used up are left out.
        private void GetBagProps(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JObject prop in Bag(call.User))
            {
                int count = (int)prop["count"];
                if (count <= 0)
                {
                    continue;
                }
                if ((string)prop["type"] == "5")
                {
                    list.Add(new JObject
                    {
                        ["t"] = "5", ["a"] = (string)prop["role"], ["b"] = (string)prop["id"], ["c"] = "0", ["d"] = "0", ["e"] = "0",
                        ["f"] = (string)prop["name"], ["g"] = "", ["h"] = (string)prop["img"], ["i"] = count.ToString(), ["j"] = "0",
                        ["k"] = ((int?)prop["validSeconds"] ?? 0).ToString(), ["l"] = (string)prop["desc"], ["m"] = (string)prop["tab"],
                    });
                    continue;
                }
                list.Add(new JObject
                {
                    ["t"] = (string)prop["type"], ["a"] = (string)prop["id"], ["b"] = "1", ["c"] = (string)prop["name"], ["d"] = "0",
                    ["e"] = (string)prop["desc"], ["f"] = count.ToString(), ["g"] = "1", ["h"] = "", ["i"] = (string)prop["img"],
                    ["j"] = (string)prop["tab"],
                });
            }
            call.Reply = list;
        }

        // use_chips_box: TFOpenChipParameter {i prop id, a count} -> TFRespOpenChipBox {a chips given}; the boxes go, their chips come.
        private void UseChipsBox(ApiCall call)
        {
            JObject prop = BagProp(call.User, call.Param("i"), "1");
            int.TryParse(call.Param("a"), out int count);
            if (prop == null || count <= 0 || (int)prop["count"] < count)
            {
                call.Fail(CodePropNotOwned);
                return;
            }
            prop["count"] = (int)prop["count"] - count;
            long coins = (long)prop["coins"] * count;
            GiveCoins(call.User, coins);
            call.Reply = new JObject { ["a"] = coins.ToString() };
        }

        // use_query_role_card: TFExperienceCardParameter {a card id, b count} -> TFRespExperienceCardInfo {a role, b name, e expire,
        // m using, n already owned, o chips given for it then, p coins after}; the card goes; a role not owned yet is owned and used,
        // one owned already gives the card's chips.
        private void UseQueryRoleCard(ApiCall call)
        {
            JObject prop = BagProp(call.User, call.Param("a"), "5");
            int.TryParse(call.Param("b"), out int count);
            if (prop == null || count <= 0 || (int)prop["count"] < count)
            {
                call.Fail(CodePropNotOwned);
                return;
            }
            prop["count"] = (int)prop["count"] - count;
            string role = (string)prop["role"];
            JArray owned = (JArray)call.User["ownedRoles"];
            bool exist = owned.Any(r => (string)r == role);
            long coins = exist ? (long)prop["coinsIfOwned"] * count : 0;
            if (exist)
            {
                GiveCoins(call.User, coins);
            }
            else
            {
                owned.Add(role);
                call.User["role"] = role;
            }
            call.Reply = new JObject
            {
                ["a"] = role, ["b"] = (string)_world["roles"].FirstOrDefault(r => (string)r["id"] == role)?["name"] ?? (string)prop["name"], ["e"] = ((int?)prop["validSeconds"] ?? 0).ToString(), ["m"] = exist ? "0" : "1",
                ["n"] = exist ? "1" : "0", ["o"] = coins.ToString(), ["p"] = call.User["coins"].ToString(),
            };
        }

        // use_role: TFBaseRoleRequestParameter {i role id} -> no reply; the account uses a role it owns.
        private void UseRole(ApiCall call)
        {
            string role = call.Param("i");
            if (!((JArray)call.User["ownedRoles"]).Any(r => (string)r == role))
            {
                call.Fail(CodeRoleNotOwned);
                return;
            }
            call.User["role"] = role;
        }

        private JArray Bag(JObject user)
        {
            if (user["bag"] == null)
            {
                user["bag"] = _world["bag"]["props"].DeepClone();
            }
            return (JArray)user["bag"];
        }

        private JObject BagProp(JObject user, string id, string type)
        {
            return Bag(user).OfType<JObject>().FirstOrDefault(p => (string)p["id"] == id && (string)p["type"] == type);
        }
    }
}
