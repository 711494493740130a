// Stand-in for Google Play Games' CommonStatusCodes (headless stand-in): the status of a Play Games call.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        Success = 0,
        SignInRequired = 4,
        DeveloperError = 10
    }
}
