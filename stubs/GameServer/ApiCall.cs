// The game server stand-in: one HTTP API call as the client's WWWPackage sends it, and the answer (stands in for a request on the game's API servers).
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ApiCall
    {
        // The package: {"s":seq,"e":module,"q":route,"k":token,"d":{"a":api name,"p":parameters}}
        public string Seq;
        public string Module;
        public string Route;
        public string Token;
        public string Name;
        public JObject Params = new JObject();

        // The account the token belongs to; null when the token is empty or unknown.
        public JObject User;

        // The answer: {"r":Code,"p":Reply}; "p" is left out when Reply is null.
        public string Code = "0";
        public JToken Reply;

        public string Param(string key)
        {
            JToken value = Params[key];
            return value == null || value.Type == JTokenType.Null ? "" : value.ToString();
        }

        public void Fail(string code)
        {
            Code = code;
            Reply = null;
        }

        public JObject Answer()
        {
            JObject answer = new JObject();
            answer["r"] = Code;
            if (Reply != null)
            {
                answer["p"] = Reply;
            }
            return answer;
        }
    }
}
