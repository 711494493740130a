// Stand-in for Unity's UnityEngine.SocialPlatforms.Impl.LocalUser (headless engine stand-in): the
// player on this device, with a stable id and name made from SystemInfo.deviceUniqueIdentifier;
// it signs in and loads friends through the active social platform.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        private Texture2D picture;

        public LocalUser()
        {
            friends = new IUserProfile[0];
        }

        public string id { get { return "local-" + SystemInfo.deviceUniqueIdentifier; } }

        public string userName
        {
            get
            {
                var device = SystemInfo.deviceUniqueIdentifier;
                return "Player" + (device.Length > 8 ? device.Substring(0, 8) : device);
            }
        }

        public Texture2D image { get { return picture ?? (picture = new Texture2D(1, 1)); } }

        public IUserProfile[] friends { get; private set; }

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback) { Social.Active.Authenticate(this, callback); }

        public void LoadFriends(Action<bool> callback) { Social.Active.LoadFriends(this, callback); }

        internal void SetAuthenticated(bool value) { authenticated = value; }

        internal void SetFriends(IUserProfile[] value) { friends = value ?? new IUserProfile[0]; }
    }
}
