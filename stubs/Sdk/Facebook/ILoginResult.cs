// Stand-in for the Facebook SDK's result of a sign-in.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }
}
