// Stand-in for the Facebook SDK's results: every one an error, none carrying a token.
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal class FacebookResult : ILoginResult, IGraphResult
    {
        public FacebookResult(string error)
        {
            Error = error;
            RawResult = "{\"error\":\"" + error + "\"}";
            ResultDictionary = new Dictionary<string, object> { { "error", error } };
        }

        public string Error { get; private set; }

        /// <summary>
        /// This is always false here, while the SDK reports true when the user cancels.
        /// </summary>
        public bool Cancelled
        {
            get { return false; }
        }

        public string RawResult { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public AccessToken AccessToken
        {
            get { return null; }
        }
    }
}
