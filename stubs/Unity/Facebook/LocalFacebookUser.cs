// Stand-in for the Facebook account behind the SDK (headless stand-in): one local user whose id is
// derived from SystemInfo.deviceUniqueIdentifier, so each stand-in device has its own stable user.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    internal static class LocalFacebookUser
    {
        /// <summary>The prefix of the access tokens this stand-in hands out; the user id follows it.</summary>
        internal const string TokenPrefix = "fb-standin:";

        private static long nextObjectId;

        /// <summary>A 15-digit numeric id, as Facebook user ids are.</summary>
        internal static string Id
        {
            get
            {
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("facebook:" + SystemInfo.deviceUniqueIdentifier));
                    var n = BitConverter.ToUInt64(hash, 0) % 900000000000000UL + 100000000000000UL;
                    return n.ToString();
                }
            }
        }

        internal static string FirstName { get { return "Local"; } }

        internal static string LastName
        {
            get
            {
                var id = Id;
                return "Player " + id.Substring(id.Length - 4);
            }
        }

        internal static string Name { get { return FirstName + " " + LastName; } }

        internal static string Token { get { return TokenPrefix + Id; } }

        /// <summary>A fresh id for an object the user creates (a post, a photo, a request).</summary>
        internal static string NewObjectId()
        {
            return (1000000000000000L + System.Threading.Interlocked.Increment(ref nextObjectId)).ToString();
        }
    }
}
