/*
 * Parses a payment channel entry and compares two channels by their identifying fields.
 */
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Views;

namespace VELLAVO.ApiModel
{
    public class Channel : ApiParameter
    {
        /// <summary>
        /// Channels are equal only when payment type, channel name and business name all match.
        /// _simCard is not compared, and a null argument gives false.
        /// </summary>
        public bool CompareWith(Channel channel)
        {
            if (channel == null)
                return false;

            return _paymentType.Equals(channel._paymentType)
                && _channelName.Equals(channel._channelName)
                && _businessName.Equals((channel._businessName));
        }

        public int _paymentType { get; set; }

        public string _businessName { get; set; }

        public string _channelName { get; set; }

        public SimCardEnum _simCard { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict.Contains("a") == false || dict["a"] is string == false
                || dict.Contains("n") == false || dict["n"] is string == false
                || dict.Contains("b") == false || dict["b"] is string == false)
            {
                return false;
            }

            // Key a is checked to be a string but parsed with int.Parse, so a non-numeric value
            // throws FormatException instead of returning false.
            _paymentType = int.Parse(dict["a"] as string);
            _businessName = dict["b"] as string;
            _channelName = dict["n"] as string;

            return true;
        }
    }
}
