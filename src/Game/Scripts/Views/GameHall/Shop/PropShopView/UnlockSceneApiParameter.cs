/*
 * Builds the request parameters for unlocking a scene. The scene id goes under key "a" and the
 * chosen sale tier under key "b", and a null or empty value is sent as an empty string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // unlock_scene: 场景id、选择的售卖档位(1~3)
    public class UnlockSceneApiParameter : ApiParameter
    {
        public string _sceneID { get; set; }
        public string _unlockSelectType { get; set; }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["a"] = string.IsNullOrEmpty(_sceneID) ? "" : _sceneID;
            dict["b"] = string.IsNullOrEmpty(_unlockSelectType) ? "" : _unlockSelectType;
            return dict;
        }
    }
}
