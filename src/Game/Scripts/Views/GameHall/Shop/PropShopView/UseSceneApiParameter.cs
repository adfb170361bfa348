/*
 * Builds the request parameters for using a scene. The scene id goes under key "a", and a null or
 * empty id is sent as an empty string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // use_scene: 场景id
    public class UseSceneApiParameter : ApiParameter
    {
        public string _sceneID { get; set; }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["a"] = string.IsNullOrEmpty(_sceneID) ? "" : _sceneID;
            return dict;
        }
    }
}
