/*
 * Holds the id, name, gender and picture of a Facebook profile, using the Graph API field names.
 * It is read from and written back to a dictionary with the same nested picture.data shape, so the
 * output of ToDictionary can be parsed again by FromDictionary. This lets the profile be stored
 * locally and restored later.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // Facebook 的 /me 信息(Graph API 的字段名)，也原样存到本地
    public class FBUserInfo : ApiParameter
    {
        public class PictureData
        {
            public string _url = "";
            public string _width = "";
            public string _height = "";
        }

        public class Picture
        {
            public PictureData _data = new PictureData();
        }

        public string _userID = "";
        public string _name = "";
        public string _sex = "";
        public Picture _picture = new Picture();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _userID = ApiParamHelper.GetStringFromIDict(dict, "id", "");
            _name = ApiParamHelper.GetStringFromIDict(dict, "name", "");
            _sex = ApiParamHelper.GetStringFromIDict(dict, "gender", "");
            // The picture is replaced before parsing, so a reply without picture.data leaves url,
            // width and height as empty strings rather than values from an earlier parse.
            _picture = new Picture();
            IDictionary picture = dict.Contains("picture") ? dict["picture"] as IDictionary : null;
            // Each level is checked with Contains and cast with as, so a missing or non-dictionary
            // picture or data entry just skips the block below.
            IDictionary data = picture != null && picture.Contains("data") ? picture["data"] as IDictionary : null;
            if (data != null)
            {
                _picture._data._url = ApiParamHelper.GetStringFromIDict(data, "url", "");
                _picture._data._width = ApiParamHelper.GetStringFromIDict(data, "width", "");
                _picture._data._height = ApiParamHelper.GetStringFromIDict(data, "height", "");
            }
            // Success needs a non-empty id, but the other fields are already overwritten even when
            // this returns false.
            return !string.IsNullOrEmpty(_userID);
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["url"] = _picture._data._url;
            data["width"] = _picture._data._width;
            data["height"] = _picture._data._height;
            Dictionary<string, object> picture = new Dictionary<string, object>();
            picture["data"] = data;

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["id"] = _userID;
            dict["name"] = _name;
            dict["gender"] = _sex;
            dict["picture"] = picture;
            return dict;
        }
    }
}
