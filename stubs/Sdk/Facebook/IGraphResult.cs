// Stand-in for the Facebook SDK's result of a Graph API call.
namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
    }
}
