// The game server stand-in: the role system (bag.direct / bag): role groups, levelling up with materials, starring up,
// skills, skins, unlocking roles, the role gift pack. The tables are world.json's "roleSystem"; each account keeps its
// groups' growth ("roleGroups": {group id: {level, exp, star, skill}}), its materials ("roleMats"), star stones, skins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeRoleNotExist = "1523";      // the client logs "Role is not Exist!" (buy_role, use_skin, unlock_skin)
        public const string CodeRoleGroupNotOwned = "1546"; // no role of the group is owned: it does not grow, nor is one of its roles used
        public const string CodeRoleMatsShort = "1547";     // upgrade_role_level / upgrade_role_star: no such materials, too few stones or coins
        public const string CodeRoleNotUpgradable = "1548"; // the level is at its star's cap (star up first), or the star at its top
        public const string CodeRolePackUnpaid = "1549";    // buy_goods_packet: a pack sold for real money stays unpaid (no billing here)

        private void RegisterRole()
        {
            _handlers["get_role_group"] = GetRoleGroup;
            _handlers["get_one_role_group"] = GetOneRoleGroup;
            _handlers["get_level_list"] = GetLevelList;
            _handlers["get_material_list"] = GetMaterialList;
            _handlers["quick_add_material"] = QuickAddMaterial;
            _handlers["upgrade_role_level"] = UpgradeRoleLevel;
            _handlers["upgrade_role_star"] = UpgradeRoleStar;
            _handlers["switch_skill"] = SwitchSkill;
            _handlers["get_skin"] = GetSkin;
            _handlers["use_skin"] = UseSkin;
            _handlers["unlock_skin"] = UnlockSkin;
            _handlers["use_one_role"] = UseOneRole;
            _handlers["buy_role"] = BuyRole;
            _handlers["get_goods_packet_info"] = GetGoodsPacketInfo;
            _handlers["buy_goods_packet"] = BuyGoodsPacket;
        }

        private JToken RoleTables => _world["roleSystem"];

        // get_role_group -> RoleGroupListDictApi {a [RoleGroupCfgApi {a id, b name, c icon, d "1" owned, e "1" in use, f "1" news}]}
        private void GetRoleGroup(ApiCall call)
        {
            JArray groups = new JArray();
            foreach (JToken group in RoleTables["groups"])
            {
                groups.Add(new JObject
                {
                    ["a"] = (string)group["id"],
                    ["b"] = (string)group["name"],
                    ["c"] = (string)group["icon"],
                    ["d"] = Flag(GroupOwned(call.User, group)),
                    ["e"] = Flag(GroupUsing(call.User, group)),
                    ["f"] = "0",
                });
            }
            call.Reply = new JObject { ["a"] = groups };
        }

        // get_one_role_group: GetSingleGroupRequest {a group} -> GetOneRoleGroupCfgApi {a level, b level cap of the star, c exp in
        // the level, d exp the level needs, e star, f top star, g level materials owned, h button 0 top / 1 level up / 2 star up,
        // i [RoleSkillCfgApi {a this level's text, b next level's text, c icon, d name, e id, f/g this and next level's detail}], j star stone {a name, b image,
        // c needed, d owned}, k [RoleCfgApi {a id, b name, c sex, d using, e owned 1 / not 0, g state 0 owned / 1 in use /
        // 2 to unlock, h price, i skin in use}], l skill in use, m group owned, n in use, o news, p unlock money 1 coins /
        // 2 diamonds, q unlock price, r coins an exp costs, s coins a star stone costs}; an unknown group: CodeBadParameter.
        private void GetOneRoleGroup(ApiCall call)
        {
            JToken group = RoleGroup(call.Param("a"));
            if (group == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JObject growth = Growth(call.User, group);
            JObject reply = GrowthReply(call.User, group);
            reply["g"] = LevelMatsOwned(call.User).ToString();
            JToken stone = RoleTables["starStone"];
            reply["j"] = new JObject
            {
                ["a"] = (string)stone["name"],
                ["b"] = (string)stone["img"],
                ["c"] = StarStonesNeeded(growth).ToString(),
                ["d"] = call.User["starStones"].ToString(),
            };
            for (int i = 0; i < ((JArray)reply["i"]).Count; i++)
            {
                JToken skill = group["skills"][i];
                reply["i"][i]["c"] = (string)skill["icon"];
                reply["i"][i]["d"] = (string)skill["name"];
                reply["i"][i]["e"] = (string)skill["id"];
            }
            JArray roles = new JArray();
            foreach (JToken id in group["roles"])
            {
                JToken role = FindIn("roles", (string)id);
                bool owned = OwnsRole(call.User, (string)id);
                bool inUse = (string)call.User["role"] == (string)id;
                roles.Add(new JObject
                {
                    ["a"] = (string)id,
                    ["b"] = (string)role["name"],
                    ["c"] = Flag((bool)role["man"]),
                    ["d"] = Flag(inUse),
                    ["e"] = Flag(owned),
                    ["g"] = inUse ? "1" : owned ? "0" : "2",
                    ["h"] = group["price"].ToString(),
                    ["i"] = UsingSkin(call.User, (string)id),
                });
            }
            reply["k"] = roles;
            reply["l"] = growth["skill"].ToString();
            reply["m"] = Flag(GroupOwned(call.User, group));
            reply["n"] = Flag(GroupUsing(call.User, group));
            reply["o"] = "0";
            reply["p"] = group["currencyType"].ToString();
            reply["q"] = group["price"].ToString();
            reply["r"] = RoleTables["coinsPerExp"].ToString();
            reply["s"] = RoleTables["coinsPerStarStone"].ToString();
            call.Reply = reply;
        }

        // get_level_list: GetRoleLevelTableApiParam {a group} -> GetRoleLevelTableApi {a [{a exp level n needs to reach n + 1}]},
        // the levels up to the cap of the group's star.
        private void GetLevelList(ApiCall call)
        {
            JToken group = RoleGroup(call.Param("a"));
            if (group == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JArray levels = new JArray();
            int cap = LevelCap(Growth(call.User, group));
            for (int level = 1; level < cap; level++)
            {
                levels.Add(new JObject { ["a"] = LevelExp(level).ToString() });
            }
            call.Reply = new JObject { ["a"] = levels };
        }

        // get_material_list -> GetRoleGrowthMatCfgApi {a [RoleGrowthMatCfgApi {a id, b grade 1 SSS .. 5 C, c name, d image,
        // e exp one gives, f owned, g text, h kind}]}: the level materials the account owns.
        private void GetMaterialList(ApiCall call)
        {
            JArray mats = new JArray();
            foreach (JToken mat in RoleTables["materials"])
            {
                int owned = MatsOwned(call.User, (string)mat["id"]);
                if (owned <= 0)
                {
                    continue;
                }
                mats.Add(new JObject
                {
                    ["a"] = (string)mat["id"],
                    ["b"] = mat["grade"].ToString(),
                    ["c"] = (string)mat["name"],
                    ["d"] = (string)mat["img"],
                    ["e"] = mat["exp"].ToString(),
                    ["f"] = owned.ToString(),
                    ["g"] = (string)mat["desc"],
                    ["h"] = (string)mat["id"],
                });
            }
            call.Reply = new JObject { ["a"] = mats };
        }

        // quick_add_material: QuickAddMatApiParam {a group} -> GetQuickAddMatApi {a materials chosen, b level they lead to, c exp they
        // give, d icon, e [MatInfoApi {a id, b count, c kind}]}: the smallest materials first, as many as the level cap takes.
        private void QuickAddMaterial(ApiCall call)
        {
            JToken group = RoleGroup(call.Param("a"));
            if (group == null || !GroupOwned(call.User, group))
            {
                call.Fail(group == null ? CodeBadParameter : CodeRoleGroupNotOwned);
                return;
            }
            JObject growth = Growth(call.User, group);
            long room = ExpToCap(growth);
            long exp = 0;
            int count = 0;
            string icon = "";
            JArray chosen = new JArray();
            foreach (JToken mat in RoleTables["materials"].OrderBy(m => (int)m["exp"]))
            {
                int owned = MatsOwned(call.User, (string)mat["id"]);
                int take = 0;
                while (take < owned && exp < room)
                {
                    take++;
                    exp += (int)mat["exp"];
                }
                if (take > 0)
                {
                    chosen.Add(new JObject { ["a"] = (string)mat["id"], ["b"] = take.ToString(), ["c"] = (string)mat["id"] });
                    count += take;
                    icon = (string)mat["img"];
                }
            }
            call.Reply = new JObject
            {
                ["a"] = count.ToString(),
                ["b"] = LevelAfter(growth, exp).ToString(),
                ["c"] = exp.ToString(),
                ["d"] = icon,
                ["e"] = chosen,
            };
        }

        // upgrade_role_level: UpgradeRoleLevelApiParam {a group, b [MatInfoApi {a id, b count}]} -> UpgradeRoleLevelApi (GrowthReply):
        // the materials go, their exp comes (each exp costs coinsPerExp coins) and the role levels by the level table up to its
        // star's cap, where exp left over is dropped. None chosen or more than owned: CodeRoleMatsShort.
        private void UpgradeRoleLevel(ApiCall call)
        {
            JToken group = RoleGroup(call.Param("a"));
            if (group == null || !GroupOwned(call.User, group))
            {
                call.Fail(group == null ? CodeBadParameter : CodeRoleGroupNotOwned);
                return;
            }
            JObject growth = Growth(call.User, group);
            if ((int)growth["level"] >= LevelCap(growth))
            {
                call.Fail(CodeRoleNotUpgradable);
                return;
            }
            Dictionary<string, int> use = new Dictionary<string, int>();
            long exp = 0;
            foreach (JToken item in call.Params["b"] as JArray ?? new JArray())
            {
                JToken mat = RoleTables["materials"].FirstOrDefault(m => (string)m["id"] == (string)item["a"]);
                int.TryParse((string)item["b"], out int count);
                string id = (string)item["a"] ?? "";
                use[id] = (use.TryGetValue(id, out int before) ? before : 0) + count;
                if (mat == null || count <= 0 || MatsOwned(call.User, id) < use[id])
                {
                    call.Fail(CodeRoleMatsShort);
                    return;
                }
                exp += (long)(int)mat["exp"] * count;
            }
            long coins = exp * (long)RoleTables["coinsPerExp"];
            if (exp == 0 || (long)call.User["coins"] < coins)
            {
                call.Fail(CodeRoleMatsShort);
                return;
            }
            foreach (KeyValuePair<string, int> spent in use)
            {
                call.User["roleMats"][spent.Key] = MatsOwned(call.User, spent.Key) - spent.Value;
            }
            GiveCoins(call.User, -coins);

            int level = (int)growth["level"];
            long have = (long)growth["exp"] + exp;
            while (level < LevelCap(growth) && have >= LevelExp(level))
            {
                have -= LevelExp(level);
                level++;
            }
            growth["level"] = level;
            growth["exp"] = level >= LevelCap(growth) ? 0 : have;
            call.Reply = GrowthReply(call.User, group);
        }

        // upgrade_role_star: UpgradeRoleStarApiParam {a group} -> UpgradeRoleStarApi (GrowthReply): at the level cap, the star stones the
        // star needs go (each costs coinsPerStarStone coins) and the star goes up one, raising the cap; below the cap or at the top
        // star: CodeRoleNotUpgradable; too few stones or coins: CodeRoleMatsShort.
        private void UpgradeRoleStar(ApiCall call)
        {
            JToken group = RoleGroup(call.Param("a"));
            if (group == null || !GroupOwned(call.User, group))
            {
                call.Fail(group == null ? CodeBadParameter : CodeRoleGroupNotOwned);
                return;
            }
            JObject growth = Growth(call.User, group);
            if ((int)growth["level"] < LevelCap(growth) || (int)growth["star"] >= TopStar)
            {
                call.Fail(CodeRoleNotUpgradable);
                return;
            }
            int stones = StarStonesNeeded(growth);
            long coins = stones * (long)RoleTables["coinsPerStarStone"];
            if ((int)call.User["starStones"] < stones || (long)call.User["coins"] < coins)
            {
                call.Fail(CodeRoleMatsShort);
                return;
            }
            call.User["starStones"] = (int)call.User["starStones"] - stones;
            GiveCoins(call.User, -coins);
            growth["star"] = (int)growth["star"] + 1;
            growth["exp"] = 0;
            call.Reply = GrowthReply(call.User, group);
        }

        // switch_skill: SwitchSkillApiParam {a skill index, b group} -> no reply; the group uses that skill.
        private void SwitchSkill(ApiCall call)
        {
            JToken group = RoleGroup(call.Param("b"));
            int.TryParse(call.Param("a"), out int index);
            if (group == null || index < 0 || index >= ((JArray)group["skills"]).Count)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if (!GroupOwned(call.User, group))
            {
                call.Fail(CodeRoleGroupNotOwned);
                return;
            }
            Growth(call.User, group)["skill"] = index;
        }

        // get_skin: GetRoleSkinCfgApiParam {a role} -> RoleSkinCfgApi {a [OneSkinCfgApi {a id, b name, c image, d 0 not owned /
        // 1 unlocked by money / 3 owned, e "1" in use, f activity text, g money 1 coins / 2 diamonds, h price, i activity}]}
        private void GetSkin(ApiCall call)
        {
            string role = call.Param("a");
            JArray skins = new JArray();
            foreach (JToken skin in RoleTables["skins"].Where(s => (string)s["role"] == role))
            {
                skins.Add(new JObject
                {
                    ["a"] = (string)skin["id"],
                    ["b"] = (string)skin["name"],
                    ["c"] = (string)skin["img"],
                    ["d"] = OwnsSkin(call.User, skin) ? "3" : "1",
                    ["e"] = Flag(UsingSkin(call.User, role) == (string)skin["id"]),
                    ["f"] = "",
                    ["g"] = skin["currencyType"].ToString(),
                    ["h"] = skin["price"].ToString(),
                    ["i"] = "",
                });
            }
            call.Reply = new JObject { ["a"] = skins };
        }

        // use_skin: UseSkinApiParam {a role, b skin} -> no reply; a skin of a role owned, itself owned, is put on; else CodeRoleNotExist.
        private void UseSkin(ApiCall call)
        {
            JToken skin = RoleSkin(call.Param("a"), call.Param("b"));
            if (skin == null || !OwnsRole(call.User, call.Param("a")) || !OwnsSkin(call.User, skin))
            {
                call.Fail(CodeRoleNotExist);
                return;
            }
            call.User["usingSkins"][call.Param("a")] = (string)skin["id"];
        }

        // unlock_skin: UnlockSkinApiParam {a role, b skin} -> no reply; its price is paid in its money and the skin owned; a skin not
        // of that role or a role not owned: CodeRoleNotExist; owned already or too little money: CodeBadParameter.
        private void UnlockSkin(ApiCall call)
        {
            JToken skin = RoleSkin(call.Param("a"), call.Param("b"));
            if (skin == null || !OwnsRole(call.User, call.Param("a")))
            {
                call.Fail(CodeRoleNotExist);
                return;
            }
            if (OwnsSkin(call.User, skin) || !PayRoleMoney(call.User, (int)skin["currencyType"], (long)skin["price"]))
            {
                call.Fail(CodeBadParameter);
                return;
            }
            ((JArray)call.User["ownedSkins"]).Add((string)skin["id"]);
        }

        // use_one_role: UseOneRoleRequest {a role} -> {}; the account uses a role it owns; else CodeRoleNotOwned.
        private void UseOneRole(ApiCall call)
        {
            string role = call.Param("a");
            if (!OwnsRole(call.User, role))
            {
                call.Fail(CodeRoleNotOwned);
                return;
            }
            call.User["role"] = role;
            call.Reply = new JObject();
        }

        // buy_role: UnlockRoleApiParam {a role} -> no reply; a role of a group, not owned yet, is paid at its group's price in the
        // group's money and owned. A role in no group: CodeRoleNotExist; owned already or too little money: CodeBadParameter.
        private void BuyRole(ApiCall call)
        {
            string role = call.Param("a");
            JToken group = GroupOfRole(role);
            if (group == null)
            {
                call.Fail(CodeRoleNotExist);
                return;
            }
            if (OwnsRole(call.User, role) || !PayRoleMoney(call.User, (int)group["currencyType"], (long)group["price"]))
            {
                call.Fail(CodeBadParameter);
                return;
            }
            ((JArray)call.User["ownedRoles"]).Add(role);
        }

        // get_goods_packet_info: GiftPackageInfo {a pack} -> GiftPackageDetailInfo {a [TFShopRoleInfo (TFBaseRoleInfo keys, m "1" owned,
        // n discount price, o discount text, p tag)]}: the roles in the role gift pack; an unknown pack: CodeBadParameter.
        private void GetGoodsPacketInfo(ApiCall call)
        {
            JToken pack = RoleTables["packs"].FirstOrDefault(p => (string)p["id"] == call.Param("a"));
            if (pack == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            JArray roles = new JArray();
            foreach (JToken id in pack["roles"])
            {
                JObject role = RoleInfo(FindIn("roles", (string)id), OwnsRole(call.User, (string)id));
                role["m"] = Flag(OwnsRole(call.User, (string)id));
                role["n"] = (string)FindIn("roles", (string)id)["discountPrice"];
                role["o"] = "";
                role["p"] = "-1";
                roles.Add(role);
            }
            call.Reply = new JObject { ["a"] = roles };
        }

        // buy_goods_packet: GiftPackageInfo {a pack} -> no reply; a pack sold for coins (1) or diamonds (2) is paid and its roles
        // owned; one sold for real money (0) stays unpaid: CodeRolePackUnpaid; too little money or an unknown pack: CodeBadParameter.
        private void BuyGoodsPacket(ApiCall call)
        {
            JToken pack = RoleTables["packs"].FirstOrDefault(p => (string)p["id"] == call.Param("a"));
            if (pack != null && (int)pack["moneyType"] == 0)
            {
                call.Fail(CodeRolePackUnpaid);
                return;
            }
            if (pack == null || !PayRoleMoney(call.User, (int)pack["moneyType"], (long)pack["price"]))
            {
                call.Fail(CodeBadParameter);
                return;
            }
            foreach (JToken id in pack["roles"].Where(r => !OwnsRole(call.User, (string)r)))
            {
                ((JArray)call.User["ownedRoles"]).Add((string)id);
            }
        }

        // UpgradeRoleLevelApi / UpgradeRoleStarApi {a level, b cap, c exp, d exp the level needs, e star, f top star, g level
        // materials owned (star stones when h is 2), h button, i [RoleSkillDescApi {a this level's text, b next level's}],
        // j {a stone name, b image, c needed} when h is 2}
        private JObject GrowthReply(JObject user, JToken group)
        {
            JObject growth = Growth(user, group);
            int level = (int)growth["level"];
            int cap = LevelCap(growth);
            int button = level < cap ? 1 : (int)growth["star"] < TopStar ? 2 : 0;
            JArray skills = new JArray();
            foreach (JToken skill in group["skills"])
            {
                skills.Add(SkillText(skill, growth));
            }
            JObject reply = new JObject
            {
                ["a"] = level.ToString(),
                ["b"] = cap.ToString(),
                ["c"] = growth["exp"].ToString(),
                ["d"] = (level < cap ? LevelExp(level) : 0).ToString(),
                ["e"] = growth["star"].ToString(),
                ["f"] = TopStar.ToString(),
                ["g"] = (button == 2 ? (int)user["starStones"] : LevelMatsOwned(user)).ToString(),
                ["h"] = button.ToString(),
                ["i"] = skills,
            };
            if (button == 2)
            {
                JToken stone = RoleTables["starStone"];
                reply["j"] = new JObject { ["a"] = (string)stone["name"], ["b"] = (string)stone["img"], ["c"] = StarStonesNeeded(growth).ToString() };
            }
            return reply;
        }

        // A skill's text at this level and the next: its percent is base + perLevel a level + perStar a star, shown in [ ]; with
        // each one's detail (AkSkillDescDetailApi {a text, b chance, c chance added, d effect base, e effect added by level and star}).
        private JObject SkillText(JToken skill, JObject growth)
        {
            int level = (int)growth["level"];
            int star = (int)growth["star"];
            Func<int, int, int> added = (lv, st) => (int)skill["perLevel"] * lv + (int)skill["perStar"] * st;
            Func<int, int, string> text = (lv, st) => string.Format(CultureInfo.InvariantCulture, (string)skill["desc"], (int)skill["base"] + added(lv, st));
            Func<int, int, JObject> detail = (lv, st) => new JObject
            {
                ["a"] = text(lv, st), ["b"] = skill["chance"].ToString(), ["c"] = "0", ["d"] = skill["base"].ToString(), ["e"] = added(lv, st).ToString(),
            };
            bool atCap = level >= LevelCap(growth);
            int nextLevel = atCap ? level : level + 1;
            int nextStar = atCap ? Math.Min(star + 1, TopStar) : star;
            return new JObject
            {
                ["a"] = text(level, star),
                ["b"] = text(nextLevel, nextStar),
                ["f"] = detail(level, star),
                ["g"] = detail(nextLevel, nextStar),
            };
        }

        private JToken RoleGroup(string id)
        {
            return RoleTables["groups"].FirstOrDefault(g => (string)g["id"] == id);
        }

        private JToken GroupOfRole(string role)
        {
            return RoleTables["groups"].FirstOrDefault(g => g["roles"].Any(r => (string)r == role));
        }

        private JToken RoleSkin(string role, string id)
        {
            return RoleTables["skins"].FirstOrDefault(s => (string)s["role"] == role && (string)s["id"] == id);
        }

        // The account's growth of a group, made at level 1 on first look.
        private static JObject Growth(JObject user, JToken group)
        {
            JObject groups = (JObject)user["roleGroups"];
            string id = (string)group["id"];
            if (groups[id] == null)
            {
                groups[id] = new JObject { ["level"] = 1, ["exp"] = 0, ["star"] = 0, ["skill"] = 0 };
            }
            return (JObject)groups[id];
        }

        private int TopStar => ((JArray)RoleTables["levelCaps"]).Count - 1;

        private int LevelCap(JObject growth)
        {
            return (int)RoleTables["levelCaps"][(int)growth["star"]];
        }

        // Exp level n needs to reach n + 1; the table's last entry goes on for higher levels.
        private long LevelExp(int level)
        {
            JArray table = (JArray)RoleTables["levelExp"];
            return (long)table[Math.Min(level, table.Count) - 1];
        }

        private long ExpToCap(JObject growth)
        {
            long need = -(long)growth["exp"];
            for (int level = (int)growth["level"]; level < LevelCap(growth); level++)
            {
                need += LevelExp(level);
            }
            return Math.Max(0, need);
        }

        private int LevelAfter(JObject growth, long exp)
        {
            int level = (int)growth["level"];
            long have = (long)growth["exp"] + exp;
            while (level < LevelCap(growth) && have >= LevelExp(level))
            {
                have -= LevelExp(level);
                level++;
            }
            return level;
        }

        private int StarStonesNeeded(JObject growth)
        {
            JArray need = (JArray)RoleTables["starStone"]["need"];
            return (int)need[Math.Min((int)growth["star"], need.Count - 1)];
        }

        private static int MatsOwned(JObject user, string id)
        {
            return (int?)user["roleMats"][id] ?? 0;
        }

        private static int LevelMatsOwned(JObject user)
        {
            return ((JObject)user["roleMats"]).Properties().Sum(p => (int)p.Value);
        }

        private static bool OwnsRole(JObject user, string role)
        {
            return ((JArray)user["ownedRoles"]).Any(r => (string)r == role);
        }

        private static bool GroupOwned(JObject user, JToken group)
        {
            return group["roles"].Any(r => OwnsRole(user, (string)r));
        }

        private static bool GroupUsing(JObject user, JToken group)
        {
            return group["roles"].Any(r => (string)r == (string)user["role"]);
        }

        // A skin with no price is the role's own; the rest are owned once unlocked.
        private static bool OwnsSkin(JObject user, JToken skin)
        {
            return (long)skin["price"] == 0 || ((JArray)user["ownedSkins"]).Any(s => (string)s == (string)skin["id"]);
        }

        private string UsingSkin(JObject user, string role)
        {
            string chosen = (string)user["usingSkins"][role];
            if (chosen != null)
            {
                return chosen;
            }
            JToken own = RoleTables["skins"].FirstOrDefault(s => (string)s["role"] == role && (long)s["price"] == 0);
            return own == null ? "" : (string)own["id"];
        }

        // Pays in coins (1) or diamonds (2); false when there is too little.
        private bool PayRoleMoney(JObject user, int currency, long price)
        {
            string field = currency == 2 ? "diamonds" : "coins";
            if ((long)user[field] < price)
            {
                return false;
            }
            if (currency == 2)
            {
                GiveDiamonds(user, -price);
            }
            else
            {
                GiveCoins(user, -price);
            }
            return true;
        }
    }
}
