// Stand-in for the Adjust SDK's start settings.
namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        private readonly string _appToken;
        private readonly AdjustEnvironment _environment;
        private readonly bool _allowSuppressLogLevel;
        private AdjustLogLevel _logLevel = AdjustLogLevel.Info;

        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            _appToken = appToken;
            _environment = environment;
            _allowSuppressLogLevel = allowSuppressLogLevel;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            _logLevel = logLevel;
        }

        /// <summary>
        /// Empty in this stub; the Adjust SDK keeps the app secret to sign its requests.
        /// </summary>
        public void setAppSecret(long secretId, long info1, long info2, long info3, long info4)
        {
        }
    }
}
