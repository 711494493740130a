// Stand-in for Unity's ILocalUser (headless engine stand-in): the signed-in player of a social platform.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);

        void LoadFriends(Action<bool> callback);

        IUserProfile[] friends { get; }

        bool authenticated { get; }
    }
}
