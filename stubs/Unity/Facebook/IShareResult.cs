// Stand-in for the Facebook SDK's IShareResult (headless stand-in): the answer to FB.ShareLink.
namespace Facebook.Unity
{
    public interface IShareResult : IResult
    {
    }
}
