// Stand-in for the Facebook SDK's FacebookDelegate (headless stand-in): the callback of an SDK call.
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
