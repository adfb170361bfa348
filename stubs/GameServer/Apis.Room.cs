// The game server stand-in: chat and emoji at the AK table (game.direct, route: the room id). A line or an emoji goes to everyone
// at the table as the player_room_chat / player_expression push (the sender hears his own line too); the first stand-in
// opponent answers with the world's table.chatReply.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        private void RegisterRoom()
        {
            _handlers["apply_room_chat"] = ApplyRoomChat;
            _handlers["apply_expression"] = ApplyExpression;
        }

        // apply_room_chat: ApplyRoomChat {c text, a quick chat id, "-1" for a typed line} -> RoomChatData push {r, u, c, d, a}; 903 at no table.
        private void ApplyRoomChat(ApiCall call)
        {
            lock (_tables)
            {
                AkTable table = CallersTable(call);
                if (table == null)
                {
                    return;
                }
                string userId = (string)call.User["id"];
                string quickId = call.Param("a") ?? "-1";
                TablePush(userId, "player_room_chat", ChatNote(table.RoomId, userId, call.Param("c") ?? "", table.Human.Sex, quickId));
                AkSeat bot = FirstBot(table);
                JToken reply = _world["table"]["chatReply"];
                if (bot != null && reply != null)
                {
                    TablePush(userId, "player_room_chat", ChatNote(table.RoomId, bot.UserId, (string)reply["c"], bot.Sex, (string)reply["a"]));
                }
            }
        }

        // apply_expression: ApplyRoomEmoji {e emoji id} -> PlayerExpression push {r, u, e, d}; 903 at no table.
        private void ApplyExpression(ApiCall call)
        {
            lock (_tables)
            {
                AkTable table = CallersTable(call);
                if (table == null)
                {
                    return;
                }
                string userId = (string)call.User["id"];
                TablePush(userId, "player_expression", new JObject { ["r"] = table.RoomId, ["u"] = userId, ["e"] = call.Param("e") ?? "", ["d"] = table.Human.Sex ?? "0" });
                AkSeat bot = FirstBot(table);
                JToken reply = _world["table"]["chatReply"];
                if (bot != null && reply != null)
                {
                    TablePush(userId, "player_expression", new JObject { ["r"] = table.RoomId, ["u"] = bot.UserId, ["e"] = (string)reply["emoji"], ["d"] = bot.Sex ?? "0" });
                }
            }
        }

        // ak_apply_empty_desk_match (route: room id): the player sits alone and no game is on -> the ak_empty_desk push
        // AKEmptyDeskNotify {a 1: show the empty-table list, b text, c seconds, d AKBlindRoomInfo of the room's blind}; 903 at no table.
        private void AkApplyEmptyDeskMatch(ApiCall call)
        {
            lock (_tables)
            {
                AkTable table = CallersTable(call);
                if (table == null)
                {
                    return;
                }
                bool alone = true;
                foreach (AkSeat seat in table.Seats)
                {
                    alone &= seat == null || seat == table.Human;
                }
                if (!alone || table.Gaming)
                {
                    return;
                }
                JToken room = FindIn("rooms", table.RoomId);
                JObject blind = new JObject
                {
                    ["a"] = room["level"].ToString(),
                    ["b"] = room["smallBlind"].ToString(),
                    ["c"] = room["carryMin"].ToString(),
                    ["d"] = room["carryMax"].ToString(),
                    ["e"] = room["carryMin"].ToString(),
                    ["f"] = room["carryMax"].ToString(),
                    ["g"] = Online((long)room["smallBlind"]).ToString(),
                    ["h"] = "0",
                    ["i"] = room["recommendMin"].ToString(),
                    ["j"] = room["recommendMax"].ToString(),
                    ["k"] = "0",
                };
                TablePush((string)call.User["id"], "ak_empty_desk", new JObject { ["a"] = "1", ["b"] = "", ["c"] = "0", ["d"] = blind });
            }
        }

        private static JObject ChatNote(string roomId, string userId, string text, string sex, string quickId)
        {
            return new JObject { ["r"] = roomId, ["u"] = userId, ["c"] = text, ["d"] = sex ?? "0", ["a"] = quickId };
        }

        private static AkSeat FirstBot(AkTable table)
        {
            foreach (AkSeat seat in table.Seats)
            {
                if (seat != null && seat.Bot)
                {
                    return seat;
                }
            }
            return null;
        }
    }
}
