/*
 * Reads pay channels grouped by bar type. Key a holds a list of groups, each parsed by
 * BarTypeChannels into its bar type and channel list, and key b names the last channel paid with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class ChannelsWithBarType : ApiParameter
    {
        public List<BarTypeChannels> _barTypeChannels { get; private set; } = new List<BarTypeChannels>();

        public string _lastPayChannelName { get; private set; }

        public override bool FromDictionary(IDictionary dict)
        {
            // The helper's result is ignored, so parsing reports success whatever the dictionary
            // holds.
            ApiParamHelper.TryGetListFromIDict(dict, "a", _barTypeChannels);

            _lastPayChannelName = ApiParamHelper.GetStringFromIDict(dict, "b");

            return true;
        }
    }

    public class BarTypeChannels : ApiParameter
    {
        public string _leftBarType { get; private set; }

        public List<Channel> _channelList { get; private set; } = new List<Channel>();
        public override bool FromDictionary(IDictionary dict)
        {
            // Reads the group's bar type from key a and its channels from key b; like the outer
            // parser, it always reports success.
            _leftBarType = ApiParamHelper.GetStringFromIDict(dict, "a");
            ApiParamHelper.TryGetListFromIDict(dict, "b", _channelList);

            return true;
        }


    }
}
