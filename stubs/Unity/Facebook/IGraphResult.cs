// Stand-in for the Facebook SDK's IGraphResult (headless stand-in): the answer to FB.API.
namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
    }
}
