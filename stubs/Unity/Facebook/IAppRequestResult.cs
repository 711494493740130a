// Stand-in for the Facebook SDK's IAppRequestResult (headless stand-in): the answer to FB.AppRequest.
namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
    }
}
