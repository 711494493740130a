// Stand-in for the Adjust SDK's AdjustConfig (headless stand-in): the app token, environment and
// attribution callback given to Adjust.start.
using System;

namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        internal string AppToken { get; private set; }

        internal AdjustEnvironment Environment { get; private set; }

        public Action<AdjustAttribution> attributionChangedDelegate;
    }
}
