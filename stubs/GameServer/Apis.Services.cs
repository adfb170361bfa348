// The game server stand-in: the background services' APIs, app data reports and the push token / advertising id (stands in for the game's statistics and push servers).
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Apis
    {
        private void RegisterServices()
        {
            // astat.direct / astat: AppDataReportManager's reports, the last of each kept on the account
            _handlers["upload_fps_data"] = call => Keep(call, "fpsReport", "a", call.Params);
            _handlers["upload_node_data"] = call => Keep(call, "nodeReport", "s", call.Params);
            // the last two of a session come after log-out has cleared the token (LoginMainMediator, then StopReport): taken without one
            _noToken.Add("upload_fps_data");
            _noToken.Add("upload_node_data");
            // user.direct / user.status, baseinfo: NativeServiceManager's push token and Google advertising id
            _handlers["refresh_push_key"] = call => Keep(call, "pushKey", "a", call.Param("a"));
            _handlers["upload_aid"] = call => Keep(call, "aid", "a", call.Param("a"));
        }

        // The tables go on after the server is started again (StopTables stopped them).
        public void StartTables()
        {
            _stopped = false;
        }

        // upload_fps_data {a scene, b avg fps, c min, d max}; upload_node_data {s start ms, e end ms, mr/ed/gc {r reasons, c counts}};
        // refresh_push_key {a push token}; upload_aid {a advertising id} -> no parameters; without the required key: bad parameter;
        // kept on the account, if the call has one
        private void Keep(ApiCall call, string field, string required, JToken value)
        {
            if (call.Param(required) == "")
            {
                call.Fail(CodeBadParameter);
                return;
            }
            if (call.User != null)
            {
                call.User[field] = value;
            }
        }
    }
}
