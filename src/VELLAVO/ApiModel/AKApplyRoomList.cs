/*
 * Parses a room-list response whose key "a" holds a list. Each dictionary element becomes an
 * AKBlindRoomInfo appended to _roomBlindList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class AKApplyRoomList : ApiParameter
    {
        public List<AKBlindRoomInfo> _roomBlindList = new List<AKBlindRoomInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            // Fails when "a" is missing or is not an IList.
            if (!dict.Contains("a") || !(dict["a"] is IList))
            {
                return false;
            }

            IList dataList = dict["a"] as IList;
            if (dataList == null)
            {
                return false;
            }
            // Elements that are not dictionaries are skipped. One element that fails to parse
            // returns false, with earlier rooms already added to the list.
            foreach (var _item in dataList)
            {
                if (_item is IDictionary)
                {
                    var item = new AKBlindRoomInfo();
                    if (!item.FromDictionary(_item as IDictionary))
                    {
                        return false;
                    }

                    this._roomBlindList.Add(item);
                }
            }

            return true;
        }

    }
}
