// Stand-in for Unity's IUserProfile (headless engine stand-in): a social platform's user.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }

        string id { get; }

        Texture2D image { get; }
    }
}
