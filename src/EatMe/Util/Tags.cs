/*
 * Unity tag names kept as static fields rather than constants, so they can be reassigned.
 * MainCanvas holds the same "Canvas" text that WebGLPanelController uses as its parent tag.
 */
using UnityEngine;

using UnityEngine.UI;

namespace EatMe.Util
{
    public static class Tags
    {
        public static string MyPlayerLeaderboardRecord = "MyLeaderboardRecord";
        public static string LeaderboardRecord = "LeaderboardRecord";
        public static string Food = "Food";
        public static string Player = "Player";
        public static string MainCanvas = "Canvas";
        public static string Joystick = "Joystick";
    }
}
