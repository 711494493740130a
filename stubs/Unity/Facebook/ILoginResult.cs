// Stand-in for the Facebook SDK's ILoginResult (headless stand-in): the answer to a login.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
    }
}
