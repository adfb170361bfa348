// The game server stand-in: the state it answers from, loaded from world.json (stands in for the game's databases).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class World
    {
        private readonly JObject _data;
        private readonly List<JObject> _accounts = new List<JObject>();
        private long _nextUserId;

        public World(string path)
        {
            _data = JObject.Parse(File.ReadAllText(path));
            _nextUserId = (long)_data["server"]["firstUserId"];
        }

        public JToken this[string section]
        {
            get { return _data[section]; }
        }

        public IReadOnlyList<JObject> Accounts => _accounts;

        public JObject FindByToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            return _accounts.Find(a => (string)a["token"] == token);
        }

        public JObject FindById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            return _accounts.Find(a => (string)a["id"] == id);
        }

        // An account is found by its login type ("0" guest, "1" Facebook) and key (device code or Facebook id).
        public JObject FindByLogin(string type, string key)
        {
            return _accounts.Find(a => (string)a["loginType"] == type && (string)a["loginKey"] == key);
        }

        public JObject CreateAccount(string type, string key, string name)
        {
            JObject account = (JObject)_data["player"].DeepClone();
            string id = (_nextUserId++).ToString();
            account["id"] = id;
            account["token"] = Guid.NewGuid().ToString("N");
            account["loginType"] = type;
            account["loginKey"] = key;
            account["name"] = string.IsNullOrEmpty(name) ? (string)account["name"] + id : name;
            account["registered"] = DateTime.Now.ToString("yyyy-MM-dd");
            _accounts.Add(account);
            return account;
        }

        // Exp needed to leave the given level: the last entry of the level table goes on for higher levels.
        public long MaxExp(int level)
        {
            JArray levels = (JArray)_data["levels"];
            int index = Math.Min(Math.Max(level, 1), levels.Count) - 1;
            return (long)levels[index];
        }

        public string Host(string name, int httpPort, int tcpPort)
        {
            return ((string)_data["hosts"][name]).Replace("{http}", httpPort.ToString()).Replace("{tcp}", tcpPort.ToString());
        }
    }
}
