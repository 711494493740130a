// Stand-in for Google Play Games' PlayGamesLocalUser (headless stand-in): the Play Games player of
// this device, with an id and name derived from SystemInfo.deviceUniqueIdentifier; signs in and
// loads friends through PlayGamesPlatform.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform platform;
        private Texture2D picture;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
            friends = new IUserProfile[0];
        }

        /// <summary>"g" and 19 digits, as Play Games player ids are.</summary>
        public string id
        {
            get
            {
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("playgames:" + SystemInfo.deviceUniqueIdentifier));
                    return "g" + (BitConverter.ToUInt64(hash, 0) % 10000000000000000000UL).ToString("D19");
                }
            }
        }

        public string userName
        {
            get
            {
                var i = id;
                return "Player " + i.Substring(i.Length - 4);
            }
        }

        /// <summary>Empty: the stand-in player has no email address.</summary>
        public string Email { get { return string.Empty; } }

        public Texture2D image { get { return picture ?? (picture = new Texture2D(1, 1)); } }

        public IUserProfile[] friends { get; internal set; }

        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback) { platform.Authenticate(this, callback); }

        public void LoadFriends(Action<bool> callback) { platform.LoadFriends(this, callback); }
    }
}
