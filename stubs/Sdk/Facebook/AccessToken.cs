// Stand-in for the Facebook SDK's access token: there is never a current one.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string UserId { get; private set; }
    }
}
