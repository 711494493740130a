// Stand-in for the GameAnalytics SDK's Settings asset (headless stand-in): the build string per
// platform; read from Resources/GameAnalytics/Settings(.json) when the game has one, otherwise one
// entry for the stand-in player's platform.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK.Setup
{
    public class Settings : ScriptableObject
    {
        public List<string> Build = new List<string> { "0.1" };
    }
}
