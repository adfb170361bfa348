// Stand-in for the Facebook SDK's Graph API method.
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
