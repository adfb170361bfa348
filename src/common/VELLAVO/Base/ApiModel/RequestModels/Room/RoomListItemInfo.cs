/*
 * Response item that reads its room ID from key "i" and fails when that key is absent or its value
 * is not a string.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    public class RoomListItemInfo : ApiParameter
    {
        //房间ID
        public string _roomID
        {
            get;
            set;
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (!dict.Contains("i") || !(dict["i"] is string))
            {
                return false;
            }
            _roomID = dict["i"] as string;

            return true;
        }

    }
}
