/*
 * Turns a server list of dictionaries into Channel objects and fails as soon as one entry does not
 * parse.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
        public class ChannelResponseParameter : ApiParameter
        {
                public List<Channel> _channelList = new List<Channel>();
                public override bool FromList(IList list)
                {
                        // Reset before the null check, so a null input leaves an empty list, and a
                        // failure midway keeps only the channels parsed before it.
                        _channelList = new List<Channel>();
                        if (list == null)
                        {
                                return false;
                        }

                        // The foreach casts each element to IDictionary, so a non-dictionary
                        // element throws InvalidCastException instead of returning false.
                        foreach (IDictionary dict in list)
                        {
                                Channel data = new Channel();
                                if (data.FromDictionary(dict))
                                {
                                        _channelList.Add(data);
                                }
                                else
                                {
                                        return false;
                                }
                        }

                        return true;
                }
        }

}
