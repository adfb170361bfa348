// The game server stand-in: the chest APIs (freecoins.direct / freecoins), answered from the account's chests and world.json's chest types (stands in for the game's chest service).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        public const string CodeChestNotLocked = "910";     // unknock_box: the chest is not locked (unlocking or ready)
        public const string CodeNotEnoughDiamonds = "911";  // open_box: ChestMediator shows "DiamondsIsNotEnoughTip"
        public const string CodeChestUnlocking = "912";     // unknock_box: another chest is unlocking (one at a time)
        public const string CodeChestNotReady = "913";      // open_box without diamonds: its unlock time is not up

        // Chest states, as ChestStatusEnum: the account keeps 1 locked, 2 unlocking until "unlockEnd" (unix seconds), 3 ready.
        private const int ChestLock = 1;
        private const int ChestUnlock = 2;
        private const int ChestOpen = 3;

        private void RegisterChest()
        {
            _handlers["get_box_status"] = GetBoxStatus;
            _handlers["get_all_box"] = GetAllBox;
            _handlers["get_box_info"] = GetBoxInfo;
            _handlers["unknock_box"] = UnknockBox;
            _handlers["open_box"] = OpenBox;
        }

        // get_box_status -> ChestSystemStatus {a the highest state of the chests (0 none), b seconds left of the one unlocking}
        private void GetBoxStatus(ApiCall call)
        {
            int status = 0;
            long time = 0;
            foreach (JObject chest in Chests(call.User))
            {
                int state = ChestState(chest);
                status = Math.Max(status, state);
                if (state == ChestUnlock)
                {
                    time = ChestTimeLeft(chest);
                }
            }
            call.Reply = new JObject { ["a"] = status.ToString(), ["b"] = time.ToString() };
        }

        // get_all_box -> AllChestsStatus {a [ChestStatus {a type, b state, c seconds (locked: the whole unlock time; unlocking: left),
        // d diamonds to open it locked, e modulus, f slot}]}
        private void GetAllBox(ApiCall call)
        {
            JArray list = new JArray();
            foreach (JObject chest in Chests(call.User))
            {
                JToken type = ChestType((string)chest["type"]);
                if (type == null)
                {
                    continue;
                }
                list.Add(new JObject
                {
                    ["a"] = (string)chest["type"],
                    ["b"] = ChestState(chest).ToString(),
                    ["c"] = ChestSeconds(chest, type).ToString(),
                    ["d"] = type["openDiamonds"].ToString(),
                    ["e"] = type["modulus"].ToString(),
                    ["f"] = chest["slot"].ToString(),
                });
            }
            call.Reply = new JObject { ["a"] = list };
        }

        // get_box_info: ChestIndexParam {a slot} -> ChestDetail {b state, c seconds, d diamonds to open it now, e reward text}
        private void GetBoxInfo(ApiCall call)
        {
            JObject chest = ChestAt(call);
            JToken type = chest == null ? null : ChestType((string)chest["type"]);
            if (type == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            call.Reply = new JObject
            {
                ["b"] = ChestState(chest).ToString(),
                ["c"] = ChestSeconds(chest, type).ToString(),
                ["d"] = ChestPrice(chest, type).ToString(),
                ["e"] = (string)type["desc"],
            };
        }

        // unknock_box: ChestIndexParam {a slot} -> UnlockStatus {a seconds left}; one chest unlocks at a time.
        private void UnknockBox(ApiCall call)
        {
            JObject chest = ChestAt(call);
            JToken type = chest == null ? null : ChestType((string)chest["type"]);
            if (type == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if (ChestState(chest) != ChestLock)
            {
                call.Fail(CodeChestNotLocked);
                return;
            }
            foreach (JObject other in Chests(call.User))
            {
                if (ChestState(other) == ChestUnlock)
                {
                    call.Fail(CodeChestUnlocking);
                    return;
                }
            }
            long seconds = (long)type["unlockSeconds"];
            chest["status"] = ChestUnlock;
            chest["unlockEnd"] = DateTimeOffset.Now.ToUnixTimeSeconds() + seconds;
            call.Reply = new JObject { ["a"] = seconds.ToString() };
        }

        // open_box: OpenChestParam {a "1" paid with diamonds, b diamonds the client counts, c its seconds left, d slot}
        // -> OpenChestResp {a [ChestRewardInfo {a type, b count, c image, d material level}]}; the rewards go to the account, the slot is freed.
        private void OpenBox(ApiCall call)
        {
            int slot;
            JObject chest = int.TryParse(call.Param("d"), out slot) ? ChestIn(call.User, slot) : null;
            JToken type = chest == null ? null : ChestType((string)chest["type"]);
            if (type == null)
            {
                call.Fail(CodeBadParameter);
                return;
            }

            JObject user = call.User;
            long secondsLeft = ChestSeconds(chest, type);
            bool paid = call.Param("a") == "1";
            if (paid)
            {
                int price = ChestPrice(chest, type);
                if ((long)user["diamonds"] < price)
                {
                    call.Fail(CodeNotEnoughDiamonds);
                    return;
                }
                GiveDiamonds(user, -price);
            }
            else if (ChestState(chest) != ChestOpen)
            {
                call.Fail(CodeChestNotReady);
                return;
            }

            ((JArray)user["chests"]).Remove(chest);
            // Opened early enough with diamonds: a new chest of the same type (the client's ChestMediator.CanGetNewSameChest).
            if (paid && secondsLeft >= (double)type["unlockSeconds"] * (double)_world["chests"]["newChestShare"])
            {
                int free = FreeChestSlot(user);
                if (free >= 0)
                {
                    ((JArray)user["chests"]).Add(new JObject { ["slot"] = free, ["type"] = (string)chest["type"], ["status"] = ChestLock, ["unlockEnd"] = 0 });
                }
            }

            long coins = 0;
            long diamonds = 0;
            JArray rewards = new JArray();
            foreach (JToken reward in type["rewards"])
            {
                string kind = (string)reward["type"];
                long count = (long)reward["count"];
                if (kind == "1")
                {
                    coins += count;
                }
                else if (kind == "2")
                {
                    diamonds += count;
                }
                rewards.Add(new JObject
                {
                    ["a"] = kind,
                    ["b"] = count.ToString(),
                    ["c"] = (string)reward["img"],
                    ["d"] = ((int?)reward["matLevel"] ?? 0).ToString(),
                });
            }
            if (coins != 0)
            {
                GiveCoins(user, coins);
            }
            GiveDiamonds(user, diamonds);
            call.Reply = new JObject { ["a"] = rewards };
        }

        private static JArray Chests(JObject user)
        {
            JArray chests = user["chests"] as JArray;
            if (chests == null)
            {
                chests = new JArray();
                user["chests"] = chests;
            }
            return chests;
        }

        private JObject ChestAt(ApiCall call)
        {
            int slot;
            return int.TryParse(call.Param("a"), out slot) ? ChestIn(call.User, slot) : null;
        }

        private static JObject ChestIn(JObject user, int slot)
        {
            foreach (JObject chest in Chests(user))
            {
                if ((int)chest["slot"] == slot)
                {
                    return chest;
                }
            }
            return null;
        }

        private int FreeChestSlot(JObject user)
        {
            int slots = (int)_world["chests"]["slots"];
            for (int slot = 0; slot < slots; slot++)
            {
                if (ChestIn(user, slot) == null)
                {
                    return slot;
                }
            }
            return -1;
        }

        private JToken ChestType(string type)
        {
            foreach (JToken item in _world["chests"]["types"])
            {
                if ((string)item["type"] == type)
                {
                    return item;
                }
            }
            return null;
        }

        // An unlocking chest whose time is up is ready.
        private static int ChestState(JObject chest)
        {
            int status = (int)chest["status"];
            if (status == ChestUnlock && ChestTimeLeft(chest) <= 0)
            {
                return ChestOpen;
            }
            return status;
        }

        private static long ChestTimeLeft(JObject chest)
        {
            return Math.Max(0, (long)chest["unlockEnd"] - DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        private static long ChestSeconds(JObject chest, JToken type)
        {
            switch (ChestState(chest))
            {
                case ChestLock:
                    return (long)type["unlockSeconds"];
                case ChestUnlock:
                    return ChestTimeLeft(chest);
                default:
                    return 0;
            }
        }

        // Diamonds to open it now: the locked price, or the seconds left * modulus / 100000 rounded as ChestStatus.GetOpenDiamonds.
        private static int ChestPrice(JObject chest, JToken type)
        {
            int state = ChestState(chest);
            if (state == ChestLock)
            {
                return (int)type["openDiamonds"];
            }
            if (state == ChestOpen)
            {
                return 0;
            }
            float price = ChestTimeLeft(chest) * (int)type["modulus"] / 100000f;
            if (price > 1)
            {
                return (int)(price + 0.5f);
            }
            return price > 0 ? 1 : 0;
        }
    }
}
