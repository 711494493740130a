/*
 * Tells which platform the running player is on by comparing Application.platform with one
 * RuntimePlatform value per method: Android, iPhone player or OS X web player.
 */
using UnityEngine;

namespace Toolbox.Util
{
    public static class PlatformHelper
    {
        public static bool IsAndroidPlayer()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsIosPlayer()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static bool IsOSXWebPlayer()
        {
            return Application.platform == RuntimePlatform.OSXWebPlayer;
        }
    }
}
